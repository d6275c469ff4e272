/*
 * Lays out a week of world raid boss slots. OnSetSeasonInfo marks today's slot as the current
 * season and gives every other slot the season index it shows, and the hide paths close the popup.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using KritikaMobile.Network;

public class PopupWorldRaidBossSelect : PopupWindow
{
    public enum ButtonType
    {
        Button_WorldRaidHide,
    }

    public List<WorldRaidBossListContents> bossList = new List<WorldRaidBossListContents>();
    
    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public void OnClickButtonEvent(GameObject _go)
    {
        // The button object's name must match a ButtonType member exactly, or Enum.Parse throws.
        var buttonType = (ButtonType)Enum.Parse(typeof(ButtonType), _go.name);

        switch (buttonType)
        {
            case ButtonType.Button_WorldRaidHide:

                this.Hide();
                
                break;
        }
    }

    public void OnSetSeasonInfo(int _season, int _sequence)
    {
        SingletonMonoBehaviour<StageManager>.Instance.CurrentWorldRaidSeason = _season; 
        int sequence;

        if(_sequence > 0)
        {
            sequence = _sequence - 1;
        }
        else
        {
            // Without a given sequence, the server's day of week is used with Monday as 0. Sunday
            // gives -1, which wraps to 6 below.
            sequence = (int)TimeUtil.GetServerTime(SingletonMonoBehaviour<AccountManager>.Instance.timezoneRawOffset).DayOfWeek - 1;
        }

        if(sequence < 0)
        {
            sequence = 6;
        }

        // Example with 7 slots, season 10 and sequence 2: slots 0 and 1 get 8 and 9, slot 2 is
        // current, and slots 3 to 6 get 4 to 7. Any result below zero becomes -1.
        for (int i = 0; i < this.bossList.Count; ++i)
        {
            if(i == sequence)
            {
                this.bossList[i].OnSetCurrentSeason(SingletonMonoBehaviour<UIChallengeModeManager>.Instance.userBossName);
            }
            else if(i < sequence)
            {
                this.bossList[i].SeasonIndex = _season - (sequence - i);
            }
            else
            {
                if(_season - this.bossList.Count + (i - sequence) < 0)
                {
                    this.bossList[i].SeasonIndex = -1;
                }
                else
                {
                    this.bossList[i].SeasonIndex = _season - this.bossList.Count + (i - sequence);
                }                
            }
        }
    }

    public void OnHide()
    {
        SingletonMonoBehaviour<PlayerManager>.Instance.showSelectWorldRaidBoss = false;
        this.Hide();
    }
}
