/*
 * Fills one cell of the attendance reward grid. It looks up the reward item in the static item
 * table, sets the icon, grade frame and count and enhancement labels, and marks past and current
 * days. OnSetData reads the cell's own index from its object name, so the caller must name the
 * cell with the index after an underscore. OnSetReturnRewardData sets only the icon. Clicking the
 * cell writes a day-specific description into the item data and opens a tooltip, and OnClearDesc
 * empties that description again.
 */
using KritikaMobile;
using Lobby.Inventory;
using SecureTypeForUnity;
using StaticData;
using System;
using System.Collections;
using System.Text;
using UnityEngine;

public class EventAttendRewardList : MonoBehaviour
{
    public UILabel labelDayCnt;
    public UILabel labelRewardValue;
    public UILabel labelEnhanceValue;
    public UISprite iconRewardType;
    public UISprite iconGrade;
    public UISprite iconGradeBg;
    public GameObject iconClear;
    public GameObject iconLine;
    public GameObject iconLight;
    public GameObject iconCashLine;
    /// <summary>
    /// Rebuilt by each setIconData call and passed to the tooltip when the cell is clicked.
    /// </summary>
    private SlotData itemSlotInfo;
    public GameObject tooltipPrefab;
    private GameObject tooltip;
    private int vipLv;
    /// <summary>
    /// One-based day number shown in the click description, taken from the cell's name.
    /// </summary>
    private string dayCnt = string.Empty;
    /// <summary>
    /// Passed as the second argument of both VIP format strings; it holds 2 here.
    /// </summary>
    private int vipx = 2;

    private void Start()
    {
    }

    private void Update()
    {
    }

    public void OnSetReturnRewardData(string id, int enhanceLevel)
    {
        this.setIconData(id, enhanceLevel);
    }
    public void OnSetData(string _id, int _count, int _enhanceLevel, int _day, int _vipLv)
    {
        // The name must look like "AttendRewardList_3": element 1 is the zero-based cell index, so
        // that cell gets a dayCnt of "4".
        string[] strArray = base.gameObject.name.Split('_');
        this.dayCnt = (int.Parse(strArray[1]) + 1).ToString();
        this.vipLv = _vipLv;
        // The VIP label is shown only for rewards whose VIP level is above zero.
        this.labelDayCnt.gameObject.SetActive(_vipLv > 0);
        if (this.labelDayCnt.gameObject.activeSelf)
        {
            this.labelDayCnt.text = string.Format(Locale.Locale.Localize("UI.Event.AttendVipLevel"), _vipLv.ToString(), this.vipx.ToString());
        }
        this.setIconData(_id, _enhanceLevel);
        ItemData data = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[_id];
        StringBuilder builder = new StringBuilder();
        string itemName = (string)data.Name;
        builder.Length = 0;
        builder.Append("x");
        // A count of 5 gives the label "x5".
        builder.Append(_count);
        this.labelRewardValue.text = builder.ToString();
        builder.Length = 0;
        builder.Append("+");
        builder.Append(_enhanceLevel);
        // The enhancement label, such as "+3", is filled only for socket items and left empty for
        // all others.
        this.labelEnhanceValue.text = (data.EquipInfo.Part == ItemData.Equip.PartType.SOCKET) ? builder.ToString() : string.Empty;
        // With _day at 3, cells 0 and 1 show the clear mark, cell 2 gets the line and a delayed
        // clear animation, and later cells get neither.
        this.iconClear.SetActive((_day - 1) > int.Parse(strArray[1]));
        this.iconLine.SetActive((_day - 1) == int.Parse(strArray[1]));
        this.iconLight.SetActive((data.EquipInfo.Part == ItemData.Equip.PartType.SOCKET) || (data.Grade == ItemData.ItemGrade.Superior));
        if ((_day - 1) == int.Parse(strArray[1]))
        {
            // The current day's clear mark starts hidden and the coroutine reveals it 1.2 s later.
            base.StartCoroutine(this.ShowIconClear(1.2f));
        }
    }

    private void setIconData(string id, int enhanceLevel)
    {
        this.itemSlotInfo = new SlotData();
        this.itemSlotInfo.StackCount = 1;
        this.itemSlotInfo.enhanceLevel = enhanceLevel;
        ItemData data = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[id];
        this.itemSlotInfo.itemData = data;
        StringBuilder builder = new StringBuilder();
        builder.Append(SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[id].IconPath);
        builder.Append("_");
        builder.Append(enhanceLevel);
        // Socket items use one sprite per enhancement level, IconPath then "_" then the level, so
        // level 2 gives "<IconPath>_2"; other items use IconPath as it is.
        this.iconRewardType.spriteName = (data.EquipInfo.Part == ItemData.Equip.PartType.SOCKET) ? builder.ToString() : SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[id].IconPath;
        this.iconRewardType.MakePixelPerfect();
        // MakePixelPerfect first sizes the sprite to its texture, then meteor items are scaled to
        // 0.9 and all others to 1.2.
        float x = (data.EquipInfo.Part == ItemData.Equip.PartType.METEOR) ? 0.9f : 1.2f;
        this.iconRewardType.gameObject.transform.localScale = new Vector3(x, x, 1f);
        // The grade frame and its background are optional. When assigned, they show only for
        // meteor or Superior items, with sprite names built from the grade name.
        if (this.iconGrade != null)
        {
            this.iconGrade.gameObject.SetActive((data.EquipInfo.Part == ItemData.Equip.PartType.METEOR) || (data.Grade == ItemData.ItemGrade.Superior));
            this.iconGrade.spriteName = "itemgrade_" + data.Grade.ToString();
            this.iconGrade.MakePixelPerfect();
        }
        if (this.iconGradeBg != null)
        {
            this.iconGradeBg.gameObject.SetActive((data.EquipInfo.Part == ItemData.Equip.PartType.METEOR) || (data.Grade == ItemData.ItemGrade.Superior));
            this.iconGradeBg.spriteName = "itembg_" + data.Grade.ToString();
        }
        this.iconCashLine.SetActive(data.Id == StaticdataConstants.CASH);
    }

    private void OnClick()
    {
        // The description holds the day text, plus the VIP text when vipLv is above zero; it stays
        // in the item data until OnClearDesc runs.
        this.itemSlotInfo.itemData.Desc1 = string.Format(Locale.Locale.Localize("UI.Event.AttendItemDesc"), this.dayCnt) + ((this.vipLv > 0) ? string.Format(Locale.Locale.Localize("UI.Event.AttendItemVipDesc"), this.vipLv.ToString(), this.vipx.ToString()) : string.Empty);
        this.tooltip = UnityEngine.Object.Instantiate<GameObject>(this.tooltipPrefab);
        this.tooltip.name = "Tooltip";
        this.tooltip.SetActive(false);
        if (this.tooltip != null)
        {
            this.tooltip.SetActive(true);
            Tooltip component = this.tooltip.GetComponent<Tooltip>();
            if (component == null)
            {
                UnityEngine.Object.DestroyImmediate(this.tooltip);
                this.tooltip = null;
            }
            else
            {
                // The tooltip goes under the object named "Root Panel", or under this cell when no
                // such object exists.
                GameObject tooltipParent = GameObject.Find("Root Panel");
                if (tooltipParent == null)
                {
                    tooltipParent = base.gameObject;
                }
                component.Show(this.itemSlotInfo, null, tooltipParent.transform);
            }
        }
    }

    private IEnumerator ShowIconClear(float _delay)
    {
        yield return new WaitForSeconds(_delay);

        // The mark starts at five times its size and shrinks to normal size over 0.3 s with a
        // bounce.
        this.iconClear.transform.localScale = new Vector3(5f, 5f, 1f);
        this.iconClear.SetActive(true);

        TweenScale.Begin(this.iconClear, 0.3f, Vector3.one).method = UITweener.Method.BounceIn;
    }
    public void OnClearDesc()
    {
        // Called for every cell when the attendance window hides.
        if (this.itemSlotInfo.itemData.Desc1 != string.Empty)
        {
            this.itemSlotInfo.itemData.Desc1 = string.Empty;
        }
    }
}
