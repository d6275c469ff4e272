/*
 * Drives a character status panel that lists a character's stats and the two equipment set-effect
 * tables. Awake builds one row of cloned labels for each entry of the enhance-level and
 * ex-superior-count set lists, placing each row 32 units below the one before it. OnEnable
 * registers the panel with the back-key stack and moves a highlight sprite onto qualifying rows.
 * OnDisable hides the help popup and unregisters the panel. OnSetInvenCharacterStatusInfo turns a
 * power value and a status into formatted strings and hands them to OnSetStatus, which writes them
 * into statusLabels by position.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using StaticData;
using System;
using Lobby.Inventory;

public class CharacterStatusInfo : MonoBehaviour, IBackKeyResponse
{

	/// <summary>
	/// Parents of the generated rows; cloneLabel gives each cloned label its parent's layer.
	/// </summary>
	public GameObject enhanceSetInfo;
	public GameObject exSuperiorSetInfo;

    public GameObject setEffectHelp;

	/// <summary>
	/// Template labels and highlight sprites. Each template's local position anchors row 0 of its
	/// table. The highlight sprites are moved at runtime, not cloned.
	/// </summary>
	public UILabel lbEnhanceLevelGuide;
	public UILabel lbEnhanceEffectGuide;
    public UISprite sprEnhanceEffectHighlight;
    public UILabel lbExSuperiorCountGuide;
    public UILabel lbExSuperiorEffectGuide;
    public UISprite sprExSuperiorEffectHighlight;

    /// <summary>
    /// Value labels filled by index in OnSetStatus. The parent of each one must carry a UILabel,
    /// which receives the stat title.
    /// </summary>
    public List<GameObject> statusLabels = new List<GameObject>();
    /// <summary>
    /// Joined with a status key, e.g. "UI.Status.Armor", to look up the localized title.
    /// </summary>
    string statusTag = "UI.Status.";
    /// <summary>
    /// Reused buffer. It is cleared with Length = 0 before each string is built, so text from the
    /// previous entry never carries over.
    /// </summary>
    StringBuilder builder = new StringBuilder();

    /// <summary>
    /// Runs once, so the rows reflect the static set data at load time; re-enabling the panel does
    /// not rebuild them.
    /// </summary>
    void Awake()
    {
		Vector3 enhanceLevelGuideLocalPos = lbEnhanceLevelGuide.transform.localPosition;
		Vector3 enhanceEffectGuideLocalPos = lbEnhanceEffectGuide.transform.localPosition;

		for(int i = 0 ; i < StaticDataManager.Instance.itemSetEffectData.enhanceLevelSetEffect.enhanceLevelSetList.Count; ++i)
		{
			StaticData.ItemSetEffect.EnhanceLevelSet enhanceLevelSet = StaticDataManager.Instance.itemSetEffectData.enhanceLevelSetEffect.enhanceLevelSetList[i];

			// Row i sits i*32 below the template, e.g. a template at y 0 gives rows at 0, -32 and
			// -64 for three entries.
			Vector3 createLevelPos = new Vector3(enhanceLevelGuideLocalPos.x, enhanceLevelGuideLocalPos.y - (i * 32), enhanceLevelGuideLocalPos.z);
			UILabel createLevelLabel = cloneLabel(lbEnhanceLevelGuide, enhanceSetInfo, createLevelPos);
			createLevelLabel.name = lbEnhanceLevelGuide.name + i;
			// The level is shown with a plus sign, e.g. level 7 becomes "+7".
			createLevelLabel.text = "+" + enhanceLevelSet.level;

			Vector3 createEffectPos = new Vector3(enhanceEffectGuideLocalPos.x, enhanceEffectGuideLocalPos.y - (i * 32), enhanceEffectGuideLocalPos.z);
			UILabel createEffectLabel = cloneLabel(lbEnhanceEffectGuide, enhanceSetInfo, createEffectPos);
			createEffectLabel.name = lbEnhanceEffectGuide.name + i;
			createEffectLabel.text = string.Format(Locale.Locale.Localize("UI.Rank.PopupCharInfo.SetEffect.EnhanceEffectDesc"), enhanceLevelSet.attackPower);
		}

        Vector3 exSuperiorCountGuideLocalPos = lbExSuperiorCountGuide.transform.localPosition;
        Vector3 exSuperiorEffectGuideLocalPos = lbExSuperiorEffectGuide.transform.localPosition;

        for (int i = 0; i < StaticDataManager.Instance.itemSetEffectData.exSuperiorCountSetEffect.exSuperiorCountSetList.Count; ++i)
        {
            StaticData.ItemSetEffect.ExSuperiorCountSet exSuperiorCountSet = StaticDataManager.Instance.itemSetEffectData.exSuperiorCountSetEffect.exSuperiorCountSetList[i];

            Vector3 createExSuperiorCountPos = new Vector3(exSuperiorCountGuideLocalPos.x, exSuperiorCountGuideLocalPos.y - (i * 32), exSuperiorCountGuideLocalPos.z);
            UILabel createExSuperiorCountLabel = cloneLabel(lbExSuperiorCountGuide, exSuperiorSetInfo, createExSuperiorCountPos);
            createExSuperiorCountLabel.name = lbEnhanceLevelGuide.name + i;
            createExSuperiorCountLabel.text = exSuperiorCountSet.count.ToString();

            Vector3 createEffectPos = new Vector3(exSuperiorEffectGuideLocalPos.x, exSuperiorEffectGuideLocalPos.y - (i * 32), exSuperiorEffectGuideLocalPos.z);
            UILabel createEffectLabel = cloneLabel(lbExSuperiorEffectGuide, exSuperiorSetInfo, createEffectPos);
            createEffectLabel.name = lbEnhanceEffectGuide.name + i;

            // The description key depends on the current character's base attack type, looked up
            // in ClassInfo by its class type name.
            ClassData classData = StaticDataManager.Instance.ClassInfo[SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classData.ClassTypeName.ToString()];
            var effectDescText = string.Empty;
            if (classData.BaseAttackType == ClassData.AttackType.PhysicalType)
            {
                effectDescText = "UI.Rank.PopupCharInfo.SetEffect.ExSuperiorPhysicalEffectDesc";
            }
            else if (classData.BaseAttackType == ClassData.AttackType.MagicalType)
            {
                effectDescText = "UI.Rank.PopupCharInfo.SetEffect.ExSuperiorMagicalEffectDesc";
            }
            // The rate is shown as a percentage with two decimals, e.g. 0.035 becomes "3.50".
            createEffectLabel.text = string.Format(Locale.Locale.Localize(effectDescText), (exSuperiorCountSet.attackPowerRate * 100).ToString("F2"));
        }
	}

	/// <summary>
	/// Copies a template label into the parent at the given local position, with identity rotation,
	/// unit scale and the parent's layer. It then activates the copy, so an inactive template still
	/// yields visible clones.
	/// </summary>
	UILabel cloneLabel(UILabel orgLabel, GameObject parent, Vector3 pos)
	{
		UILabel newLabel = Instantiate(orgLabel) as UILabel;
		newLabel.transform.parent = parent.transform;
		newLabel.transform.localPosition = pos;
		newLabel.transform.localRotation = Quaternion.identity;
		newLabel.transform.localScale = Vector3.one;
		newLabel.gameObject.layer = parent.gameObject.layer;
		newLabel.gameObject.SetActive(true);
		newLabel.gameObject.AddComponent<UILabel>();
		return newLabel;
	}

    void Update()
    {

    }

    /// <summary>
    /// A click on the panel first closes the help popup if it is open; only a click while help is
    /// hidden closes the whole panel.
    /// </summary>
    void OnClick()
    {
        if (setEffectHelp.activeSelf)
        {
            setEffectHelp.SetActive(false);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Only a sender named exactly Button_SetEffect_Help reacts; all other names are ignored.
    /// </summary>
    public void OnClickButtonEvent(GameObject _go)
    {
        if (String.Compare(_go.name, "Button_SetEffect_Help") == 0)
        {
            setEffectHelp.SetActive(true);
        }
    }

    /// <summary>
    /// Builds twelve name/value pairs from the power and status and passes them to OnSetStatus.
    /// Numeric stats are floored to int before formatting, so 152.9 shows as 152.
    /// </summary>
    public void OnSetInvenCharacterStatusInfo(float _power, ClassData.Status _status)
    {
        CultureInfo cultureInfo = System.Globalization.CultureInfo.CurrentCulture;
        Dictionary<string, string> statusInfo = new Dictionary<string, string>();
        statusInfo.Add("Power", Locale.Locale.GetFormattedNumber((int)Mathf.FloorToInt(_power)));
        statusInfo.Add("AttackPower", Locale.Locale.GetFormattedNumber((int)Mathf.FloorToInt(_status.AttackPower)));
        statusInfo.Add("Armor", Locale.Locale.GetFormattedNumber((int)Mathf.FloorToInt(_status.Armor)));
        // The shown health already includes the bonus rate, e.g. 1000 with rate 1.2 shows 1200.
        statusInfo.Add("HealthPoint", Locale.Locale.GetFormattedNumber((int)Mathf.FloorToInt(_status.HealthPoint * _status.BonusHealthPointRate)));
        statusInfo.Add("Mana", Locale.Locale.GetFormattedNumber((int)Mathf.FloorToInt(_status.Mana)));
        statusInfo.Add("CriticalChance", Locale.Locale.GetFormattedNumber((int)Mathf.FloorToInt(_status.CriticalChance)));

        builder.Length = 0;
        // At or above the cap, the value gets a red colour tag and is followed by the localized
        // max text in brackets; below the cap only the percentage appears. A stored 0.25 shows as
        // 25, formatted with N, plus %.
        if (_status.AttackDamage >= Constants.STATUS_ATTACKDAMAGE_MAX)
        {
            builder.Append("[FF0000]");
            builder.Append(Locale.Locale.GetFormattedNumber((double)(_status.AttackDamage * 100), "N"));
            builder.Append("%");
            builder.Append("(");
            builder.Append(Locale.Locale.Localize("UI.Guild.ExpMax"));
            builder.Append(")");
        }
        else
        {
            builder.Append(Locale.Locale.GetFormattedNumber((double)(_status.AttackDamage * 100), "N"));
            builder.Append("%");
        }
        statusInfo.Add("AttackDamage", builder.ToString());

        builder.Length = 0;
        if(_status.ReceivingDamageReduction >= Constants.STATUS_DAMAGEREDUCTION_MAX)
        {
            builder.Append("[FF0000]");
            builder.Append(Locale.Locale.GetFormattedNumber((double)(_status.ReceivingDamageReduction * 100), "N"));
            builder.Append("%");
            builder.Append("(");
            builder.Append(Locale.Locale.Localize("UI.Guild.ExpMax"));
            builder.Append(")");
        }
        else
        {
            builder.Append(Locale.Locale.GetFormattedNumber((double)(_status.ReceivingDamageReduction * 100), "N"));
            builder.Append("%");
        }
        statusInfo.Add("ReceivingDamageReduction", builder.ToString());

        // The four rate stats have no cap check and always show as plain percentages.
        builder.Length = 0;
        builder.Append(Locale.Locale.GetFormattedNumber((double)(_status.PTAttackPowerRate * 100), "N"));
        builder.Append("%");
        statusInfo.Add("PTAttackPowerRate", builder.ToString());

        builder.Length = 0;
        builder.Append(Locale.Locale.GetFormattedNumber((double)(_status.MTAttackPowerRate * 100), "N"));
        builder.Append("%");
        statusInfo.Add("MTAttackPowerRate", builder.ToString());

        builder.Length = 0;
        builder.Append(Locale.Locale.GetFormattedNumber((double)(_status.PTDamageReductionRate * 100), "N"));
        builder.Append("%");
        statusInfo.Add("PTDamageReductionRate", builder.ToString());

        builder.Length = 0;
        builder.Append(Locale.Locale.GetFormattedNumber((double)(_status.MTDamageReductionRate * 100), "N"));
        builder.Append("%");
        statusInfo.Add("MTDamageReductionRate", builder.ToString());

        // Insertion order matters here, because OnSetStatus pairs entries with statusLabels by
        // position.
        OnSetStatus(statusInfo);
    }

    /// <summary>
    /// Walks the dictionary in enumeration order and writes entry n into statusLabels[n]. The
    /// parent's UILabel gets the title "localized name : " and the label itself gets the value.
    /// Entries past the end of statusLabels are skipped, so a shorter list simply shows fewer
    /// stats.
    /// </summary>
    void OnSetStatus(Dictionary<string, string> _keys)
    {
        int count = 0;
        foreach (KeyValuePair<string, string> statusInfo in _keys)
        {
            if (count < statusLabels.Count)
            {
                builder.Length = 0;
                builder.Append(Locale.Locale.Localize(statusTag + statusInfo.Key));
                builder.Append(" : ");
                statusLabels[count].transform.parent.gameObject.GetComponent<UILabel>().text = builder.ToString();
                statusLabels[count].GetComponent<UILabel>().text = statusInfo.Value;
            }
            count++;
        }
    }

    /// <summary>
    /// Runs on every activation, so the highlights reflect the equipment at the moment the panel
    /// opens.
    /// </summary>
    void OnEnable()
    {
        PushStack();

        // Current equipment is collected from the equipment tab's controller into a fresh list
        // passed by ref.
        InventoryController inventoryController = (InventoryController)InventoryManager.Instance.GetInventory(ItemData.InventoryTabType.EQUIPMENT_TAB);
        List<SlotData> orgEquipmentList = new List<SlotData>();
        inventoryController.GetEquipments(ref orgEquipmentList);

        Vector3 setEffectLabelPos = lbEnhanceEffectGuide.transform.localPosition;
        Vector3 sprPos = sprEnhanceEffectHighlight.transform.localPosition;
        // The highlight is hidden first, and a row lights up only when the count helper returns 9
        // for that entry. When several rows qualify, the loop moves the single sprite each time,
        // so the last qualifying row wins.
        sprEnhanceEffectHighlight.gameObject.SetActive(false);
        for (int i = 0; i < StaticDataManager.Instance.itemSetEffectData.enhanceLevelSetEffect.enhanceLevelSetList.Count; i++)
        {
            StaticData.ItemSetEffect.EnhanceLevelSet enhanceLevelSet = StaticDataManager.Instance.itemSetEffectData.enhanceLevelSetEffect.enhanceLevelSetList[i];
            if (InventoryManager.GetEquippedCountAndOverEnhanceLevel(orgEquipmentList, enhanceLevelSet.level) == 9)
            {
                // X and z come from the sprite and y from the effect template minus the row
                // offset, matching the rows built in Awake.
                Vector3 highlightPos = new Vector3(sprPos.x, setEffectLabelPos.y - (i * 32), sprPos.z);
                sprEnhanceEffectHighlight.transform.localPosition = highlightPos;
                sprEnhanceEffectHighlight.gameObject.SetActive(true);
            }
        }

        Vector3 setExEffectLabelPos = lbExSuperiorEffectGuide.transform.localPosition;
        Vector3 setExSprPos = sprExSuperiorEffectHighlight.transform.localPosition;
        sprExSuperiorEffectHighlight.gameObject.SetActive(false);
        for (int i = 0; i < StaticDataManager.Instance.itemSetEffectData.exSuperiorCountSetEffect.exSuperiorCountSetList.Count; i++)
        {
            StaticData.ItemSetEffect.ExSuperiorCountSet exSuperiorSet = StaticDataManager.Instance.itemSetEffectData.exSuperiorCountSetEffect.exSuperiorCountSetList[i];
            // Same selection rule as the enhance table, using each entry's count instead of its
            // level.
            if (InventoryManager.GetEquippedCountAndOverExLevel(orgEquipmentList, exSuperiorSet.count) == 9)
            {
                Vector3 highlightPos = new Vector3(setExSprPos.x, setExEffectLabelPos.y - (i * 32), setExSprPos.z);
                sprExSuperiorEffectHighlight.transform.localPosition = highlightPos;
                sprExSuperiorEffectHighlight.gameObject.SetActive(true);
            }
        }
    }

    void OnDisable()
    {
        // Closing the panel also closes help, so help is not still open on the next activation.
        setEffectHelp.gameObject.SetActive(false);

        RemoveStack();
    }

    public void PushStack()
    {
        SingletonMonoBehaviour<BackKeyManager>.Instance.PushPopup(this);
    }

    /// <summary>
    /// Calls BackKeyManager only when it reports IsInit.
    /// </summary>
    public void RemoveStack()
    {
        if (SingletonMonoBehaviour<BackKeyManager>.IsInit)
        {
            SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup(this);
        }
    }

    /// <summary>
    /// Deactivating triggers OnDisable, which takes the panel off the back-key stack.
    /// </summary>
    public void BackKeyResponse()
    {
        gameObject.SetActive(false);
    }
}
