using UnityEngine;

public class TowerTest : MonoBehaviour
{
	// Use this for initialization
	void Awake ()
	{
		// Set in Awake so the stage type is in place before other objects run their Start.
		SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType = StageData.StageType.TOWER_TRIAL;
	}
	
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
