/*
 * A difficulty toggle row in a monster-wave stage list. It starts hidden. Checking it shows the
 * selected icon, tints the reward label green and stores the stage id of its grandparent list on
 * the monster-wave manager. Unchecking it hides the reward marker. The owning list drives the
 * checked, locked and visible state through OnSetCheck, OnSetLock and OnSetShow.
 */
using UnityEngine;
using System.Collections;
using static StageData;

public class MonsterWaveCheckContents : MonoBehaviour {
	
	public UIToggle checkDifficulty;
	public UISprite iconClear,iconSelected,iconLock;
	public GameObject iconReward;
	public UILabel labelReward;

	StageDifficultyType type;

	float duration = 1.4f;

	void Awake()
	{
		gameObject.SetActive(false);
	}
	
	void Start () {
		
		EventDelegate.Add(checkDifficulty.onChange, OnCheckState);
	}
	
	void OnCheckState(){

		iconSelected.gameObject.SetActive(checkDifficulty.value);

		iconSelected.spriteName = "STAGEDIFFICULTY_" + type.ToString ();

		// The row sits two levels below the object that carries MonsterWaveListContents, so the
		// stage id is read from the parent's parent.
		GameObject listContents = gameObject.transform.parent.gameObject;
		GameObject listGrid = listContents.transform.parent.gameObject;

		if (checkDifficulty.value) {
			
			OnSetStageDifficulty();
			SingletonMonoBehaviour<UISelectMonsterWaveManager>.Instance.SelectedStageId = listGrid.GetComponent<MonsterWaveListContents>().stageId;

		}else{
			
			iconReward.SetActive(false);

		}
	}

	void OnSetStageDifficulty(){


		labelReward.color = UIUtil.GetColor (54, 228, 54);
	}

	public void OnSetCheck(bool _isCheck){
		
		// Group 0 takes the toggle out of its NGUI radio group while the value is forced, so the
		// group's exclusivity rules don't apply. Group 1 is restored afterwards.
		checkDifficulty.group = 0;
		checkDifficulty.value = _isCheck;
		iconSelected.gameObject.SetActive(_isCheck);
		checkDifficulty.group = 1;
	}

	public void OnSetLock(bool _isLock){
		
		iconLock.gameObject.SetActive(_isLock);
	}
	
	public void OnSetShow(bool _isShow){
		
		gameObject.SetActive(_isShow);
	}

	/// <summary>
	/// Shows the reward marker with the given text for `duration` seconds, then hides it again.
	/// </summary>
	IEnumerator ShowReward (string _txt)
	{
		if (_txt == string.Empty || _txt == null)
		{
			StopCoroutine("ShowReward");
		}

		iconReward.SetActive (true);
		labelReward.text = _txt;
		yield return new WaitForSeconds(duration);//duration은 한줄이 보여지는 시간 (초) 

		StopCoroutine("ShowReward");
		iconReward.SetActive(false);
	}
}
