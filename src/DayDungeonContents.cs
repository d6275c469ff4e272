using UnityEngine;

public class DayDungeonContents : MonoBehaviour {
	
	/// <summary>
	/// Unity serializes this field, so an Inspector value overrides the 0.
	/// </summary>
	public int index = 0;
	
	// Use this for initialization
	void Start () {
		
	}

	// Update is called once per frame
	void Update () {
	
	}
}
