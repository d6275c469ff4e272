/*
 * Keeps the skill-set selector in step with the player's chosen set and with which set buttons the
 * account may use. On enable it marks the character's last used set and starts a once-per-second
 * poll of the VIP level. The poll swaps some set buttons for their alternates when the level is
 * below a threshold. Pressing a button takes the set number from the last character of the
 * button's name and forwards it to whichever skill UI manager is initialized.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillSetButtonController : MonoBehaviour
{
    public List<UIButton> selectSetButtonList;
    public List<GameObject> selectSetCheckIconList;

    /// <summary>
    /// -1 never equals a real VIP level, so the first poll always applies the button rules.
    /// </summary>
    int vipLevel = -1;
    int selIndex = -1;

    public int _selIndex
    {
        set { this.selIndex = value; }
    }

    /// <summary>
    /// Unity stops coroutines when the object is deactivated, so each enable starts the poll again.
    /// </summary>
    void OnEnable()
    {
        selIndex = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.lastSkillSlot;
        UpdateSlotState(selIndex);
        StartCoroutine(UpdateButtonState());
    }

    public void UpdateSlotState(int _selIndex)
    {
        this.selIndex = _selIndex;

        foreach (var go in this.selectSetCheckIconList)
        {
            go.SetActive(false);
        }
        // The index must fall within `selectSetCheckIconList`; an out-of-range value throws before
        // any icon is shown.
        this.selectSetCheckIconList[this.selIndex].SetActive(true);
    }

    /// <summary>
    /// The rules run only when the VIP level has changed since the last check. Example: at level 3,
    /// button 2 is hidden and button 4 shown, while button 1 stays. At level 1, buttons 1 and 2 are
    /// both hidden and 3 and 4 shown. Each pass schedules the next by starting a fresh coroutine
    /// after one second.
    /// </summary>
    IEnumerator UpdateButtonState()
    {
        if (SingletonMonoBehaviour<AccountManager>.Instance.vipLevel != vipLevel)
        {
            vipLevel = SingletonMonoBehaviour<AccountManager>.Instance.vipLevel;
            if (vipLevel < 6)
            {
                this.selectSetButtonList[2].gameObject.SetActive(false);
                this.selectSetButtonList[4].gameObject.SetActive(true);
            }
            if (vipLevel < 2)
            {
                this.selectSetButtonList[1].gameObject.SetActive(false);
                this.selectSetButtonList[3].gameObject.SetActive(true);
            }
        }

        yield return new WaitForSeconds(1.0f);
        StartCoroutine(UpdateButtonState());
    }

    public void SelectSkillSet(GameObject go)
    {
        foreach (var tgo in this.selectSetCheckIconList)
        {
            tgo.SetActive(false);
        }
        // Example: a button named "Set_2" selects index 2. A name ending in a non-digit throws a
        // `FormatException`, and only indices 0 to 9 can be expressed.
        int index = int.Parse(go.name[go.name.Length - 1].ToString());
        selectSetCheckIconList[index].SetActive(true);

        if (SingletonMonoBehaviour<UISkillManager>.IsInit)
        {
            SingletonMonoBehaviour<UISkillManager>.Instance.SelectSkillSet(index);

            // The character's selected slot set is refreshed only while the skill slot panel is
            // showing.
            if (SingletonMonoBehaviour<UISkillManager>.Instance.skillSlotController.gameObject.activeSelf)
            {
                SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.SetSelectedSkillSlot();
            }
        }
        else if (SingletonMonoBehaviour<UIExpeditionManager>.IsInit)
        {
            SingletonMonoBehaviour<UIExpeditionManager>.Instance.SelectSkillSet(index);
        }
    }
}
