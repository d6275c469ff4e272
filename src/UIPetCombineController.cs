/*
 * Pet combine and enhance panel. It switches titles and backgrounds between enhance and combine
 * mode from message flags. While enabled it sits on the back-key stack, so the back key cancels
 * through UIPetManager.
 */
using System;
using UnityEngine;
using StaticData;
using Lobby.Inventory;

public class UIPetCombineController : MonoBehaviour, IBackKeyResponse
{
	public UILabel labelTitleChangingAbillityEnhance;
	public UILabel labelTitleRequestSelect;
	public UILabel labelTitleExpectedList;//조합예상 목록
	public UILabel labelEnhanceTarget;//강화대상, 조합할 펫
	public UILabel labelEnhanceMaterial;//강화 재료, 조합에 사용할 펫
	public GameObject bgSlot;
	public GameObject bgEnhance;
	public GameObject bgCombine;

	//BackKeyResponse
	#region BackKeyResponse I
	public void PushStack()
	{
		SingletonMonoBehaviour<BackKeyManager>.Instance.PushPopup(this);
	}

	public void RemoveStack()
	{
		// Skips removal when the BackKeyManager singleton isn't initialised, so disabling the
		// panel then leaves the manager alone.
		if (SingletonMonoBehaviour<BackKeyManager>.IsInit)
		{
			SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup(this);
		}
	}
	#endregion BackKeyResponse I

	public void BackKeyResponse()
	{
		// The back key cancels through UIPetManager instead of deactivating this panel directly.
		SingletonMonoBehaviour<UIPetManager>.Instance.OnCancel();
	}

	public void PetSelected(SlotData _slotInfo)
	{
		
	}

	private void SelectedEnable(MessageData data)
	{
		// Enhance mode shows the next-enhance title and hides the expected list; combine mode does
		// the reverse. Each mode sets its own localized titles.
		var isEnhance = data.Get("isEnhance").ToBoolSafe();
		if (isEnhance)
		{
			labelTitleChangingAbillityEnhance.gameObject.SetActive(true);
			labelTitleExpectedList.enabled = false;
			bgEnhance.SetActive(true);
			bgCombine.SetActive(false);
			labelTitleChangingAbillityEnhance.text = Locale.Locale.Localize("UI.Enhance.NextEnhanceTitle");
			labelTitleRequestSelect.text = Locale.Locale.Localize("UI.Pet.Enhance.Title");
			labelEnhanceTarget.text = Locale.Locale.Localize("UI.Enhance.EnhanceTarget");
			labelEnhanceMaterial.text = Locale.Locale.Localize("UI.Enhance.EnhanceMaterial");
		}
		else
		{
			labelTitleExpectedList.enabled = true;
			labelTitleChangingAbillityEnhance.gameObject.SetActive(false);
			bgEnhance.SetActive(false);
			bgCombine.SetActive(true);
			labelTitleRequestSelect.text = Locale.Locale.Localize("UI.Pet.Combine.Title");
			labelEnhanceTarget.text = Locale.Locale.Localize("UI.Pet.Combine.Target");
			labelEnhanceMaterial.text = Locale.Locale.Localize("UI.Pet.Combine.Material");
		}
	}

	private void ActiveSlotBg(MessageData data)
	{
		// The slot background's visibility follows the "isActive" flag.
		var isActive = data.Get("isActive").ToBoolSafe();
		bgSlot.SetActive(isActive);
	}

	#region MonoBehaviour Methods

	/// <summary>
	/// Registration follows visibility: enabling pushes the panel and disabling removes it.
	/// </summary>
	void OnEnable()
	{
		PushStack();
	}

	void OnDisable()
	{
		RemoveStack();
	}
	#endregion MonoBehaviour Methods
}
