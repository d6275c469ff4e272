/*
 * Runs the owned-meteor tab as a small state machine. In Manage, a pick from the list or an
 * equipped slot opens its info popup. RequestEnhanceStart, or a pick in Enhance, switches to
 * SelectMaterial with a filter of eligible materials, and a pick there opens the enhance
 * confirmation. The cancel methods return to Manage. SetEquippedList, run at Start and by Refresh,
 * fills the equipped slots and lights highlights for slots matching an equipped special meteor.
 */
using KritikaMobile.Network.Model;
using Lobby.Inventory;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 블랙 메테오 탭 - 보유 메테오 컨트롤러
/// </summary>
public class MeteorSlotController : MonoBehaviour
{
    public enum State
    {
        Manage = 0,
        Enhance = 1,
        SelectMaterial = 2,
    }

    public MeteorItemListController meteorItemList;
    public MeteorListManagerController meteorListManager;

    /// <summary>
    /// 블랙메테오 장착 강조 오브젝트
    /// </summary>
    public List<GameObject> decoActivatedSpecialMeteorFrame;
    public List<GameObject> decoActivatedSpecialMeteorLineFirst;   //주옵션
    public List<GameObject> decoActivatedSpecialMeteorLineSecond;  //보조옵션 

    /// <summary>
    /// An equipment with MeteorSlotCalculated n goes to index n - 1; the highlight lists are
    /// indexed one lower than this list, starting from its index 1.
    /// </summary>
    public List<MeteorEquipSlot> equippedMeteorites;
    public PopupMeteorInfo popupMeteorInfo;
    public PopupConfirmMeteorEnhance popupConfirmEnhanceMeteor;
    /// <summary>
    /// target is the meteor being inspected or enhanced; material is the one picked in
    /// SelectMaterial.
    /// </summary>
    public SlotData target { get; set; }
    public SlotData material { get; set; }

    private UISoundController soundController;

    /// <summary>
    /// RequestEnhanceStart, CancelEnhance, CancelSelectMaterial and ClosePopupMeteorInfo return
    /// early when this is not the state they expect.
    /// </summary>
    private State currentState;

    /// <summary>
    /// Shared select callback for the list and the equipped slots; what a pick does depends on
    /// currentState, and every pick plays the click sound.
    /// </summary>
    void SelectedEventDelegate(SlotData obj)
    {
        switch (currentState)
        {
            case State.Manage:
                popupMeteorInfo.gameObject.SetActive(true);
                popupMeteorInfo.ShowMenu(true);
                popupMeteorInfo.Set(obj);
                popupMeteorInfo.EnableCollider(true);

                // A meteor equipped by another character opens locked; unequipped meteors and the
                // current character's meteors do not.
                if (string.IsNullOrEmpty(obj.MeteorEquippedCharacterId) == false &&
                    obj.MeteorEquippedCharacterId != SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.id)
                {
                    popupMeteorInfo.SetLock(true);
                }

                target = obj;
                SingletonMonoBehaviour<UIMeteorManager>.Instance.RemoveMeteorFromNewList(obj.UniqueId);
                break;

            case State.Enhance:
                currentState = State.SelectMaterial;
                meteorListManager.mode = MeteorListManagerController.InvenMode.EnhanceSelectMaterial;

                // If no info popup is open, the picked meteor becomes the target; otherwise the
                // meteor already shown stays the target.
                if (!popupMeteorInfo.gameObject.activeSelf)
                {
                    popupMeteorInfo.gameObject.SetActive(true);
                    popupMeteorInfo.Set(obj);
                    target = obj;
                    popupMeteorInfo.SetLock(true);
                }

                popupMeteorInfo.EnableCollider(false);

                meteorListManager.SetFilter((item) =>
                {
                    // A material may not exceed the target's grade, must be a different gem and
                    // must be unequipped. As in RequestEnhanceStart, locked gems are excluded
                    // here.
                    return item.itemData.Grade <= popupMeteorInfo.slotData.itemData.Grade &&
                    item.UniqueId != popupMeteorInfo.slotData.UniqueId &&
                    item.IsEquipped == false && item.isLock == false;
                });
                break;

            case State.SelectMaterial:
                // A target already at max enhancement shows an error and keeps the state, so
                // another pick shows the error again.
                if (target.isMaxEnhanced() == true)
                {
                    Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 490, 300, Locale.Locale.Localize("UI.Enhance.Error.MaxLevel"), 20);
                }
                else
                {
                    material = obj;
                    popupConfirmEnhanceMeteor.gameObject.SetActive(true);
                    popupConfirmEnhanceMeteor.Init(target, obj);
                    
                    material = obj;
                }
                break;
        }

        // Created and configured once, on the first pick.
        if (soundController == null)
        {
            soundController = gameObject.AddComponent<UISoundController>();
            soundController.prefabName = "Sound/Prefab/UI/Button_Click";
        }
        soundController.Play();
    }

    /// <summary>
    /// Resets to Manage and points the list and every equipped slot at SelectedEventDelegate; the
    /// list returns to the first page before the default filter is set.
    /// </summary>
    public void Init()
    {
        currentState = State.Manage;
        meteorItemList.selectEventListener = SelectedEventDelegate;

        popupMeteorInfo.gameObject.SetActive(false);
        popupMeteorInfo.EnableCollider(true);

        foreach (var meteorSlot in equippedMeteorites)
        {
            meteorSlot.selectEventListener = SelectedEventDelegate;
        }

        meteorListManager.Refresh(MeteorListManagerController.RefreshType.FIRST_PAGE);
        meteorListManager.SetDefaultFilter();
    }

    void Start()
    {
        SetEquippedList();
    }

    void InitDeco()
    {
        foreach (var deco in decoActivatedSpecialMeteorFrame)
        {
            deco.SetActive(false);
        }
        foreach (var deco in decoActivatedSpecialMeteorLineFirst)
        {
            deco.SetActive(false);
        }
        foreach (var deco in decoActivatedSpecialMeteorLineSecond)
        {
            deco.SetActive(false);
        }
    }

    void SetEquippedList()
    {
        foreach (var meteorSlot in equippedMeteorites)
        {
            // Clearing first makes slots whose meteor was unequipped show empty.
            meteorSlot.SetData(null);
        }

        var equipList = InventoryManager.Instance.GetMeteorEquipments();

        bool deco = false;
        StaticData.ItemData.ItemGrade grade = StaticData.ItemData.ItemGrade.Low;
        StaticData.ItemIdentify.StatusType metorType = StaticData.ItemIdentify.StatusType.All;

        foreach (var equip in equipList)
        {
            // Skips equipment outside the current set, with slot number 0 or below, with a slot
            // number past the end of the list, or on another character. For example, slot 3 with
            // four slots fills index 2.
            if (equip.IsMeteorCurrentSet &&
                equip.MeteorSlotCalculated > 0 &&
                equippedMeteorites.Count > equip.MeteorSlotCalculated - 1 &&
                equip.MeteorEquippedCharacterId == PlayerManager.Instance.currentCharacterInfo.id)
            {
                equippedMeteorites[equip.MeteorSlotCalculated - 1].SetData(equip);

                // With several special meteors equipped, the last one in equipList sets the
                // highlight grade and status.
                if (equip.itemData.EquipInfo.Category == StaticData.ItemData.Equip.CategoryType.METEOR_SPECIAL)
                {
                    if (equip.MeteorSlotCalculated > 0)
                    {
                        deco = true;
                        metorType = equip.itemData.EquipInfo.MeteorMainStatus;
                        grade = equip.itemData.Grade;
                    }
                }
            }
        }

        InitDeco();
        if (deco)
        {
            // Index 0 is never highlighted; slot i lights the objects at i - 1, and only when its
            // grade does not exceed the special meteor's grade.
            for (int i = 1; i < equippedMeteorites.Count; i++)
            {
                if (equippedMeteorites[i].slot != null && equippedMeteorites[i].slot.itemInfo != null && equippedMeteorites[i].slot.itemInfo.Grade <= grade)
                {
                    // A matching main status, or a special meteor with status All, lights the
                    // frame and the main-option line.
                    if (equippedMeteorites[i].slot.itemInfo.EquipInfo.MeteorMainStatus == metorType || metorType == StaticData.ItemIdentify.StatusType.All)
                    {
                        decoActivatedSpecialMeteorFrame[i - 1].SetActive(true);
                        decoActivatedSpecialMeteorLineFirst[i - 1].SetActive(true);
                    }
                    else if (equippedMeteorites[i].slot.itemSlotInfo.identifyInfo != null)
                    {
                        // Otherwise the first or second identify option name is compared with the
                        // special status's enum name, lighting the frame and the sub-option line;
                        // later options are not checked.
                        if (equippedMeteorites[i].slot.itemSlotInfo.identifyInfo.Count > 0 &&
                            equippedMeteorites[i].slot.itemSlotInfo.identifyInfo[0].statusName == metorType.ToString())
                        {
                            decoActivatedSpecialMeteorFrame[i - 1].SetActive(true);
                            decoActivatedSpecialMeteorLineSecond[i - 1].SetActive(true);
                        }
                        else if (equippedMeteorites[i].slot.itemSlotInfo.identifyInfo.Count > 1 &&
                                 equippedMeteorites[i].slot.itemSlotInfo.identifyInfo[1].statusName == metorType.ToString())
                        {
                            decoActivatedSpecialMeteorFrame[i - 1].SetActive(true);
                            decoActivatedSpecialMeteorLineSecond[i - 1].SetActive(true);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Acts only in Manage with an info popup open. lastPage keeps the page in view before the
    /// material filter replaces the list, and the popup switches to an enhance-target layout
    /// without its menu and lock button.
    /// </summary>
    public void RequestEnhanceStart()
    {
        if (currentState != State.Manage)
        {
            return;
        }

        if (popupMeteorInfo.gameObject.activeSelf)
        {
            meteorItemList.lastPage = meteorItemList.currentPage;
            currentState = State.SelectMaterial;
            meteorListManager.mode = MeteorListManagerController.InvenMode.EnhanceSelectMaterial;
            meteorListManager.SetFilter((item) =>
            {
                return item.itemData.Grade <= popupMeteorInfo.slotData.itemData.Grade &&
                item.UniqueId != popupMeteorInfo.slotData.UniqueId &&
                item.IsEquipped == false && item.isLock == false;
            });

            popupMeteorInfo.SetColliderEnhanceMode();
            popupMeteorInfo.ShowMenu(false);
            popupMeteorInfo.topTitle.SetActive(true);
            popupMeteorInfo.buttonLock.SetActive(false);
            popupMeteorInfo.labelTopTitle.text = Locale.Locale.Localize("UI.Enhance.EnhanceTarget");
        }
    }

    /// <summary>
    /// Leaves enhancement from any non-Manage state: unlocks and hides the popup, restores Manage
    /// mode, refreshes to the last page and drops the target.
    /// </summary>
    public void CancelEnhance()
    {
        if (currentState == State.Manage)
        {
            return;
        }
        currentState = State.Manage;
        popupMeteorInfo.SetLock(false);
        meteorListManager.mode = MeteorListManagerController.InvenMode.Manage;
        meteorListManager.Refresh(MeteorListManagerController.RefreshType.LAST_PAGE);
        popupMeteorInfo.gameObject.SetActive(false);
        target = null;
    }

    /// <summary>
    /// Restores the default filter first, because CancelEnhance does not reset the filter itself.
    /// </summary>
    public void CancelSelectMaterial()
    {
        if (currentState != State.SelectMaterial)
        {
            return;
        }

        meteorListManager.SetDefaultFilter();
        CancelEnhance();
    }

    /// <summary>
    /// Ignored outside Manage, so this cannot close the info popup while a material is being
    /// chosen.
    /// </summary>
    public void ClosePopupMeteorInfo()
    {
        if(currentState != State.Manage)
        {
            return;
        }

        popupMeteorInfo.gameObject.SetActive(false);
        target = null;
        currentState = State.Manage;
        meteorListManager.mode = MeteorListManagerController.InvenMode.Manage;
    }

    /// <summary>
    /// True when any filled equipped slot holds a meteor with the same category and main status as
    /// slot, including slot itself if equipped; empty or destroyed slots are skipped.
    /// </summary>
    public bool CheckSameType(SlotData slot)
    {
        foreach (MeteorEquipSlot iter in equippedMeteorites)
        {
            if (iter && iter.slot != null && iter.slot.itemInfo != null)
            {
                if (iter.slot.itemInfo.EquipInfo.Category == slot.itemData.EquipInfo.Category &&
                    iter.slot.itemInfo.EquipInfo.MeteorMainStatus == slot.itemData.EquipInfo.MeteorMainStatus)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the index field plus 2 of the first unlocked slot without item data, searching from
    /// index 1; for example, index 1 gives 3. Returns -1 when no such slot exists.
    /// </summary>
    public int GetEmptySlotIndex()
    {
        for (int i = 1; i < equippedMeteorites.Count; i++)
        {
            if (equippedMeteorites[i].slot.itemSlotInfo == null &&
                equippedMeteorites[i].isLocked == false)
            {
                return equippedMeteorites[i].index + 2;
            }
        }

        return -1;
    }

    public void Refresh()
    {
        SetEquippedList();
    }

    /// <summary>
    /// Updates target and the info popup, then refreshes only the first equipped slot with the same
    /// UniqueId; an unequipped meteor changes no slot.
    /// </summary>
    public void UpdateMeteorInfo(SlotData data)
    {
        target = data;
        popupMeteorInfo.UpdateMeteorInfo(data);

        foreach (MeteorEquipSlot slot in equippedMeteorites)
        {
            if (slot != null && slot.slotData != null && slot.slotData.UniqueId == data.UniqueId)
            {
                slot.SetData(data);
                break;
            }
        }
    }
}
