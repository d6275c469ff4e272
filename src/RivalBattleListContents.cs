/*
 * One row in the rival battle opponent list. OnSetData stores the opponent and fills name, power,
 * level and class icon. It also shows the status bonus and cash reward for the step at the
 * opponent's win count. A Challenge click plays a sound and hands the stored opponent to
 * UIRivalBattleOpponentManager.
 */
using UnityEngine;

using KritikaMobile.Network.Model;

public class RivalBattleListContents : MonoBehaviour
{
	public UILabel labelCharName;
	public UILabel labelPower;
	public UILabel labelBonus;
	public UILabel labelReward;
	public UILabel labelLevel;
	public UISprite iconClass;
	public GameObject awakeningEffect;
	public GameObject superAwakeningEffect;

	/// <summary>
	/// Set only by OnSetData; a Challenge click before that passes an unset opponent.
	/// </summary>
	private OpponentModel.Opponent info;
	private int index;
	
	public int Index
	{
		get { return this.index; }
		set { this.index = value; }
	}

	// Use this for initialization
	private void Start()
	{
	}

	// Update is called once per frame
	private void Update()
	{
	}
	
	private void OnClickButtonEvent(GameObject _go)
	{
		if (!gameObject.GetComponent<UISoundController>())
		{
			gameObject.AddComponent<UISoundController>();
		}
		gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		gameObject.GetComponent<UISoundController>().Play();

		// The button's GameObject name must equal a ButtonType member exactly, or Enum.Parse
		// throws.
		ButtonType _type = (ButtonType)System.Enum.Parse(typeof(ButtonType), _go.name);

		switch (_type)
		{
		case ButtonType.Button_Challenge:
			{
				SingletonMonoBehaviour<UIRivalBattleOpponentManager>.Instance.OnSelectRivalBattle(info);
			}
			break;
		}
	}
	
	public void OnSetData( OpponentModel.Opponent _opponent )
	{
		var instance = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance;
		// Class data is looked up by the enum's string form, so the class type must exist as a key
		// in ClassInfo.
		var data = instance.ClassInfo[_opponent.classType.ToString()];
		
		this.info = _opponent;
		this.labelCharName.text = _opponent.name;
		this.labelPower.text = _opponent.power.ToString();
		
		// winCount is used directly as the index into stepDataList, so it must be below that
		// list's length.
		var stepData = instance.RivalBattleInfo.stepDataList[_opponent.winCount];
		var sb = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
		
		sb.Length = 0;
		sb.Append("+");
		// statusBonus is a multiplier: 1.25 gives +25%, and 1.0 gives +0%.
		sb.Append(Mathf.RoundToInt((stepData.statusBonus - 1f) * 100f));
		sb.Append("%");
		
		labelBonus.text = sb.ToString();
		labelReward.text = stepData.rewardCash.ToString();
		labelLevel.text = string.Format(Locale.Locale.Localize("UI.Common.Level"), _opponent.level.ToString());
		iconClass.spriteName = data.friendSpriteName;
		awakeningEffect.SetActive(data.isAwakened);
		superAwakeningEffect.SetActive(data.isSuperAwakened);
	}

	public enum ButtonType
	{
		Button_Challenge,
	}
}
