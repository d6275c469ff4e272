/*
 * Fills the pet book labels: a count of distinct pets owned against a total, and for a selected
 * pet its graded name, its random status count and its item skill names. SetTotalPetList must run
 * before SetPetList, which reads the stored total.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

using KritikaMobile.Network.Model;
using StaticData;
using Lobby.Inventory;

public class UIPetInfoViewController : MonoBehaviour
{
    public UILabel petListLabel;
    public UILabel petName;
    public UILabel petStatus;
    public UILabel petStatusTitle;

    /// <summary>
    /// Denominator of the book label, set only by SetTotalPetList.
    /// </summary>
    private int total;

    public void Init()
    {
        petName.text = string.Empty;
        petStatus.text = string.Empty;
    }

    public void SetTotalPetList(List<SlotData> _petList)
    {
        total = _petList.Count;
    }

    /// <summary>
    /// Counts distinct item IDs, e.g. pets A, A and B give 2, shown after the book label as
    /// 2/total.
    /// </summary>
    public void SetPetList(List<SlotData> _petList)
    {
        List<string> itemIds = new List<string>();

        int refinedPetCount = 0;

        foreach (var slotInfo in _petList)
        {
			SlotData info = slotInfo;

            // Find returns null when the ID is not yet listed, so IsNullOrEmpty marks a new ID.
            if (string.IsNullOrEmpty(itemIds.Find((string obj) => { return obj == info.itemData.Id; })))
            {
                itemIds.Add(info.itemData.Id);
                refinedPetCount++;
            }
        }

        builder.Length = 0;
        builder.Append(Locale.Locale.Localize("UI.Pet.PetBook"));
        builder.Append(" ");
        builder.Append(refinedPetCount);
        builder.Append("/");
        builder.Append(total);

        petListLabel.text = builder.ToString();
    }
	
	private StringBuilder builder = new StringBuilder();

    /// <summary>
    /// A null selection leaves all labels unchanged.
    /// </summary>
    public void PetSelected(SlotData _slotInfo)
    {
        if (_slotInfo != null)
        {
            builder.Length = 0;
            builder.Append(StaticFunctions.GetColorItemGrade(_slotInfo.itemData.Grade));
            builder.Append("[");
            builder.Append(Locale.Locale.Localize("UI.ItemGrade." + _slotInfo.itemData.Grade.ToString()));
            builder.Append("] ");
            builder.Append((string)_slotInfo.itemData.Name);
            builder.Append("[-]");
            petName.text = builder.ToString();

            var data = SingletonMonoBehaviour<StaticDataManager>.Instance.petStatusData[_slotInfo.itemData.Grade.ToString()];

	        // The title sits here when skill text follows and is moved down to y -256 when there
	        // is none.
	        petStatusTitle.gameObject.transform.localPosition = new Vector3(-275f, -208f, 0.0f);

	        builder.Length = 0;
            builder.Append("[250908]");
	        // statusCount from the grade's pet status data fills the localized random status line.
	        builder.Append(string.Format(Locale.Locale.Localize("UI.Pet.PetBook.RandomStatus"), data.statusCount));
            builder.Append("[-]");

            petStatusTitle.text = builder.ToString();
	        petStatus.enabled = true;
		
	        builder.Length = 0;
	        if (_slotInfo.itemData.ItemSkillList != null && 0 < _slotInfo.itemData.ItemSkillList.Count)
	        {
                builder.Append("[980606]");

	            foreach (var skillInfo in _slotInfo.itemData.ItemSkillList)
	            {
	                // Each skill ID is looked up in the Item skill table; an empty table or a null
	                // lookup result adds nothing.
	                var skillsData = SingletonMonoBehaviour<StaticDataManager>.Instance.skill["Item"];
	                if (skillsData != null && !skillsData.empty)
	                {
	                    var skill = skillsData[skillInfo.skillId];
	                    if (skill != null)
	                    {
	                        builder.Append(Locale.Locale.Localize((string)skill.nameId));
	                        builder.Append("\n");
	                    }
	                }
	            }

	            // ExSuperior pets get one extra localized status line after the skill names.
	            if (_slotInfo.itemData.Grade == ItemData.ItemGrade.ExSuperior)
	            {
	                builder.Append(Locale.Locale.Localize("UI.Pet.PetBook.ExSuperior.Status"));
	            }

	            builder.Append("[-]");

	            petStatus.text = builder.ToString();
	        }
	        else
	        {
	            petStatus.enabled = false;
	            petStatusTitle.gameObject.transform.localPosition = new Vector3(-275f, -256f, 0.0f);
	        }
        }
    }
}
