/*
 * Fills one row of the revenge list from a UIRevengeModel and keeps that model for the click
 * handler. Clicking the revenge button passes the stored model to UIArenaOpponentManager, so
 * OnSetData must run before any click. The row shows the time since the challenge in days or
 * hours. It then shows exactly one of three states: a success label, a disabled label, or the
 * revenge button with a bonus score. The awakening effect is toggled by class type.
 */
using UnityEngine;
using System.Text;
using StaticData;

public class ArenaRevengeListContents : MonoBehaviour {
	
	public UISprite iconClass;
	public UILabel labelLevel;
	public UILabel labelName;
	public UILabel labelPower;
	public UILabel labelTime;
	public UILabel labelScore;
	public UILabel labelRevengeDisable;
	public UILabel labelRevnegeSuccess;
	public UILabel labelButtonScore;
	public UIButton buttonRevenge;
	public GameObject iconNew;
	public GameObject awakeningEffect;
	
	private UIRevengeModel info;
	
	private int index = 0;
	public int Index {
		get { return index; }
		set { index = value; }
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnClickButtonEvent (GameObject _go)
	{
		// Adds a sound component on the first click if none is attached, then plays the click
		// sound on every click.
		if(!(bool)this.gameObject.GetComponent<UISoundController>())
		{
			this.gameObject.AddComponent<UISoundController>();
		}
		
		this.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		this.gameObject.GetComponent<UISoundController>().Play();

		// The clicked object's name must match a ButtonType member exactly; Enum.Parse throws for
		// any other name.
		ButtonType buttonType = (ButtonType)System.Enum.Parse(typeof(ButtonType), _go.name);

		switch(buttonType)
		{
			case ButtonType.Button_Revenge:
			SingletonMonoBehaviour<UIArenaOpponentManager>.Instance.OnSelectArenaRevengeOpponent(info);
			break;
		}
	}

	public void OnSetData(UIRevengeModel _model)
	{
		info = _model;
		iconNew.SetActive(_model.isNew);
		// classType is cast to ClassData.ClassType, and that enum name is the key into ClassInfo.
		iconClass.spriteName = SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[((ClassData.ClassType)_model.classType).ToString()].friendSpriteName;
		labelLevel.text = string.Format(Locale.Locale.Localize ("UI.Common.Level"), _model.level.ToString());
		labelName.text = _model.characterName.ToString();
		labelPower.text = string.Format(Locale.Locale.Localize ("UI.Status.PowerValue"), _model.power.ToString());

		string time = string.Empty;

		System.TimeSpan timeSpan = StaticFunctions.GetPassedTimeFromNow(_model.challengeTime);

		// Shows whole days once a full day has passed, otherwise whole hours only. For example, 1
		// day 5 hours shows 1 day, and 5 hours 40 minutes shows 5 hours.
		if(timeSpan.Days > 0)
		{
			time = string.Format(Locale.Locale.Localize ("UI.Arena.RevengeDay"), timeSpan.Days.ToString());
		}
		else
		{
			time = string.Format(Locale.Locale.Localize ("UI.Arena.RevengeTime"), timeSpan.Hours.ToString());
		}

		labelTime.text = time;
		labelScore.text = string.Format(Locale.Locale.Localize("UI.Arena.RevengeMinusScore"), _model.numPoint.ToString());

		// All three indicators start hidden except the success label for a win. A loss with a
		// negative grade shows the disabled label; any other loss shows the button.
		labelRevnegeSuccess.gameObject.SetActive(_model.isWin);
		labelRevengeDisable.gameObject.SetActive(false);
		buttonRevenge.gameObject.SetActive(false);

		if(!_model.isWin)
		{
			if(_model.grade < 0)
			{
				labelRevengeDisable.gameObject.SetActive(true);
			}
			else
			{
				buttonRevenge.gameObject.SetActive(true);
				StringBuilder strBuild = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
				strBuild.Length = 0;
				strBuild.Append("+");
				// grade is used directly as an index into ARENA_REVENGE_SCORELIST, so a
				// non-negative grade must be below that list's length.
				strBuild.Append(Constants.ARENA_REVENGE_SCORELIST[_model.grade]);

				labelButtonScore.text = string.Format(Locale.Locale.Localize("UI.Arena.RevengePlusScore"), strBuild.ToString());
			}
		}
		
		//빙의 이펙트 사용 조건
		if(_model.classType >= 100)
		{
			// Both branches set the effect, so calling OnSetData again on the same row always
			// leaves it matching the new model.
			awakeningEffect.SetActive(true);
		}
		else
		{
			awakeningEffect.SetActive(false);
		}
	}
	
	public enum ButtonType
	{
		Button_Revenge,
	}
}
