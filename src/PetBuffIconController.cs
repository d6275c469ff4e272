using System.Collections.Generic;
using UnityEngine;
using StaticData;

/// <summary>
/// The in-stage icon of the equipped pet. It lights up while any of the pet's buffs
/// ("Pet_Buff" category) or activated skills is on, and clears when the player dies and is
/// not resurrected.
/// </summary>
public class PetBuffIconController : MonoBehaviour
{
	public UISprite iconPet;
	public GameObject activeEffect;
	public UILabel labelBuffLevel;

	// 켜져 있는 펫 버프 (Id → 레벨)
	private Dictionary<string, int> activeBuffs = new Dictionary<string, int>();
	// 켜져 있는 펫 스킬 Id
	private List<string> activeSkills = new List<string>();

	public bool IsActive
	{
		get { return activeBuffs.Count > 0 || activeSkills.Count > 0; }
	}

	public void SetSlotData(Lobby.Inventory.SlotData slotData)
	{
		bool hasPet = slotData != null && slotData.itemData != null;
		if (iconPet != null)
		{
			iconPet.gameObject.SetActive(hasPet);
			if (hasPet)
				iconPet.spriteName = slotData.itemData.IconPath;
		}
		activeBuffs.Clear();
		activeSkills.Clear();
		Refresh();
	}

	public void OnActivatedBuff(BuffData buffData, int buffLevel)
	{
		activeBuffs[buffData.Id] = buffLevel;
		Refresh();
	}

	public void OnDeactivatedBuff(BuffData buffData)
	{
		activeBuffs.Remove(buffData.Id);
		Refresh();
	}

	public void OnActivatedSkill(StaticData.Skill skill)
	{
		if (!activeSkills.Contains(skill.id))
			activeSkills.Add(skill.id);
		Refresh();
	}

	public void OnDeactivatedSkill(StaticData.Skill skill)
	{
		activeSkills.Remove(skill.id);
		Refresh();
	}

	/// <summary>
	/// The player's buffs and skill states end with death, so the icon goes dark whether or not
	/// the player comes back; new activations light it again.
	/// </summary>
	public void OnPlayerResurrect(bool isResurrect)
	{
		activeBuffs.Clear();
		activeSkills.Clear();
		Refresh();
	}

	private void Refresh()
	{
		if (activeEffect != null)
			activeEffect.SetActive(IsActive);

		if (labelBuffLevel != null)
		{
			int maxLevel = 0;
			foreach (int level in activeBuffs.Values)
				maxLevel = Mathf.Max(maxLevel, level);
			labelBuffLevel.text = maxLevel > 0 ? maxLevel.ToString() : string.Empty;
		}
	}
}
