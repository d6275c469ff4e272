/*
 * One meteor equip slot. On Start it reads the open condition for its index from static data and
 * compares the required level with the current character's level or the account level. From that
 * it shows or hides the level and master labels and the lock icon, and sets isLocked when the slot
 * is not yet open. SetData shows or clears the held meteor and registers this object as the item
 * slot's listener. Taps on the slot then reach Selected, which forwards them to the delegate set
 * through selectEventListener.
 */
using System;
using UnityEngine;
using UIControl;
using Lobby.Inventory;
using StaticData;

public class MeteorEquipSlot : UIControl.IListControllerListener<SlotData>
{
    public delegate void SelectedEventDelegate(SlotData obj);
    private SelectedEventDelegate _selectEventListener;

    public ItemSlot slot;
    public GameObject openLimit;

    /// <summary>
    /// A negative index hides both labels and skips the lookup. An index past the open list leaves
    /// the labels as they are and the slot unlocked.
    /// </summary>
    public int index;

    private SlotData equippedSlotData;

    public UILabel labelMaster;
    public UILabel labelLevel;
    public GameObject lockIcon;

    public bool isEquipped { get { return equippedSlotData != null; } }
    public SlotData slotData { get { return equippedSlotData; } }

    public SelectedEventDelegate selectEventListener
    {
        set { _selectEventListener = value; }
    }

    /// <summary>
    /// Set to true only in Start and never reset here.
    /// </summary>
    private bool _isLocked;
    public bool isLocked { get { return _isLocked; } }

    void Start()
    {
        if (index < 0)
        {
            labelMaster.gameObject.SetActive(false);
            labelLevel.gameObject.SetActive(false);
        }
        else if (index < SingletonMonoBehaviour<StaticDataManager>.Instance.meteorSlotInfo.MeteorSlotOpenList.Count)
        {
            MeteorOpenCondition data = SingletonMonoBehaviour<StaticDataManager>.Instance.meteorSlotInfo.MeteorSlotOpenList[index];
            switch (data.Type)
            {
                case MeteorOpenCondition.LevelType.CHARACTER_LEVEL:
                    labelMaster.gameObject.SetActive(false);
                    if ((int)SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.level >= data.Level)
                    {
                        labelLevel.gameObject.SetActive(false);
                        lockIcon.SetActive(false);
                    }
                    else
                    {
                        labelLevel.gameObject.SetActive(true);
                        labelLevel.gameObject.transform.localPosition = new Vector3(0, -19, 0);
                        _isLocked = true;
                    }
                    break;
                case MeteorOpenCondition.LevelType.MASTER_LEVEL:
                    if ((int)SingletonMonoBehaviour<AccountManager>.Instance.level >= data.Level)
                    {
                        labelMaster.gameObject.SetActive(false);
                        labelLevel.gameObject.SetActive(false);
                        lockIcon.SetActive(false);
                    }
                    else
                    {
                        labelMaster.gameObject.SetActive(true);
                        labelLevel.gameObject.SetActive(true);
                        _isLocked = true;
                    }
                    break;
            }
            // Written for both condition types, including open slots whose level label is hidden.
            labelLevel.text = string.Format(Locale.Locale.Localize("UI.Common.Level"), data.Level.ToString());
        }
    }

    public void SetData(SlotData data)
    {
        if (data == null)
        {
            slot.gameObject.SetActive(false);
            slot.SetItemNull();
            equippedSlotData = null;
            return;
        }

        // Kept so that isEquipped and slotData report the held meteor; clearing it above makes
        // isEquipped false.
        equippedSlotData = data;
        slot.gameObject.SetActive(true);
        slot.SetItemSlotInfo(data);
        slot.SetListener(this);
        slot.SetEquip(false);
    }

    public override void Selected(SlotData data)
    {
        // Invoked without a null check, so a listener must be assigned before the slot can be
        // tapped.
        _selectEventListener(data);
    }
}
