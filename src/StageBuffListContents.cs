/*
 * One buff slot in a stage-buff list. OnSetBuff binds a StageBuffUiModel, restores the checked
 * state from the locally saved used-buff list and wires the toggle to OnCheckState. OnCheckState
 * does the following in order: plays a click sound, shows the buff's text on the parent
 * StageBuffListController, rejects a selection the player cannot pay for, and otherwise reports
 * the change to the loaded scene's manager and adjusts the parent's pending ChangeGold or
 * ChangeCash. The Start coroutine re-applies saved selections after one frame. In arena scenes
 * each click is persisted through OnClickButtonEvent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using KritikaMobile.Network.Model;
using StaticData;
using SecureTypeForUnity;
using Locale;

public class StageBuffListContents : MonoBehaviour {

	public enum ButtonType
	{
		Button_Plus,
		Check_Buff
	}

	public GameObject targetMessage;

	public UIButton buttonPlus;
	public UIToggle checkBuff;

	public UISprite count;

	public UISprite iconBuff;
	public UISprite iconPrice;
	public UISprite iconSelect;
	
	public UILabel labelCount;
	public UILabel labelPrice;
	public int ChangeGold = 0;
	public int ChangeCash = 0;
	
	public int index = 0; // BUYBUFF를 위해 인덱스값의 버프정보만 따로 받아와야함.
	private StageBuffUiModel data;

	/// <summary>
	/// Owned count of this buff. While it is zero the buff must be bought, so its price enters the
	/// affordability checks and the parent's gold/cash totals.
	/// </summary>
	private int countValue = 0;

	private StaticData.BuffShopData buffShopData = null;

	/// <summary>
	/// The state OnCheckState last applied. Comparing it with the toggle separates a real change
	/// from a repeated notification of the same value.
	/// </summary>
	private bool isChecked = false;

	public string uniqueId
	{
		get;
		set;
	}

	bool isCheckGoldCashValue = false;
	string selectedbuffId = string.Empty;
	string selectedbuffDesc = string.Empty;
	/// <summary>
	/// Set only at the end of a successful OnSetBuff, so the click sound plays only after data is
	/// bound.
	/// </summary>
	bool isSetData = false;

	/// <summary>
	/// The count shown on the label. It is one less than the owned count while the buff is checked,
	/// for example 3 owned shows 2 when checked.
	/// </summary>
	SecureInt tempCountValue = (SecureInt)0;

	/// <summary>
	/// Waits until the end of the first frame before reading the saved selection state.
	/// </summary>
	IEnumerator Start(){

		yield return new WaitForEndOfFrame ();

		bool isControllingStageBuff = SingletonMonoBehaviour<UISelectStageModeManager>.IsInit
			&& SingletonMonoBehaviour<UISelectStageModeManager>.Instance.isOnCotrolStageBuff;

		// Saved selections are restored here only when the stage-mode manager is absent or isn't
		// controlling stage buffs itself.
		if (isControllingStageBuff == false)
		{
			List<string> usedBuffItemList = SingletonMonoBehaviour<LocalDatabaseManager>.Instance.LoadUsedBuffItemList();
			
			if(usedBuffItemList.IsNullOrEmpty() == false)
			{
				if(usedBuffItemList.Contains(uniqueId))
				{
					// Resetting isChecked to false makes OnCheckState treat the saved selection as
					// a new one and apply it.
					checkBuff.value = true;
					isChecked = false;
					OnCheckState();
				}
				else
				{
					checkBuff.value = false;
					isChecked = false;
				}
			}
			else
			{

				// With no saved list, the toggle is cleared only when there is no stage-mode
				// manager.
				if(SingletonMonoBehaviour<UISelectStageModeManager>.IsInit == false)
				{
					checkBuff.value = false;
					isChecked = false;
				}
			}
		}

		if (SingletonMonoBehaviour<UIArenaBuffManager>.IsInit) // 아레나 버프에서 온 거라면
		{
			// In rival battles the PvPPointUPItem buff skips restoring its saved arena state.
			if(SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.RivalBattle && uniqueId == "PvPPointUPItem")
			{
				yield break;
			}
			
			// OnClickButtonEvent stores "true" or "false" under this key. An empty result means
			// nothing was saved, so the toggle is left as it is.
			string checkValue = SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetString("UsedArenaBuff_" + uniqueId,string.Empty);

			if(checkValue.Length > 0)
			{
				checkBuff.value = bool.Parse(checkValue);
				// Applies the saved state when the toggle already held it but the buff was not applied.
				if(isChecked != checkBuff.value)
				{
					OnCheckState();
				}
			}
		}
	}
	
	/// <summary>
	/// Runs on every toggle change once OnSetBuff has registered it. On rejection it unchecks the
	/// toggle and returns before isChecked is updated.
	/// </summary>
	void OnCheckState(){

		GameObject buffListContentsParent = gameObject.transform.parent.gameObject;

		// The click sound plays only for a real change on a bound slot.
		if (isChecked != checkBuff.value && isSetData) {

			UISoundController uiSound = gameObject.GetComponent<UISoundController>();

			if(uiSound == null)
			{
				uiSound = gameObject.AddComponent<UISoundController>();
			}

			uiSound.prefabName = "Sound/Prefab/UI/Button_Click";
			uiSound.Play();
		}

		buffListContentsParent.GetComponent<StageBuffListController>().OnShowSelectedStageBuffInfo(selectedbuffId,selectedbuffDesc);
		// Gold check, applied only to unowned buffs. For example, gold 100, price 80 and
		// ChangeGold -30 already reserved gives 100 - 80 - 30 = -10, which is below zero, so the
		// selection is rejected. Each scene shows its own popup and is told to unselect the buff.
		if (checkBuff.value 
		    && buffShopData.PaymentType.ToString().ToLower() == "gold"
		    && SingletonMonoBehaviour<PlayerManager>.Instance.gold - buffShopData.Price + buffListContentsParent.GetComponent<StageBuffListController>().ChangeGold < 0
		    && countValue == 0) {
			if(Application.loadedLevelName == StaticdataConstants.SELECT_STAGE)
			{
				SingletonMonoBehaviour<UISelectStageModeManager>.Instance.UI_OnShowPopup ("UI.SelectStage.NotEnoughGold");
				SingletonMonoBehaviour<UISelectStageModeManager>.Instance.UI_OnCotrolStageBuff (index, false);
				SingletonMonoBehaviour<UISelectStageModeManager>.Instance.SelectBuffError();
			}

			if(Application.loadedLevelName == StaticdataConstants.ARENA_BUFF)
			{
				SingletonMonoBehaviour<UIArenaBuffManager>.Instance.UI_OnShowPopup (Popup.PopupSetType.OneButton, "UI.SelectStage.NotEnoughGold");
				SingletonMonoBehaviour<UIArenaBuffManager>.Instance.UI_OnCotrolArenaBuff(uniqueId,false);
			}

			if(Application.loadedLevelName == StaticdataConstants.SCENE_MONSTERWAVE)
			{
				SingletonMonoBehaviour<UISelectMonsterWaveManager>.Instance.UI_OnShowPopup (Popup.PopupSetType.OneButton, "UI.SelectStage.NotEnoughGold");
				SingletonMonoBehaviour<UISelectMonsterWaveManager>.Instance.BuffErrorPopupOn = true;
				SingletonMonoBehaviour<UISelectMonsterWaveManager>.Instance.UI_OnCotrolStageBuff (index, false);
			}
			checkBuff.value = false;
			return;
		}

		// Cash check with the same arithmetic against AccountManager cash and the parent's
		// ChangeCash.
		if (checkBuff.value 
		    && buffShopData.PaymentType.ToString().ToLower() == "cash" 
		    && (SingletonMonoBehaviour<AccountManager>.Instance.Cash - buffShopData.Price + buffListContentsParent.GetComponent<StageBuffListController>().ChangeCash < 0) 
		    && countValue == 0) {
			if(Application.loadedLevelName == StaticdataConstants.SELECT_STAGE)
			{
				SingletonMonoBehaviour<UISelectStageModeManager>.Instance.UI_OnShowPopup ("UI.SelectStage.NotEnoughCash");
				SingletonMonoBehaviour<UISelectStageModeManager>.Instance.UI_OnCotrolStageBuff (index, false);
				SingletonMonoBehaviour<UISelectStageModeManager>.Instance.SelectBuffError();
			}

			if(Application.loadedLevelName == StaticdataConstants.ARENA_BUFF)
			{
				SingletonMonoBehaviour<UIArenaBuffManager>.Instance.UI_OnShowPopup (Popup.PopupSetType.OneButton, "UI.SelectStage.NotEnoughCash");
				SingletonMonoBehaviour<UIArenaBuffManager>.Instance.UI_OnCotrolArenaBuff(uniqueId,false);
			}

			if(Application.loadedLevelName == StaticdataConstants.SCENE_MONSTERWAVE)
			{
				SingletonMonoBehaviour<UISelectMonsterWaveManager>.Instance.UI_OnShowPopup (Popup.PopupSetType.OneButton, "UI.SelectStage.NotEnoughCash");
				SingletonMonoBehaviour<UISelectMonsterWaveManager>.Instance.BuffErrorPopupOn = true;
				SingletonMonoBehaviour<UISelectMonsterWaveManager>.Instance.UI_OnCotrolStageBuff (index, false);
			}

			// In the tower-trial scene only the popup is shown before the toggle is cleared.
			if(Application.loadedLevelName == StaticdataConstants.SCENE_TOWERTRIAL)
			{
				SingletonMonoBehaviour<UISelectTowerTrialManager>.Instance.UI_OnShowPopup (Popup.PopupSetType.OneButton, "UI.SelectStage.NotEnoughCash");
			}
			checkBuff.value = false;
			return;
		}
		
		iconSelect.gameObject.SetActive(checkBuff.value);

		// The plus (buy) button matters only when none are owned. It hides while the buff is
		// checked and returns when it is unchecked.
		if (countValue == 0) 
		{
			buttonPlus.gameObject.SetActive(!checkBuff.value);
		}

		// Managers, the count label and the price totals are touched only on a real change, so
		// repeated notifications never count twice.
		if(isChecked != checkBuff.value)
		{
			if (Application.loadedLevelName == StaticdataConstants.SELECT_STAGE)
			{
				SingletonMonoBehaviour<UISelectStageModeManager>.Instance.UI_OnCotrolStageBuff (index, checkBuff.value);
				SingletonMonoBehaviour<UISelectStageModeManager>.Instance.UpdatePlayerPower();
			}
			else if(Application.loadedLevelName == StaticdataConstants.ARENA_BUFF)
			{
				SingletonMonoBehaviour<UIArenaBuffManager>.Instance.UI_OnCotrolArenaBuff(uniqueId,checkBuff.value);
			}
			else if(Application.loadedLevelName == StaticdataConstants.SCENE_MONSTERWAVE)
			{
				SingletonMonoBehaviour<UISelectMonsterWaveManager>.Instance.UI_OnCotrolStageBuff (index, checkBuff.value);
				SingletonMonoBehaviour<UISelectMonsterWaveManager>.Instance.UI_UpdatePlayerPower();
			}

			// Checking lowers the displayed count by one and unchecking restores it, for example 3
			// to 2 and back to 3.
			tempCountValue = (SecureInt)((int)tempCountValue + (checkBuff.value ? -1 : 1));
			labelCount.text = tempCountValue.ToString ();

			// Price totals are updated when there is no stage-mode manager or when it is
			// controlling stage buffs.
			if (!SingletonMonoBehaviour<UISelectStageModeManager>.IsInit || SingletonMonoBehaviour<UISelectStageModeManager>.Instance.isOnCotrolStageBuff)
			{
				// The price is subtracted when checked and added back when unchecked. For example,
				// price 50 takes ChangeCash from 0 to -50 and back to 0.
				if (buffShopData.PaymentType.ToString().ToLower() == "cash" && countValue == 0) {
					buffListContentsParent.GetComponent<StageBuffListController>().ChangeCash =
						buffListContentsParent.GetComponent<StageBuffListController>().ChangeCash 
						+ (buffShopData.Price * (checkBuff.value ? -1 : 1));
				}
				else if (buffShopData.PaymentType.ToString().ToLower () == "gold" && countValue == 0)
				{
					buffListContentsParent.GetComponent<StageBuffListController>().ChangeGold =
						buffListContentsParent.GetComponent<StageBuffListController>().ChangeGold 
						+ (buffShopData.Price * (checkBuff.value ? -1 : 1));
				}
			}
		}
		
		// Remembers the applied state for the next comparison.
		isChecked = checkBuff.value;
	}
	
	public void OnClickButtonEvent () {
		if(!(bool)gameObject.GetComponent<UISoundController>()) {
			gameObject.AddComponent<UISoundController> ();
		}
		gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		gameObject.GetComponent<UISoundController>().Play();

		if (SingletonMonoBehaviour<UIArenaBuffManager>.IsInit) {

			// Persists the arena selection as lowercase "true"/"false", which Start later reads
			// back with bool.Parse.
			SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetString("UsedArenaBuff_" + uniqueId,checkBuff.value.ToString().ToLower());

		}
	}

	public void OnSetBuff( StageBuffUiModel _data )
	{
		this.data = _data;
		
		// The handler is removed first so the toggle assignments below don't run OnCheckState. It
		// is re-added at the end.
		EventDelegate.Remove(checkBuff.onChange, OnCheckState);
		
		// With null data the handler stays removed and isSetData is left unchanged.
		if (_data == null) return;
		countValue = _data.Count;
		tempCountValue = (SecureInt)countValue;
		
		// 버프 아이콘
		iconBuff.spriteName = "STAGEBUFF_" + _data.BuffId.ToUpper();
		
		// 버프 선택 여부
		List<string> usedBuffItemList = SingletonMonoBehaviour<LocalDatabaseManager>.Instance.LoadUsedBuffItemList();
		
		if(usedBuffItemList.IsNullOrEmpty() == false)
		{
			if(usedBuffItemList.Contains(_data.UniqueId))
			{
				checkBuff.value = true;
				isChecked = true;
				buffShopData = SingletonMonoBehaviour<StaticDataManager>.Instance.buffShop [_data.UniqueId];
			}
			else
			{
				checkBuff.value = false;
				isChecked = false;
			}
		}
		else
		{
			checkBuff.value = false;
			isChecked = false;

		}
		
		// 선택 이미지
		iconSelect.gameObject.SetActive(isChecked);
		
		// 버프 카운트 여부 없으면 + 버튼 존재, 아니라면 카운트 표시
		buttonPlus.gameObject.SetActive(_data.Count <= 0);
		// An owned buff shows its count. An unowned one shows the plus button instead.
		count.gameObject.SetActive(_data.Count > 0);
		labelCount.gameObject.SetActive(_data.Count > 0);
		
		if (_data.Count > 0) {
			labelCount.text = _data.Count.ToString();
		}
		
		buffShopData = SingletonMonoBehaviour<StaticDataManager>.Instance.buffShop[_data.UniqueId];

		if(buffShopData != null)
		{
			// The price icon sprite is named after the payment type.
			iconPrice.spriteName = "icon_" + buffShopData.PaymentType;
			labelPrice.text = buffShopData.Price.ToString();
		}
		
		// 버프 설명
		selectedbuffId = _data.BuffTitle;
		selectedbuffDesc = (string)_data.BuffDescription;
		// UnurieID
		uniqueId = _data.UniqueId;

		// Registered only after buffShopData and uniqueId are set, which OnCheckState relies on.
		EventDelegate.Add(checkBuff.onChange, OnCheckState);
		
		isSetData = true;
	}

	public void OnSetArenaBuff(StageBuffListContents _data )
	{
	}
	
	/// <summary>
	/// Adds to both the owned and the displayed counts. For example, 3 owned with 1 checked shows
	/// 2; a reward of 5 makes it 8 owned and 7 shown.
	/// </summary>
	public void UpdateBuffCount(int count) {

		countValue += count;
		tempCountValue = (SecureInt)((int)tempCountValue + count);

		labelCount.text = tempCountValue.ToString ();
	}

	public void OnSetCheckBuff(List<string> _checkedBuffList){

		// Does nothing while InventoryOverflowManager's AutoStart is set.
		if (SingletonMonoBehaviour<InventoryOverflowManager>.Instance.AutoStart) {
			return;		
		}
		
		StaticData.BuffShopData buffShopData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.buffShop[data.UniqueId];

		foreach(string s in _checkedBuffList){
			if(string.IsNullOrEmpty(s)){
				continue;
			}
			// A buff whose unique id contains "Item" is matched by that id. Any other buff is
			// matched by its shop Id.
			if(s == (data.UniqueId.Contains("Item") ? data.UniqueId : buffShopData.Id)){
				checkBuff.value = true;
				break;
			}				
		}

		GameObject listContentsParent = gameObject.transform.parent.gameObject;

		// The multiplier is -1 or 0, so prices are only subtracted. OnCheckStageBuffData zeroes
		// the totals before calling this on each slot.
		if (buffShopData.PaymentType.ToString().ToLower() == "cash" && countValue == 0) {
			listContentsParent.GetComponent<StageBuffListController>().ChangeCash =
				listContentsParent.GetComponent<StageBuffListController>().ChangeCash 
					+ (buffShopData.Price * (checkBuff.value ? -1 : 0));
		}
		else if (buffShopData.PaymentType.ToString().ToLower () == "gold" && countValue == 0) 
		{
			listContentsParent.GetComponent<StageBuffListController>().ChangeGold =
				listContentsParent.GetComponent<StageBuffListController>().ChangeGold 
					+ (buffShopData.Price * (checkBuff.value ? -1 : 0));
		}
		
		iconSelect.gameObject.SetActive(checkBuff.value);
	}

}
