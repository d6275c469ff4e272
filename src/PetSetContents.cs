/*
 * Shows one pet set: its name, one slot per required pet with a shadow over pets that aren't
 * owned, a check mark when all are owned, and its bonus stats as text. Init stores the pets and
 * builds the stat text once. OnEnable reruns the slot update after Init, so ownership changes show
 * whenever the object is re-enabled.
 */
using StaticData;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using UnityEngine;
using ItemData = StaticData.ItemData;
using Lobby;

public class PetSetContents : MonoBehaviour
{
    [SerializeField]
    private GameObject checkMark;
    
    [SerializeField]
    private UILabel nameLabel;
    
    [SerializeField]
    private UILabel statusLabel;
    
    [SerializeField]
    private List<ItemSlot> petList;

    [SerializeField]
    private List<GameObject> shadowList;

    private List<PetSet.Pet> requiredPetList = new List<PetSet.Pet>();
    private bool isInit;
    /// <summary>
    /// Stats named here are shown as whole numbers; every other positive stat is treated as a
    /// fraction and shown as a percentage.
    /// </summary>
    private string[] intStatusArray = new string[]{"AttackPower", "Armor", "HealthPoint", "Mana", "CriticalChance"};
    private StringBuilder builder = new StringBuilder();

    public void Init(string name, List<PetSet.Pet> setPetList, StaticData.ClassData.Status status)
    {
        this.isInit = true;
        this.requiredPetList = setPetList;

        this.nameLabel.text = name;
        updatePetList();

        var statusWordList = new List<string>(intStatusArray);

        builder = new StringBuilder();
        var infos = typeof(StaticData.ClassData.Status).GetFields();
        foreach (var info in infos)
        {
            var words = info.ToString().Split(' ');

            // Same reflection pattern as elsewhere: words[1] is the field name, and each field
            // must be a float.
            float statValue = (float)info.GetValue(status);
            if (statValue > 0)
            {
                builder.Append(Locale.Locale.Localize("UI.Status." + words[1]));
                builder.Append(" +");
                if(statusWordList.Contains( words[1] ) )
                {
                    builder.Append(Locale.Locale.GetFormattedNumber((double)statValue, "N0"));
                }
                else
                {
                    // A fraction is scaled to percent, e.g. 0.05 becomes 5 formatted with "N",
                    // followed by "%".
                    builder.Append(Locale.Locale.GetFormattedNumber((double)(statValue * 100), "N"));
                    builder.Append("%");
                }
                builder.Append("\n");
            }
        }
        // Drops the newline after the last stat line.
        builder.Remove(builder.ToString().Length - 1, 1);

        this.statusLabel.text = builder.ToString();
    }

    void OnEnable()
    {
        if (this.isInit == true)
        {
            updatePetList();
        }
    }

    void updatePetList()
    {
        for ( int i = 0; i < this.petList.Count; i++ )
        {
            if (i < this.requiredPetList.Count)
            {                
                // A display-only slot is built from the set's pet id and enhance level at level 1;
                // its shadow shows when IsExistingPet is false.
                Lobby.Inventory.SlotData slot = new Lobby.Inventory.SlotData(requiredPetList[i].PetId);
                slot.enhanceLevel = requiredPetList[i].EnhanceLevel;
                slot.level = 1;

                this.petList[i].SetItemSlotInfo(slot);
                shadowList[i].SetActive(!requiredPetList[i].IsExistingPet());
            }
            else
            {
                // Slots beyond the set's size are hidden.
                petList[i].gameObject.SetActive(false);
            }
        }

        // A pet counts as owned when its shadow is off; the check mark needs every required pet
        // owned, and shadowList must cover all of them.
        int equippedCount = 0;
        for( int i = 0; i < requiredPetList.Count; i++ )
        {
            if( !shadowList[i].activeSelf )
            {
                equippedCount++;
            }
        }

        checkMark.SetActive( equippedCount == requiredPetList.Count );
    }
	
}
