/*
 * Shows up to two item panels side by side. Each side gets the slot's modules through
 * PopupItemInfo.SetItem, and each side shows which special pet slots the item occupies. The left
 * side uses icons; the right side uses toggles and also passes the pet to every special-type pet
 * button. Showing and hiding the popup pushes it onto and removes it from the BackKeyManager
 * stack, so the back key closes it.
 */
using UnityEngine;
using System.Collections.Generic;

using Lobby.Inventory;

public class PopupItemInfoManager : MonoBehaviour, IBackKeyResponse
{
	/// <summary>
	/// Each controller receives the right-side slot as its pet whenever a right item is set.
	/// </summary>
	public List<SpecialTypePetButtonController> petButtonList = new List<SpecialTypePetButtonController>();
	
    public PopupItemInfo leftItem;								// 왼쪽 아이템 정보
    public UIGrid equippedIconGrid;								// 착용 중 아이콘이 표시될 그리드
    public GameObject towerTrialIcon;							// 타워오브트라이얼 착용중 아이콘
    public GameObject arenaIcon;								// 아레나 착용중 아이콘
    public GameObject worldRaidIcon;							// 월드레이드 착용중 아이콘
    public GameObject guildWarAttackIcon;						// 길드전 공격용 착용중 아이콘
    public GameObject guildWarDefenseIcon;						// 길드전 방어용 착용중 아이콘
    public PopupItemInfo rightItem;								// 오른쪽 아이템 정보
    public UIToggle towerTrialToggle;							// 타워오브트라이얼 착용중 토글
    public UIToggle arenaToggle;								// 아레나 착용중 토글
    public UIToggle worldRaidToggle;							// 월드레이드 착용중 토글
    public UIToggle guildWarAttackToggle;						// 길드전 공격용 착용중 토글
    public UIToggle guildWarDefenseToggle;						// 길드전 방어용 착용중 토글
		
    /// <summary>
    /// Fills both sides first, then activates the popup if needed; OnEnable then registers it with
    /// the back-key stack.
    /// </summary>
    public void Set(SlotData left, SlotData right)				// 슬롯 데이터로
    {
        SetAailabilityChecker(left, right);
		if(!gameObject.activeSelf)
			gameObject.SetActive(true);
	}
    void SetAailabilityChecker(SlotData leftItemSlot, SlotData rightItemSlot)
    {
        if (leftItemSlot != null)
        {
            // The panel is activated before SetItem because SetItem does not reactivate it for a
            // non-null slot.
            leftItem.gameObject.SetActive(true);
            leftItem.SetItem(leftItemSlot);

            // A missing link only logs a warning and skips that icon, so one broken reference does
            // not stop the rest.
            if (!towerTrialIcon) Debug.LogWarning("잘못된 링크 : tower Of trial button");
            else towerTrialIcon.SetActive(leftItemSlot.IsPetType(PetInventoryController.PetEquipType.TOWER_TRIAL));
            if (!arenaIcon) Debug.LogWarning("잘못된 링크 : arena button");
            else arenaIcon.SetActive(leftItemSlot.IsPetType(PetInventoryController.PetEquipType.ARENA));
            if (!worldRaidIcon) Debug.LogWarning("잘못된 링크 : world raid button");
            else worldRaidIcon.SetActive(leftItemSlot.IsPetType(PetInventoryController.PetEquipType.WORLDRAID));
            if (!guildWarAttackIcon) Debug.LogWarning("잘못된 링크 : guild war attack button");
            else guildWarAttackIcon.SetActive(leftItemSlot.IsPetType(PetInventoryController.PetEquipType.GUILDWAR_ATTACK));
            if (!guildWarDefenseIcon) Debug.LogWarning("잘못된 링크 : guild war defense button");
            else guildWarDefenseIcon.SetActive(leftItemSlot.IsPetType(PetInventoryController.PetEquipType.GUILDWAR));
            if (!equippedIconGrid) Debug.LogWarning("잘못된 링크 : equippedIconGrid");
            else
            {
                // With hideInactive set, Reposition packs only the icons left active, so no gaps
                // remain where a slot type is absent.
                equippedIconGrid.hideInactive = true;
                equippedIconGrid.Reposition();
            }
        }
        else
        {
            // A null left slot hides the whole left panel, and its icons are not updated.
            leftItem.gameObject.SetActive(false);
        }

        if (rightItemSlot != null)
        {
            rightItem.gameObject.SetActive(true);
            rightItem.SetItem(rightItemSlot);

            // The right side writes each membership test into a toggle's value instead of
            // activating an icon.
            if (!towerTrialToggle) Debug.LogWarning("잘못된 링크 : tower Of trial Toggle");
            else towerTrialToggle.value = rightItemSlot.IsPetType(PetInventoryController.PetEquipType.TOWER_TRIAL);
            if (!arenaToggle) Debug.LogWarning("잘못된 링크 : arena Toggle");
            else arenaToggle.value = rightItemSlot.IsPetType(PetInventoryController.PetEquipType.ARENA);
            if (!worldRaidToggle) Debug.LogWarning("잘못된 링크 : world raid Toggle");
            else worldRaidToggle.value = rightItemSlot.IsPetType(PetInventoryController.PetEquipType.WORLDRAID);
            if (!guildWarAttackToggle) Debug.LogWarning("잘못된 링크 : guild war attack object");
            else guildWarAttackToggle.value = rightItemSlot.IsPetType(PetInventoryController.PetEquipType.GUILDWAR_ATTACK);
            if (!guildWarDefenseToggle) Debug.LogWarning("잘못된 링크 : guild war defense object");
            else guildWarDefenseToggle.value = rightItemSlot.IsPetType(PetInventoryController.PetEquipType.GUILDWAR);

            // IsNullOrEmpty guards against an unassigned or empty list before the pet is passed
            // on.
            if (petButtonList.IsNullOrEmpty() == false)
            {
                foreach (SpecialTypePetButtonController specialTypePetButtonControllerTemp in petButtonList)
                {
                    specialTypePetButtonControllerTemp.pet = rightItemSlot;
                }
            }        
        }
        else
        {
            // A null right slot hides the right panel, and neither its toggles nor the pet buttons
            // are updated.
            rightItem.gameObject.SetActive(false);
        }
    }
	
	

    /// <summary>
    /// A click on this object closes it; OnDisable then removes it from the back-key stack.
    /// </summary>
    void OnClick()
    {
        gameObject.SetActive(false);
    }
	#region [IBackKeyResponse - Back 버튼 처리용 인터페이스]
	/// <summary>
	/// Every activation, including the one in Set, pushes this popup; every deactivation removes
	/// it.
	/// </summary>
	void OnEnable()
    {
        PushStack();
    }

    void OnDisable()
    {
        RemoveStack();
    }

    public void PushStack()
    {
        SingletonMonoBehaviour<BackKeyManager>.Instance.PushPopup(this);
    }

    public void RemoveStack()
    {
        // Removal is attempted only when BackKeyManager reports IsInit.
        if (SingletonMonoBehaviour<BackKeyManager>.IsInit) SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup(this);
    }

    public void BackKeyResponse()
    {
        gameObject.SetActive(false);
    }

    #endregion
}
