/*
 * Runs one reward-box slot. OnSetData reads the slot index from the object name and reads the box
 * tier and episode from the model's itemId, then passes the remaining time to OnSetLock. OnSetLock
 * picks the locked state, which starts a countdown coroutine that also refreshes the cash price
 * every second. Otherwise it picks the open state, which plays the open effect when the box has
 * just changed from locked to unlocked. A click either requests an early unseal for cashValue or
 * requests opening the box with the matching box id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

using KritikaMobile.Network.Model;

using StaticData;

public class EliteStageRewardBox : MonoBehaviour
{
    public UILabel titleRewardBox;
    public UISprite iconBox;
    public GameObject iconLock;
    public UILabel labelEpIndex;
    public UILabel lebelTimer;
    public UILabel labelCashValue;
    public UILabel labelOpen;
    public GameObject iconOpenEffect;
    public GameObject iconCash;
    public GameObject iconGold;
    
    private bool isLock = false;
    /// <summary>
    /// Holds the lock state from the last OnSetLock call. Because it starts false, a box that is
    /// already open on the first call does not play the open effect.
    /// </summary>
    private bool isPrevLock = false;
    private int cashValue = 0;
    private string boxSpName;
    private StageSlotModel model;
    private bool isBronze = false;

    private int index;
    public int Index
    {					        
        get { return this.index; }
        set { this.index = value; }
    }

    public void OnSetData(StageSlotModel _model) 
    {
        // The name must have an integer after its first underscore; "Box_2" gives index 2. This is
        // read even when the model is null.
        string[] obj = this.name.Split('_');
        this.index = System.Convert.ToInt32(obj[1]);
        this.model = _model;

        if(_model == null)
        {
            // With no model the box icon is hidden, so OnClick does nothing for this slot.
            this.iconBox.gameObject.SetActive(false);
            this.titleRewardBox.gameObject.SetActive(true);
            return;
        }

        string[] itemIdInfo = _model.itemId.Split('_');
        string rawStr = itemIdInfo[1];
        // The second underscore-separated part of itemId, minus its last three characters, names
        // the tier. The tier drives the sprite name, the currency icons and the box id chosen in
        // OnClick.
        this.boxSpName = rawStr.Remove(rawStr.Length - 3);

        if(this.boxSpName == "Bronze")
        {
            // Bronze boxes show the gold icon in place of the cash icon, and isBronze is passed on
            // with the unseal request.
            this.iconCash.SetActive(false);
            this.iconGold.SetActive(true);
            this.isBronze = true;
        }
        else
        {
            this.iconCash.SetActive(true);
            this.iconGold.SetActive(false);
            this.isBronze = false;
        }

        this.iconBox.gameObject.SetActive(true);
        // The tier name is lowercased for the sprite, so "Silver" gives "randombox_silver".
        this.iconBox.spriteName = "randombox_" + this.boxSpName.ToLower();
        this.iconBox.MakePixelPerfect();
        this.iconBox.transform.localScale = new Vector3(0.8f, 0.8f, 1);
        this.titleRewardBox.gameObject.SetActive(false);

        // The last two characters of the first part give the episode. int.Parse drops a leading
        // zero, so "07" shows "Ep.7".
        int epNum = int.Parse(itemIdInfo[0].Substring(itemIdInfo[0].Length - 2)); 
        this.labelEpIndex.text = "Ep." + epNum;

        // Stops any countdown or open effect left from an earlier model, so two timers never write
        // to the same labels.
        this.StopAllCoroutines();
        OnSetLock(_model.itemId, _model.rewardTime);
    }

    private void OnSetLock(string _itemId, long _remainTime)
    {
        // rewardTime is in milliseconds. Any value above zero locks the box; zero or less opens
        // it.
        this.isLock = 0 < _remainTime;

        iconLock.SetActive(this.isLock);
        labelCashValue.gameObject.SetActive(this.isLock);
        lebelTimer.gameObject.SetActive(this.isLock);
        labelOpen.gameObject.SetActive(!this.isLock);

        if (this.isLock)
        {
            StartCoroutine(ActivatedTimer(lebelTimer, _itemId, _remainTime));
        }
        else if (this.isPrevLock != this.isLock)
        {
            StartCoroutine(StartOepnAni());
        }
        this.isPrevLock = this.isLock;
    }

    /// <summary>
    /// Each pass subtracts a second before drawing, so 5000 ms shows "0:00:04" at once. When the
    /// time reaches zero or less, OnSetLock runs again with isPrevLock still true, which switches
    /// to the open state and plays the effect. Otherwise the pass waits one second and starts a
    /// fresh coroutine with the reduced time.
    /// </summary>
    IEnumerator ActivatedTimer(UILabel _label, string _itemId, long _remainTime)
    {
        _remainTime -= 1000;
        TimeSpan span = TimeSpan.FromMilliseconds(_remainTime);
        _label.text = GetActivatedTimerStr(span);
        if (_remainTime <= 0)
        {
            OnSetLock(_itemId, _remainTime);
        }
        else
        {
            if (labelCashValue != null && labelCashValue.gameObject.activeSelf)
            {
                // The remaining milliseconds are narrowed with Convert.ToInt32, which throws
                // OverflowException above int.MaxValue.
                cashValue = StaticFunctions.GetRequiredCashToSealedOffStageSlot(_itemId, Convert.ToInt32(_remainTime));
                labelCashValue.text = Locale.Locale.GetFormattedNumber(cashValue);
            }

            yield return new WaitForSeconds(1f);
            StartCoroutine(ActivatedTimer(_label, _itemId, _remainTime));
        }
    }

    /// <summary>
    /// Formats as H:MM:SS with unpadded hours; 3725 seconds gives "1:02:05". TimeSpan.Hours leaves
    /// out whole days. The shared buffer is cleared first and copied out by ToString.
    /// </summary>
    string GetActivatedTimerStr(TimeSpan remain)
    {
        StringBuilder buffer = UIStringBuilder.Instance.buffer;
        buffer.Length = 0;
        if (0 < remain.Hours)
        {
            buffer.Append(remain.Hours.ToString());
        }
        else
        {
            buffer.Append("0");
        }
        buffer.Append(":");
        if (0 < remain.Minutes)
        {
            buffer.Append(remain.Minutes.ToString("d2"));
        }
        else
        {
            buffer.Append("00");
        }
        buffer.Append(":");
        if (0 < remain.Seconds)
        {
            buffer.Append(remain.Seconds.ToString("d2"));
        }
        else
        {
            buffer.Append("00");
        }
        return buffer.ToString();
    }

    IEnumerator StartOepnAni()
    {
        this.iconOpenEffect.SetActive(true);
        // Both tweens are rewound so the effect starts from the beginning each time, and the
        // effect is hidden after 2.8 seconds.
        iconOpenEffect.GetComponent<TweenScale>().ResetToBeginning();
        iconOpenEffect.GetComponent<TweenAlpha>().ResetToBeginning();

        yield return new WaitForSeconds(2.8f);
        this.iconOpenEffect.SetActive(false);
    }

    void OnClick()
    {
        if (!gameObject.GetComponent<UISoundController>()) gameObject.AddComponent<UISoundController>();
        gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        gameObject.GetComponent<UISoundController>().Play();

        if (iconBox.gameObject.activeSelf && isLock == true)
        {
            // cashValue is the price computed on the latest timer tick.
            UISelectStageModeManager.Instance.OnRequestEliteStageSlotSealedOff(this.index, this.cashValue, isBronze);
        }
        else if (iconBox.gameObject.activeSelf && isLock == false)
        {
            // Bronze is the default when the tier name matches none of the three.
            GambleBoxController.BoxId boxId = GambleBoxController.BoxId.BronzeBox;
            if (this.boxSpName == "Bronze") boxId = GambleBoxController.BoxId.BronzeBox;
            else if (this.boxSpName == "Silver") boxId = GambleBoxController.BoxId.SilverBox;
            else if (this.boxSpName == "Gold") boxId = GambleBoxController.BoxId.GoldenBox;

            UISelectStageModeManager.Instance.OnRequestEliteStageSlotOpen(this.index, this.model.itemId, boxId);

            // The mission update runs right after the request is sent, without waiting for a
            // reply.
            PlayerManager.Instance.UpdateEliteBoxOpenMission(this.boxSpName);
        }
    }
}
