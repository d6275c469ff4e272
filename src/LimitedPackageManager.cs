/*
 * Chooses and spawns the limited-package promotion popups for the lobby and shop scenes. Four
 * dictionaries keyed by scene name remember which popup kinds were already shown there. Init seeds
 * them from the user's purchase state, and GetPopupTypeToShow reads that state from AccountManager
 * plus the history of the loaded scene to pick a type. InstantiateEventLimitedPopup loads the
 * matching prefab and marks that history, so the same kind is not picked again in that scene. The
 * parameterless overload chains the two and adds a once-per-day gate kept in PlayerPrefs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using StaticData;
using UnityEngine.SceneManagement;

public class LimitedPackageManager : SingletonMonoBehaviour<LimitedPackageManager> {
	public enum LimitedFirstProductIndex : int {
		firstpack_10000,
		firstpack_50000,
		firstpack_100000,
		BurstBreaker_Avatar,
		BurstBreaker_Equipment,
		SecondAnniversary
	};

	public enum LimitedPackageType : int
	{
		EventLifeTime,
		EventLevelup,
		EventDefault,
		EventMonthly,
		EventOncePerMonth,
		EventCustomized,
		EventUpdate,
		EventGrowupLevel,
		EventGrowupATKPower,
		NONE 
	}

	/// <summary>
	/// Overwritten on every GetPopupTypeToShow call past the level check, and set to EventLifeTime
	/// by initHistory whenever the lifetime slot is seeded as not shown.
	/// </summary>
	public LimitedPackageType purchaseState = LimitedPackageType.EventDefault;

	//scene별 popup을 보여줬는지 기록.
	Dictionary<string, bool> lifetimePopupHistory = new Dictionary<string, bool>();
	Dictionary<string, bool> customizedPopupHistory = new Dictionary<string, bool>();
	Dictionary<string, bool> newUpdatePopupHistory = new Dictionary<string, bool>();
	Dictionary<string, bool> defaultPopupHistory = new Dictionary<string, bool>();

	//팝업을 차례대로 띄우기 때문에 월정액 팝업 확인을 위해서 스크립트로 관리
	public bool IsOpenMonthlyPackageLastDayPopup = false;

	/// <summary>
	/// Reads the purchase state up to three times, each a fresh query of AccountManager. Default
	/// and once-per-month users start with every slot open, and customized users have the lifetime
	/// slot closed. Any other state closes both lifetime and customized, leaving only the default
	/// popup.
	/// </summary>
	public override void Init() {
		DontDestroyOnLoad(gameObject);

		//유저에게 따라 각 팝업을 보여줬는지를 필터링.
		if(getUserPurchaseState() == LimitedPackageType.EventDefault || getUserPurchaseState() == LimitedPackageType.EventOncePerMonth) {
			initHistory(false, false, false);
		} else if(getUserPurchaseState() == LimitedPackageType.EventCustomized) {
			initHistory(true, false, false);
		} else {
			initHistory(true, true, false);
		}
	}

	/// <summary>
	/// Rebuilds all four histories with only the lobby and shop keys, so GetPopupTypeToShow must
	/// run in one of those two scenes or its dictionary lookups throw KeyNotFoundException. A true
	/// value means already shown.
	/// </summary>
	private void initHistory(bool life, bool customized, bool deFault) {
		lifetimePopupHistory.Clear();
		customizedPopupHistory.Clear();
		newUpdatePopupHistory.Clear();
		defaultPopupHistory.Clear();

		lifetimePopupHistory.Add(StaticdataConstants.SCENE_LOBBY, life);
		lifetimePopupHistory.Add(StaticdataConstants.SCENE_SHOP, life);

		customizedPopupHistory.Add(StaticdataConstants.SCENE_LOBBY, customized);
		customizedPopupHistory.Add(StaticdataConstants.SCENE_SHOP, customized);

		defaultPopupHistory.Add(StaticdataConstants.SCENE_LOBBY, deFault);
		defaultPopupHistory.Add(StaticdataConstants.SCENE_SHOP, deFault);

		newUpdatePopupHistory.Add(StaticdataConstants.SCENE_LOBBY, !IsUpdatePopup);
		newUpdatePopupHistory.Add(StaticdataConstants.SCENE_SHOP, !IsUpdatePopup);

		// Seeding lifetime as unshown also switches purchaseState to EventLifeTime, including for
		// a once-per-month user.
		if(!life)
			this.purchaseState = LimitedPackageType.EventLifeTime;
	}

	/// <summary>
	/// 유저의 상태에 따라 어떤팝업을 보여줄지 결정.
	/// </summary>
	/// <returns>The popup type to show.</returns>
	public LimitedPackageType GetPopupTypeToShow() {
		// Users whose highest character level is below the promotion threshold get NONE before any
		// history is read.
		if(AccountManager.Instance.highestCharacterLevel < Constants.SHOW_PROMOTION_LEVEL) {
			return LimitedPackageType.NONE;
		}
		int idx = PopupEventGrowupATKPower.findPopIdx();
		purchaseState = getUserPurchaseState();

		// Once-per-month and lifetime users run the same cascade: their own popup first, then the
		// customized slot, then the default popup if packageCnt is non-zero. The first unshown,
		// applicable step wins, and NONE results when all are spent.
		if(purchaseState == LimitedPackageType.EventOncePerMonth) {
			if(!this.lifetimePopupHistory[Application.loadedLevelName])
				return LimitedPackageType.EventOncePerMonth;
			if(!this.customizedPopupHistory [Application.loadedLevelName] && !IsUpdatePopup) {
				// This braceless if guards only the switch. Growup indexes 0 to 2 always qualify,
				// while higher indexes need the weekly package to be purchasable. When it is not,
				// control falls through to the default check: idx 5 with no weekly eligibility
				// goes straight to the default popup test.
				if(idx < 3 || PopupEventCustomized.IsAbleToPurchase(DateTime.Now, AccountManager.Instance.lastPurchaseWeeklyPackage))
				switch(idx) {
				case 0:
					return LimitedPackageType.EventGrowupLevel;
				case 1:
				case 2:
					return LimitedPackageType.EventGrowupATKPower;
				default:
					return LimitedPackageType.EventCustomized;
				}
			}
			if(!this.defaultPopupHistory [Application.loadedLevelName] && AccountManager.Instance.packageCnt != 0)
				return LimitedPackageType.EventDefault;
		} else if(purchaseState == LimitedPackageType.EventLifeTime) {
			if(!this.lifetimePopupHistory[Application.loadedLevelName])
				return LimitedPackageType.EventLifeTime;
			if(!this.customizedPopupHistory[Application.loadedLevelName] && !IsUpdatePopup) {
				if(idx < 3 || PopupEventCustomized.IsAbleToPurchase(DateTime.Now, AccountManager.Instance.lastPurchaseWeeklyPackage))
				switch(idx) {
				case 0:
					return LimitedPackageType.EventGrowupLevel;
				case 1:
				case 2:
					return LimitedPackageType.EventGrowupATKPower;
				default:
					return LimitedPackageType.EventCustomized;
				}
			}
			if(!this.defaultPopupHistory [Application.loadedLevelName] && AccountManager.Instance.packageCnt != 0)
				return LimitedPackageType.EventDefault;
		} else if(purchaseState == LimitedPackageType.EventUpdate) {
			if(!this.newUpdatePopupHistory[Application.loadedLevelName] && IsUpdatePopup)
				return LimitedPackageType.EventUpdate;
			if(!this.customizedPopupHistory[Application.loadedLevelName] && PopupEventCustomized.IsAbleToPurchase(DateTime.Now, AccountManager.Instance.lastPurchaseWeeklyPackage))
				return LimitedPackageType.EventCustomized;
			if(!this.defaultPopupHistory[Application.loadedLevelName] && AccountManager.Instance.packageCnt != 0)
				return LimitedPackageType.EventDefault;
		} else if(purchaseState == LimitedPackageType.EventCustomized) {
			if(!this.customizedPopupHistory[Application.loadedLevelName] && PopupEventCustomized.IsAbleToPurchase(DateTime.Now, AccountManager.Instance.lastPurchaseWeeklyPackage))
				return LimitedPackageType.EventCustomized;
			if(!this.defaultPopupHistory[Application.loadedLevelName] && AccountManager.Instance.packageCnt != 0)
				return LimitedPackageType.EventDefault;
		} else if(purchaseState == LimitedPackageType.EventDefault) {
			if(!this.defaultPopupHistory[Application.loadedLevelName]  && AccountManager.Instance.packageCnt != 0)
				return LimitedPackageType.EventDefault;
		}

		return LimitedPackageType.NONE;
	}

	/// <summary>
	/// 복지 상품 팝업 단품 생성.
	/// </summary>
	/// <returns>The event limited popup single.</returns>
	/// <param name="type">Type.</param>
	public PopupEventLimited InstantiateEventLimitedPopupSingle(LimitedPackageType type) {
		// Marks the popup as standalone only when one was actually created; a null result passes
		// straight through.
		PopupEventLimited popupEventLimited = InstantiateEventLimitedPopup(type);
		if(popupEventLimited != null)
			popupEventLimited.singlePopup = true;
		return popupEventLimited;
	}

	/// <summary>
	/// 복지 상품 팝업 생성.
	/// </summary>
	/// <returns>The event limited popup.</returns>
	/// <param name="type">Type.</param>
	public PopupEventLimited InstantiateEventLimitedPopup(LimitedPackageType type, bool isButtonClicked = true ) {
		// Automatic requests are limited per scene and popup type. The first one stores the
		// current UTC time under a PlayerPrefs key and proceeds. Later ones with a saved time
		// earlier than now return null when it falls on the same day of the month; otherwise they
		// store the new time and proceed.
		if(!isButtonClicked) {
			string popup_time_key = Constants.LAST_POPUP_TIME + SceneManager.GetActiveScene().name + type.ToString();
			if(!PlayerPrefs.HasKey(popup_time_key)) {
				PlayerPrefs.SetString(popup_time_key, DateTime.UtcNow.ToString());
			} else {
				DateTime saved = DateTime.Parse(PlayerPrefs.GetString(popup_time_key));
				if(saved.CompareTo(DateTime.UtcNow) < 0) {
					if(DateTime.UtcNow.Hour + 9 >= 6) {
						if(saved.Day == DateTime.UtcNow.Day) {
							return null;
						} else {
							PlayerPrefs.SetString(popup_time_key, DateTime.UtcNow.ToString());
						}
					} else {
						return null;
					}
				}
			}
		}

		//팝업 생성.
		string parentPath = "Root Panel";
		GameObject packageObj = null;
		// Each case loads its prefab from Resources and marks the history slot it consumes. The
		// growup and customized popups share the customized slot, once-per-month shares the
		// lifetime slot, and the update popup closes both its own slot and the customized one.
		// Levelup and monthly popups leave history untouched, and NONE leaves packageObj null.
		switch (type) {
		case LimitedPackageType.EventGrowupLevel:		//레벨
			packageObj = Instantiate(Resources.Load("UI/Panel_EventGrowupLevel")) as GameObject;
			packageObj.name = "Panel_EventGrowupLevel";
			this.customizedPopupHistory[Application.loadedLevelName] = true;
			break;
		case LimitedPackageType.EventGrowupATKPower:
			packageObj = Instantiate(Resources.Load("UI/Panel_EventGrowupATKPower")) as GameObject;
			packageObj.name = "Panel_EventGrowupATKPower";
			this.customizedPopupHistory[Application.loadedLevelName] = true;
			break;
		case LimitedPackageType.EventLifeTime:
			packageObj = Instantiate(Resources.Load("UI/12.Panel_EventLifeTime")) as GameObject;
			packageObj.name = "12.Panel_EventLifeTime";
			this.lifetimePopupHistory[Application.loadedLevelName] = true;
			break;
		case LimitedPackageType.EventDefault:
			packageObj = Instantiate(Resources.Load("UI/12.Panel_EventPurchaseLimited")) as GameObject;
			packageObj.name = "12.Panel_EventPurchaseLimited";
			this.defaultPopupHistory[Application.loadedLevelName] = true;
			break;
		case LimitedPackageType.EventLevelup:
			packageObj = Instantiate(Resources.Load("UI/Panel_Package_LevelUp")) as GameObject;
			packageObj.name = "12.Panel_EventLevelup";
			break;
		case LimitedPackageType.EventMonthly:
			packageObj = Instantiate(Resources.Load("UI/Panel_TimeLimitPackage")) as GameObject;
			packageObj.name = "TimeLimitPackage";
			break;
		case LimitedPackageType.EventOncePerMonth:
			packageObj = Instantiate(Resources.Load("UI/12.Panel_EventOncePerMonth")) as GameObject;
			packageObj.name = "12.Panel_EventOncePerMonth";
			this.lifetimePopupHistory[Application.loadedLevelName] = true;
			break;
		case LimitedPackageType.EventCustomized:
			packageObj = Instantiate(Resources.Load("UI/Panel_EventCustomized2")) as GameObject;
			packageObj.name = "Panel_EventCustomized";
			this.customizedPopupHistory[Application.loadedLevelName] = true;
			break;
		case LimitedPackageType.EventUpdate:
			packageObj = Instantiate(Resources.Load("UI/Panel_SecondAnniversary")) as GameObject;
			packageObj.name = "Panel_SecondAnniversary";
			this.newUpdatePopupHistory[Application.loadedLevelName] = true;
			this.customizedPopupHistory[Application.loadedLevelName] = true;
			break;
		}

		// Reached for NONE, so callers get null when nothing qualifies.
		if(packageObj == null)
			return null;

		GameObject parent = GameObject.Find(parentPath);

		if(parent != null) {
			// Reparenting before resetting scale and position makes the popup sit at the parent's
			// origin at unit scale; without a Root Panel it stays at the scene root.
			packageObj.transform.parent = parent.transform;
		}
		packageObj.transform.localScale = Vector3.one;
		packageObj.transform.localPosition = Vector3.zero;

		// The caller receives null here even though the update popup object exists in the scene.
		if(packageObj.GetComponent<PopupNewUpdate>() != null) {
			packageObj.GetComponent<PopupNewUpdate>().isSinglePopup = false;
			//Update 이벤트는 Popup 생성, Show 를 따로.
			return null;
		}

		PopupEventLimited popupEventLimited = packageObj.GetComponent<PopupEventLimited>();
		if(popupEventLimited) {
			popupEventLimited.Init();
		}

		// The click flag reaches PopupEvent10Time only when true; automatic popups leave that
		// field as it was.
		if(isButtonClicked) {
			PopupEvent10Time popu10Time = packageObj.GetComponent<PopupEvent10Time>();

			if(popu10Time != null) {
				popu10Time.isButtonClicked = isButtonClicked;
			}
		}

		return packageObj.GetComponent<PopupEventLimited>();
	}

	/// <summary>
	/// 복지 상품 팝업 생성.
	/// </summary>
	/// <returns>The event limited popup.</returns>
	public PopupEventLimited InstantiateEventLimitedPopup() {
		// Automatic path: picks the type for the current scene and passes false so the
		// once-per-day gate applies.
		return InstantiateEventLimitedPopup (GetPopupTypeToShow(), false);
	}

	/// <summary>
	/// Checks run in priority order, so the first matching rule wins. A user who can no longer buy
	/// the 100000 tier and whose last purchase was in an earlier month gets EventOncePerMonth even
	/// while lower tiers are still purchasable. Only after that does any purchasable tier give
	/// EventLifeTime.
	/// </summary>
	public LimitedPackageType getUserPurchaseState() {
		//월별 복지팩(매~월마다 구매할수 있는 상품).
		if(!AccountManager.Instance.IsPurchasableFirstPackage((int)LimitedFirstProductIndex.firstpack_100000) &&
		   !AccountManager.Instance.lastPurchase.IsMonthEqualsUtcNow())
			return LimitedPackageType.EventOncePerMonth;

		//복지상품 3단계 전체 구매 가능 -> 유저는 평생 결재 유적없음.
		if(AccountManager.Instance.IsPurchasableFirstPackage((int)LimitedFirstProductIndex.firstpack_10000) ||
		   AccountManager.Instance.IsPurchasableFirstPackage((int)LimitedFirstProductIndex.firstpack_50000) ||
		   AccountManager.Instance.IsPurchasableFirstPackage((int)LimitedFirstProductIndex.firstpack_100000))
			 return LimitedPackageType.EventLifeTime;

		if(IsUpdatePopup)
			return LimitedPackageType.EventUpdate;

		//유저가 주간 복지팩을 구매한 날로 부터 7일이 지났으면 무제한으로 구매가능( 현재 달은 1번만.)
		if(PopupEventCustomized.IsAbleToPurchase(DateTime.UtcNow, AccountManager.Instance.lastPurchaseWeeklyPackage))
			return LimitedPackageType.EventCustomized;
		else
			//정해진 날짜 동안.
			return LimitedPackageType.EventDefault;
	}

	public bool IsUpdatePopup {
		get {
			return false;
		}
	}

	/// <summary>
	/// Sets both the update and customized slots for the loaded scene, the same pair the update
	/// popup marks when it is created.
	/// </summary>
	public void SetNewUpdatePopupHistory(bool val) {
		this.newUpdatePopupHistory[Application.loadedLevelName] = val;
		this.customizedPopupHistory[Application.loadedLevelName] = val;
	}
}
