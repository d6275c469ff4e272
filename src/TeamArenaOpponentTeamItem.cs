/*
 * Shows one opponent card with class sprite, name, level, awakening markers and pet slot, then
 * computes a power figure through DetailInfo. SetData also appends the pet's SlotData to
 * ArenaManager's teamArenaOpponentPetList, so that list grows with each call. calculatePower edits
 * the opponent's equipment list in place before building DetailInfo from it.
 */
using Common;
using Lobby.Inventory;
using Lobby.Ranking.UIStruct;
using System.Collections.Generic;
using KritikaMobile.Network.Model;
using Locale;
using UnityEngine;

public class TeamArenaOpponentTeamItem : MonoBehaviour
{
    public GameObject contents;
    public UISprite sprClass;
    public UILabel labelName;
    public UILabel labelLevel;
    public UILabel labelPower;
    public ItemSlot petSlot;
    public GameObject goAwaken;
    public GameObject goSuperAwaken;
    public int power;

    public void clear()
    {
        this.contents.SetActive(false);
    }

    public void SetData(TeamArenaOpponentsModel.TeamArenaOpponent info, InventoryModel pet)
    {
        this.contents.SetActive(true);
        this.sprClass.spriteName = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.ClassInfo[info.classType.ToString()].friendSpriteName;
        this.labelName.text = info.name;
        this.labelLevel.text = info.level.ToString();
        // Class type values 100 to 199 show the awakening marker and 200 or more the
        // super-awakening marker; values below 100 show neither.
        this.goAwaken.SetActive((int)info.classType >= 100 && (int)info.classType < 200);
        this.goSuperAwaken.SetActive(((int)info.classType >= 200));
        // Without a pet, an empty SlotData still goes to the slot and to the manager list.
        SlotData data = pet != null ? new SlotData(pet) : new SlotData();
        this.petSlot.SetItemSlotInfo(data);
        this.petSlot.SetEquip(false);
        SingletonMonoBehaviour<ArenaManager>.Instance.teamArenaOpponentPetList.Add(data);
        this.power = this.calculatePower(info, data);
        this.labelPower.text = string.Format(Locale.Locale.Localize("UI.Status.PowerValue"), Locale.Locale.GetFormattedNumber((long)this.power));
    }

    private int calculatePower(TeamArenaOpponentsModel.TeamArenaOpponent info, SlotData pet)
    {
        if (!info.equipments.IsNullOrEmpty())
        {
            // Removes every entry whose equipPart is 13, searching again after each removal.
            Equipment equipment = info.equipments.Find((System.Predicate<Equipment>)(o => o.equipPart == 13));
            while (equipment != null)
            {
                info.equipments.Remove(equipment);
                equipment = info.equipments.Find((System.Predicate<Equipment>)(o => o.equipPart == 13));
            }
        }
        if (pet.itemData != null)
        {
            // The PET part is set on a clone, and the clone is added as an extra equipment so
            // DetailInfo counts the pet in the power.
            SlotData temp_SlotData = pet.Clone();
            temp_SlotData.Part = StaticData.ItemData.Equip.PartType.PET;
            if (info.equipments == null)
                info.equipments = new List<Equipment>();
            info.equipments.Add(new Equipment(temp_SlotData));
        }
        return new DetailInfo(info).power;
    }
}
