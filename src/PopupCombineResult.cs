/*
 * Runs the combine result popup. Init lays out the material slots for the current combine.
 * OnSetResult then starts a chain of tweens, each starting the next when it finishes, and the last
 * one calls ShowResult. ShowResult reveals the result item, its tooltips and, in some cases, a Mao
 * Coin re-combine offer. A one-second hold then sets isClosePossible, which OnHide and SkipEffect1
 * check before closing. Re-combining sends a request, reopens the popup with the same materials,
 * and on the reply refreshes inventory and passes the new items to UICombineManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Lobby.Inventory;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using LitJson;
using static StaticData.ItemData.Equip;
using StaticData;
using Locale;

public class PopupCombineResult : PopupWindow, IBackKeyResponse {

	public	GameObject				itemSlotGroup;
	public	GameObject				iconBg;
	public	GameObject				iconHidden;
	public	ItemSlot				itemSlot;
	public	EquipItemTooltip		EquipItemTooltip;
	public	ExSuperiorEffectTooltip	ExSuperiorEffectTooltip;
	public AbsorbSocketTooltip	AbsorbSocketTooltip;

	public	GameObject				resultItemPanel;

	public	UI3DEffectController	resultEffect;
	public	UI3DEffectController	resultEffectA;
	public	UI3DEffectController	resultEffectSuccess;
	public	UI3DEffectController	resultEffectHidden;

	//-- Mao Coin 埋込 200511
	public static int				maxRemainReCombineCount = 3;
	public	List<GameObject>		resultSlotList = new List<GameObject> ();
	public	List<GameObject>		lightSlotList = new List<GameObject> ();
	public	GameObject				maoCoinGroup;
	public	UILabel					labelMaoCoinInfo;
	public	UILabel					labelNeedMaoCoin;
	public	UILabel					labelRemainReCombineCount;
	[HideInInspector]
	public	int						remainReCombineCount;	//-- 10월부터 시작 180822

	private List<SlotData>			selectedCombineItemList;
	private SlotData				resultItem;
	private GameObject				lightSlot;

	public bool						isClosePossible;
	private bool					isHidden;

	private TweenAlpha				twlight;
	private TweenAlpha 				twAlpha;
	private TweenScale				twScaleUp;
	private TweenRotation			twRotation;
	private TweenScale				twScaleDown;
	private TweenAlpha 				twWhite;
	private TweenScale				twHidden;

	private bool					directingNow;
	private bool					isResultShowed;

	private SlotData				resultItemData;
	/// <summary>
	/// Setting this also fills itemSlot with the new value and clears its equipped mark.
	/// </summary>
	public SlotData					ResultItemData {
		get {
			return resultItemData;
		}
		set {
			resultItemData				= value;
			itemSlot.SetItemSlotInfo(value);
			itemSlot.SetEquip(false);
		}
	}


	void Start() {
	}

	void Update() {
	}


	/// <summary>
	/// Must run before OnSetResult. It rewinds the reused tweeners, shows only the starting effect
	/// and blocks closing until the sequence finishes.
	/// </summary>
	public void Init(List<SlotData> _combineList) {
		ResetTweener();

		iconHidden.SetActive(false);

		if(resultEffect != null) {
			resultEffect.gameObject.SetActive(true);
			resultEffect.StartEffect();
		}
		if(resultEffectA != null) {
			resultEffectA.gameObject.SetActive(false);
		}
		if(resultEffectSuccess != null) {
			resultEffectSuccess.gameObject.SetActive(false);
		}
		if(resultEffectHidden != null) {
			resultEffectHidden.gameObject.SetActive(false);
		}
		maoCoinGroup.gameObject.SetActive(false);

		isClosePossible				= false;
		selectedCombineItemList		= new List<SlotData>();
		// The caller's list itself is kept, not a copy, and RequestReCombine passes it back in
		// here.
		selectedCombineItemList		= _combineList;

		directingNow				= false;

		OnSetCombineItems();
	}

	/// <summary>
	/// Shows the slot grid that matches the material count and fills its slots with items or cash
	/// prices.
	/// </summary>
	void OnSetCombineItems() {
		resultItemPanel.SetActive(false);
		itemSlotGroup.SetActive(true);

		itemSlotGroup.transform.localScale = Vector3.one;

		//-- 추가 결과영역 재조합 그리드별 --//
		for (int i = 0; i < resultSlotList.Count; ++i) {
			// Each grid's name needs a part after an underscore, and lightSlotList must line up
			// with resultSlotList. With 4 materials, only the grid whose suffix is "4" stays
			// active, and its light slot becomes lightSlot.
			string[] _count		= resultSlotList[i].name.Split('_');
			resultSlotList[i].SetActive(_count[1] == selectedCombineItemList.Count.ToString());
			if(_count[1] == selectedCombineItemList.Count.ToString()) {
				lightSlot		= lightSlotList[i];
			}
			lightSlotList[i].SetActive(false);
		}

		for (int i = 0; i < selectedCombineItemList.Count; ++i) {
			// GameObject.Find only returns active objects, so the matching grid has to be
			// activated above before its slots named ResultSlot_0, ResultSlot_1 and so on can be
			// found.
			GameObject	obj		= GameObject.Find("ResultSlot_" + i.ToString());
			obj.SetActive(true);
			CombineItemSlot	_item	= obj.GetComponent<CombineItemSlot>();
			_item.SetItemNull();

			// A slot with no itemData is a cash-paid material. Its price is picked from
			// CombineMaterialCashList by the selected grade's index.
			if(selectedCombineItemList[i].itemData == null) {	//-- 비용 표시 --//
				int			_price	= SingletonMonoBehaviour<StaticDataManager>.Instance.constants.CombineMaterialCashList[(int)UICombineManager.Instance.SelectedGrade];
				obj.GetComponent<CombineItemSlot>().SetCash(_price);
			} else {
				_item.SetItemSlotInfo(selectedCombineItemList[i]);
			}
		}
	}

	//-- 결과 세팅 --//
	public void OnSetResult(SlotData _itemInfo) {
		if(resultEffect != null) {
			resultEffect.FinishEffect();
		}
		resultItem						= _itemInfo;

		// A result whose equip group is EVENT counts as hidden. ShowResult then plays the hidden
		// icon and sound.
		if(_itemInfo.itemData.EquipInfo != null && _itemInfo.itemData.EquipInfo.Group == EquipmentGroup.EVENT) {
			isHidden					= true;
		} else {
			isHidden					= false;
		}

		if(resultEffect != null) {
			resultEffect.gameObject.SetActive(false);
		}
		if(resultEffectA != null) {
			resultEffectA.gameObject.SetActive(true);
			resultEffectA.StartEffect();
		}
	
		lightSlot.SetActive(true);

		// Drops any earlier TweenAlpha so the fresh one carries only the HideLight callback.
		if(lightSlot.GetComponent<TweenAlpha>()) {
			DestroyImmediate(lightSlot.GetComponent<TweenAlpha>());
		}

		// First step of the chain. The light fades in over 0.2s, then HideLight fades it out
		// (0.4s), ScaleUpSlotGroup grows the group (0.2s), ScaleDownSlotGroup spins and shrinks it
		// (0.7s) and ScreenWhite fades it (0.2s), about 1.7s before ShowResult.
		twlight							= lightSlot.AddComponent<TweenAlpha>();
		twlight.from					= 0f;
		twlight.to						= 1f;
		twlight.duration				= 0.2f;
		twlight.method					= UITweener.Method.EaseIn;
		twlight.Play(true);

		twlight.AddOnFinished(HideLight);
	}

	//-- 이펙트 끊길때를 대비해서 3초 지나면 결과창 표시 --//
	IEnumerator DirectingSuspend() {
		directingNow					= true;
		yield return new WaitForSeconds(3f);

		if(directingNow) {
			ShowResult();
		}
	}

	/// <summary>
	/// Skips the tween chain. It sets the same result and hidden flag as OnSetResult, then shows
	/// the result at once.
	/// </summary>
	public void ShowResultNow(SlotData _itemInfo) {
		StopCoroutine("DirectingSuspend");
		resultItem						= _itemInfo;

		if(_itemInfo.itemData.EquipInfo != null && _itemInfo.itemData.EquipInfo.Group == EquipmentGroup.EVENT) {
			isHidden					= true;
		} else {
			isHidden					= false;
		}

		ShowResult();
	}


	void HideLight() {
		if(!lightSlot.GetComponent<TweenAlpha>()) {
			DestroyImmediate(lightSlot.GetComponent<TweenAlpha>());
		}

		twAlpha							= lightSlot.AddComponent<TweenAlpha>();
		twAlpha.from					= 1f;
		twAlpha.to						= 0f;
		twAlpha.duration				= 0.4f;
		twAlpha.method					= UITweener.Method.EaseIn;
		twAlpha.Play(true);

		twAlpha.AddOnFinished(ScaleUpSlotGroup);
	}

	/// <summary>
	/// The tweener is created on first use and reused after that. It grows the group from 1 to 1.6
	/// on x and y.
	/// </summary>
	void ScaleUpSlotGroup() {
		if(twScaleUp == null) {
			twScaleUp					= itemSlotGroup.AddComponent<TweenScale>();
		}
		twScaleUp.from					= Vector3.one;
		twScaleUp.to					= new Vector3(1.6f, 1.6f, 1f);
		twScaleUp.duration				= 0.2f;
		twScaleUp.method				= UITweener.Method.EaseOut;
		twScaleUp.Play(true);

		twScaleUp.AddOnFinished(ScaleDownSlotGroup);
	}

	/// <summary>
	/// Rotation and shrink run side by side for 0.7s. Only the shrink tween continues the chain,
	/// and ResetTweener clears its callbacks.
	/// </summary>
	void ScaleDownSlotGroup() {
		//-- 로테이션 --//
		if(twRotation == null) {
			twRotation					= itemSlotGroup.AddComponent<TweenRotation>();
		}
		twRotation.from					= Vector3.zero;
		twRotation.to					= new Vector3(0f, 0f, 359f);
		twRotation.duration				= 0.7f;
		twRotation.method				= UITweener.Method.EaseIn;
		twRotation.Play(true);

		//-- 회전하면서 스케일 축소 --//
		if(twScaleDown == null) {
			twScaleDown					= itemSlotGroup.AddComponent<TweenScale>();
		}
		twScaleDown.from				= new Vector3(1.6f, 1.6f, 1f);
		twScaleDown.to					= Vector3.zero;
		twScaleDown.duration			= 0.7f;
		twScaleDown.method				= UITweener.Method.EaseIn;
		twScaleDown.Play(true);

		twScaleDown.AddOnFinished(ScreenWhite);
	}

	/// <summary>
	/// Fades the slot group's alpha from 1 to 0, then shows the result.
	/// </summary>
	void ScreenWhite() {
		if(twWhite == null) {
			twWhite						= itemSlotGroup.AddComponent<TweenAlpha>();
		}
		twWhite.from					= 1f;
		twWhite.to						= 0f;
		twWhite.duration				= 0.2f;
		twWhite.method					= UITweener.Method.EaseIn;
		twWhite.Play(true);

		twWhite.AddOnFinished(ShowResult);
	}

	void ShowResult() {
		// Guard so the tween chain and ShowResultNow cannot both build the result. OnHide and
		// RequestReCombine clear it for the next cycle.
		if(isResultShowed) {
			return;
		}

		isResultShowed					= true;

		directingNow					= false;
		StopCoroutine("DirectingSuspend");

		resultItemPanel.SetActive(true);
		itemSlotGroup.SetActive(false);

		if(resultEffect != null) {
			resultEffect.gameObject.SetActive(false);
		}
		if(resultEffectA != null) {
			resultEffectA.gameObject.SetActive(false);
		}
		if(resultEffectSuccess != null) {
			resultEffectSuccess.gameObject.SetActive(true);
			resultEffectSuccess.StartEffect();
		}

		//-- Mao Coin埋込180926 --//
		if(resultItem.itemData.Grade == StaticData.ItemData.ItemGrade.Superior && remainReCombineCount > 0) {
			if(UICombineManager.Instance.selectedType == UICombineManager.TabMenuType.UPGRADE || 
				(UICombineManager.Instance.selectedType == UICombineManager.TabMenuType.CHANGE_PART && UICombineManager.Instance.isSuperiorRandom)) {

				labelMaoCoinInfo.text	= InventoryManager.Instance.GetAccountTicketCount(StaticData.StaticdataConstants.MAO_COIN).ToString();
				ConstantsData.MaoCoinSection		_row = StaticDataManager.Instance.constants.maoCoin.maoCoinSectionList.Find(o => o.Type == ConstantsData.MaoCoinType.ItemReCombine && o.Grade == resultItem.itemData.Grade && o.Round == (maxRemainReCombineCount - remainReCombineCount) + 1);
				labelNeedMaoCoin.text	= _row.Count.ToString();
				labelRemainReCombineCount.text	= string.Format(Locale.Locale.Localize("UI.ReCombine.RemainCount").ToString(), remainReCombineCount);
				maoCoinGroup.gameObject.SetActive(true);
			}
		}

		// The sound controller is added on first need. The hidden branch below swaps its prefab
		// before Play runs at the end.
		if(!resultItemPanel.GetComponent<UISoundController>()) {
			resultItemPanel.AddComponent<UISoundController>();
		}
		resultItemPanel.GetComponent<UISoundController>().prefabName		= "Sound/Prefab/UI/Menu_Combine_Success";

		itemSlot.SetItemSlotInfo(resultItem);

		// Tooltip layout: for absorb socket only AbsorbSocketTooltip shows. For ex-superior
		// combine the equip tooltip moves to x 58 beside the effect tooltip. Otherwise the equip
		// tooltip alone sits at x 255.
		bool	isCombineExSuperiorEffect	= UICombineManager.Instance.selectedType == UICombineManager.TabMenuType.EXSUPERIOR && UICombineManager.Instance.exSuperiorMenuType == UICombineManager.ExSuperiorMenuType.COMBINE_EXSUPERIOR;
		bool isShowAbsorbSocketTooltip = UICombineManager.Instance.selectedType == UICombineManager.TabMenuType.EXSUPERIOR && UICombineManager.Instance.exSuperiorMenuType == UICombineManager.ExSuperiorMenuType.ABSORB_SOCKET;

		EquipItemTooltip.gameObject.SetActive (!isShowAbsorbSocketTooltip);
		if (!isShowAbsorbSocketTooltip) {
			EquipItemTooltip.gameObject.transform.localPosition	= isCombineExSuperiorEffect ? new Vector3 (58f, -133f, 0f) : new Vector3 (255f, -133f, 0f);
			EquipItemTooltip.OnSetData(resultItem);
		}

		ExSuperiorEffectTooltip.gameObject.SetActive(isCombineExSuperiorEffect);
		if(isCombineExSuperiorEffect) {
			ExSuperiorEffectTooltip.OnSetData(resultItem);
		}

		AbsorbSocketTooltip.gameObject.SetActive (isShowAbsorbSocketTooltip);
		if (isShowAbsorbSocketTooltip) {
			AbsorbSocketTooltip.OnSetData (resultItem);
		}

		//-- 히든아이템이면 아이콘 보여주기 --//
		if(isHidden) {
			if(resultEffectHidden != null) {
				resultEffectHidden.gameObject.SetActive(true);
				resultEffectHidden.StartEffect();
			}
			iconHidden.SetActive(true);
			if(twHidden == null) {
				twHidden				= iconHidden.AddComponent<TweenScale>();
			}
			twHidden.from				= new Vector3(4f, 4f, 1f);
			twHidden.to					= new Vector3(1.6f, 1.6f, 1f);
			twHidden.duration			= 0.6f;
			twHidden.method				= UITweener.Method.BounceIn;
			twHidden.Play(true);
			twHidden.AddOnFinished(CloseResult);

			resultItemPanel.GetComponent<UISoundController>().prefabName		= "Sound/Prefab/UI/Menu_Combine_Hidden";
		} else {
			CloseResult();
		}

		resultItemPanel.GetComponent<UISoundController>().Play();
	}

	//-- 프흑. 1초 클래스 홀드 --//
	void CloseResult() {
		StartCoroutine("Hold1Sec");
	}
	IEnumerator Hold1Sec() {
		yield return new WaitForSeconds(1.0f);

		isClosePossible				= true;
	}




	/// <summary>
	/// Ignored until isClosePossible is set. It then clears the per-cycle flags and tweens, hides
	/// the popup and resets the combine screen.
	/// </summary>
	public void OnHide() {
		//-- 임시조치 : 히든으로 팝업 올라가있는 상태에서 2차 결과 돌아왔을때 --//
		if(!isClosePossible) {
			return;
		}

		isResultShowed				= false;

		ResetTweener();

		isClosePossible				= false;
		Hide();
		resultItemPanel.SetActive(false);
		
		//-- 초기화 --//
		UICombineManager.Instance.OnResetCombine();

		//-- 조합 완료 후(연출 후) 강화으로 유도 --//
		TutorialManager.Instance.StartCombineTutorial2();
	}

	/// <summary>
	/// Rewinds every tweener that exists so the next cycle starts from its first frame. twScaleDown
	/// and twWhite also lose their finish callbacks, so the chain links added in earlier cycles are
	/// dropped.
	/// </summary>
	public void ResetTweener() {
		if(twlight != null) {
			twlight.ResetToBeginning();
		}
		if(twAlpha != null) {
			twAlpha.ResetToBeginning();
		}
		if(twScaleUp != null) {
			twScaleUp.ResetToBeginning();
		}
		if(twRotation != null) {
			twRotation.ResetToBeginning();
		}
		if(twScaleDown != null) {
			twScaleDown.onFinished.Clear();
			twScaleDown.ResetToBeginning();
		}
		if(twWhite != null) {
			twWhite.ResetToBeginning();

			if(twWhite.onFinished.Count > 0) {
				twWhite.onFinished.Clear();
			}
		}
		if(twHidden != null) {
			twHidden.ResetToBeginning();
		}
	}


	/// <summary>
	/// Looks up the cost for the next round. If the account holds fewer Mao Coins than that cost it
	/// shows a notice; otherwise it asks for confirmation, and Yes calls RequestReCombine.
	/// </summary>
	public void OnClickRecombine() {
		//-- 클릭사운드 --//
		if(gameObject.GetComponent<UISoundController>() == null) {
			gameObject.AddComponent<UISoundController>();
		}
		
		gameObject.GetComponent<UISoundController>().prefabName		= "Sound/Prefab/UI/Button_Click";
		gameObject.GetComponent<UISoundController>().Play();

		ConstantsData.MaoCoinSection		_row = StaticDataManager.Instance.constants.maoCoin.maoCoinSectionList.Find(o => o.Type == ConstantsData.MaoCoinType.ItemReCombine && o.Grade == resultItem.itemData.Grade && o.Round == (maxRemainReCombineCount - remainReCombineCount) + 1);

		//-- 보유 Mao Coin 확인 : notEnough --//
		if(InventoryManager.Instance.GetAccountTicketCount(StaticData.StaticdataConstants.MAO_COIN) < _row.Count) {
			Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.Common.MaoCoin.NotEnough"), 105);
			return;
		}

		Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 550, 300,
			string.Format(Locale.Locale.Localize("UI.ReCombine.PopUp.YesNo"), Locale.Locale.Localize(resultItem.itemData.Name)), 20,
			string.Empty, Locale.Locale.Localize("UI.Common.Yes"), Locale.Locale.Localize("UI.Common.No"), () => { RequestReCombine(); });
	}
	/// <summary>
	/// Sends the result item's UniqueId. Without waiting for the reply, it resets this popup and
	/// reopens it through Init with the same materials, so the starting effect plays until
	/// OnReCombine delivers new items.
	/// </summary>
	void RequestReCombine() {
		NetworkManager.Instance.RequestAuto("Inventory/ReCombine", MessageData.Data("ItemId", resultItem.UniqueId), OnReCombine, OnReCombineError);

		//-- 클릭사운드 --//
		if(gameObject.GetComponent<UISoundController>() == null) {
			gameObject.AddComponent<UISoundController>();
		}

		gameObject.GetComponent<UISoundController>().prefabName		= "Sound/Prefab/UI/Menu_Combine_Start";
		gameObject.GetComponent<UISoundController>().Play();

		isResultShowed				= false;

		ResetTweener();
		
		isClosePossible				= false;
		
		resultItemPanel.SetActive(false);
		
		//-- 재조합 창으로 회귀 --//
		Show();
		Init(selectedCombineItemList);
		
		//-- 초기화 --//
		UICombineManager.Instance.OnResetCombine();
	}
	/// <summary>
	/// Applies the server reply. It sets the coin count, updates inventory and deletes removed
	/// items from the equipment tab. It then builds SlotData for each updated item and hands them
	/// to UICombineManager.
	/// </summary>
	void OnReCombine(string data) {
		ItemReCombineModel		_model = JsonMapper.ToObject<ItemReCombineModel>(data);
		
		//-- 보유 찬스 갱신 --//
		InventoryManager.Instance.SetAccountTicketCount(StaticData.StaticdataConstants.MAO_COIN, _model.maoCoin);
		
		//-- Inventory Refresh --//
		InventoryManager.Instance.UpdateInventory(_model.updateItemList);
		
		InventoryController		_equipInventory = (InventoryController)InventoryManager.Instance.GetInventory(StaticData.ItemData.InventoryTabType.EQUIPMENT_TAB);
		for(int i = 0; i < _model.removeItemList.Count; ++i) {
			SlotData		_deleteData	= _equipInventory.GetSlotData(_model.removeItemList[i]);
			
			// Removed ids not found in the equipment tab are skipped, with no delete and no
			// analytics event.
			if(_deleteData != null) {
				//-- UA전송 --//
				SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackEventWithPageview("/ReCombine", "Item-ReCombine", "ITEM-USE", _deleteData.itemData.Id, 1);

				_equipInventory.DeleteItem(_model.removeItemList[i], false);
			}
		}
		// Sorting and DeleteItemAfter run once after the loop, not once per deleted item.
		_equipInventory.SortInventory();
		_equipInventory.DeleteItemAfter();
		
		//-- 조합완료창(팝업) --//
		List<SlotData>		_updateItemList = new List<SlotData>();
		for(int i = 0; i < _model.updateItemList.Count; ++i) {
			SlotData		_data		= new SlotData(_model.updateItemList[i]);
			
			_updateItemList.Add(_data);
			
			//-- UA전송 --//
			SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackEventWithPageview("/ReCombine", "Item-ReCombine", "ITEM-GET", _data.itemData.Id, 1);
		}

		//--------------------------------------//
		//-- Mao Coin에서 추가된 Plus 아이템인 재조합 --// 
		remainReCombineCount		= _model.remainReCombineCount;
		UICombineManager.Instance.UI_OnResultCombine(_updateItemList);
		//--------------------------------------//
	}
	/// <summary>
	/// Returns true for every error model and does nothing else.
	/// </summary>
	bool OnReCombineError(GeneralErrorModel model) {
		return true;
	}

	//-- Skip --//
	public void SkipEffect1() {
		//-- 조합 완료창(팝업) 후 --//
		if(isClosePossible) {
			OnHide();	//-- 초기화 내부 포함 --//
		} else {
			UICombineManager.Instance.isCombineResultOpen		= false;

			UICombineManager.Instance.OnShowEnhanceResult();
		}
	}
	public void SkipEffect2() {
	}
	
	public void PushStack() {}
	public void RemoveStack() {}
	public void BackKeyResponse() {}
}
