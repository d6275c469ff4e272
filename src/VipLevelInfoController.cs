/*
 * Fills a VIP info panel for one level with its title, benefit line, reward description and reward
 * slots, reading level data from the static VIP tables by index. Level 0 shows its info without
 * reward slots. A level at or beyond the VIP data count shows only the update object and returns
 * early.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Text;

using StaticData;

public class VipLevelInfoController : MonoBehaviour 
{
	public UILabel labelVipLevel;
	public UILabel labelVipBevefits;
	public UILabel labelVipRewardInfos;
	public GameObject update;
	public GameObject vipLevelInfo;
	public GameObject scrollIcon;
	public GameObject iconClear;
    public GameObject rewardItems;

    public List<ItemSlot> rewardItemList = new List<ItemSlot>();

    StringBuilder builder = new StringBuilder();

	public void OnSetVipLevel(int _myVipLevel, int _level)
	{
		string level = string.Format(Locale.Locale.Localize("UI.Event.VipLevel"), _level.ToString());
		labelVipLevel.text = level;
		labelVipBevefits.text = string.Empty;

		if (_level == 0)
		{
			update.SetActive(false);
			vipLevelInfo.SetActive(true);
            rewardItems.SetActive(false);
		}
		else if (_level >= SingletonMonoBehaviour<StaticDataManager>.Instance.vipStaticData.VipDataList.Count)
		{
			update.SetActive(true);
			vipLevelInfo.SetActive(false);
			return;
		}
		else
		{
			update.SetActive(false);
			vipLevelInfo.SetActive(true);
            rewardItems.SetActive(true);
            
            // The benefit line names the previous level, so level 4 shows the benefits of level 3.
            if (_level > 1)
			{
				labelVipBevefits.text = string.Format(Locale.Locale.Localize("UI.Event.VipLevelBevefits"), ( _level - 1 ).ToString());
			}
		}

		// Both tables are indexed by level, so level 0 reads their first entries. The range check
		// above keeps the index below the VIP data count, and the reward table must be at least
		// that long.
		VipData vip = SingletonMonoBehaviour<StaticDataManager>.Instance.vipStaticData.VipDataList[_level];
        VipRewardData vipReward = SingletonMonoBehaviour<StaticDataManager>.Instance.vipStaticRewardData.VipRewardDataList[_level];
        OnSetVipLevelDesc(vipReward);

        // The scroll hint appears only when the reward text is taller than the panel that holds
        // it.
        scrollIcon.SetActive(labelVipRewardInfos.height > labelVipRewardInfos.parent.gameObject.GetComponent<UIPanel>().height);
        // iconClear marks levels the player has already reached.
        iconClear.SetActive(_level <= _myVipLevel);

        // Slots beyond this level's achievement rewards are cleared by passing null.
        for (int i = 0, count = rewardItemList.Count; i < count; ++i)
        {
            if (i < vip.AchieveRewardList.Count)
            {
                var itemData = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[vip.AchieveRewardList[i].Id];

                Lobby.Inventory.SlotData slotData = new Lobby.Inventory.SlotData();
                slotData.itemData = itemData;
                slotData.StackCount = vip.AchieveRewardList[i].Count;
                slotData.enhanceLevel = vip.AchieveRewardList[i].EnhanceLevel;

                rewardItemList[i].SetItemSlotInfo(slotData);
                rewardItemList[i].SetCount(vip.AchieveRewardList[i].Count);
            }
            else
            {
                rewardItemList[i].SetItemSlotInfo(null);
            }
        }


        labelVipRewardInfos.gameObject.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
	}

    /// <summary>
    /// 보상 리스트
    /// </summary>
    void OnSetVipLevelDesc(VipRewardData _vipRewardData)
    {
        // Joins each reward's localized text, using the reward's counts as format arguments when
        // it has any.
        builder.Length = 0;
        for (int i = 0, count = _vipRewardData.VipRewardList.Count; i < count; ++i)
        {
            if (_vipRewardData.VipRewardList[i].VipRewardCountList != null && _vipRewardData.VipRewardList[i].VipRewardCountList.Count > 0)
            {
                string[] counts;
                // For "Vip.LevelReward.11", the first count is split into a quotient and a
                // remainder by 60, so 150 gives "2" and "30".
                if ( _vipRewardData.VipRewardList[i].Id == "Vip.LevelReward.11" )
                {
                    counts = new string[2];
                    counts[0] = Mathf.FloorToInt(_vipRewardData.VipRewardList[i].VipRewardCountList[0] / 60).ToString();
                    counts[1] = Mathf.FloorToInt(_vipRewardData.VipRewardList[i].VipRewardCountList[0] % 60).ToString();
                }
                else
                {
                    counts = new string[_vipRewardData.VipRewardList[i].VipRewardCountList.Count];

                    for (int j = 0, totalCount = _vipRewardData.VipRewardList[i].VipRewardCountList.Count; j < totalCount; ++j)
                    {
                        counts[j] = _vipRewardData.VipRewardList[i].VipRewardCountList[j].ToString();
                    }
                }

                builder.Append(string.Format(Locale.Locale.Localize(_vipRewardData.VipRewardList[i].Id), counts));
            }
            else
            {
                builder.Append(Locale.Locale.Localize(_vipRewardData.VipRewardList[i].Id));
            }
        }

        labelVipRewardInfos.text = "[d1ccb3]" + builder.ToString() + "[-]";
    }
}
