/*
 * Shows one of the player's characters in team-arena setup, with its pet, power and round
 * selection. OnSetData fills the character fields once, resets the pet and round visuals, and
 * looks up the inventory pet tied to this character by teamArenaCharacterId. setPet switches
 * between the empty-pet visuals and the filled slot. Each power update rewrites the label and asks
 * UITeamArenaStart to recompute the team total. Click handlers forward the stored CharInfo to
 * UITeamArenaStart.
 */
using Lobby.Inventory;
using SecureTypeForUnity;
using System.Text;
using UnityEngine;
using Locale;
using StaticData;

public class TeamArenaSelectItem : MonoBehaviour
{
    public ItemSlot petSlot;
    public GameObject goRound;
    public GameObject goAwakeningAnim;
    public GameObject goSuperAwakeningAnim;
    public GameObject goSelect;
    public GameObject buttonRed;
    public UILabel labelRound;
    public UIButton buttonSelect;
    public UISprite iconClass;
    public UILabel labelName;
    public UILabel labelPower;
    public UILabel labelLevel;
    public UILabel labelPet;
    public UISprite petCover;
    public UISprite petBG;
    public int power;
    private CharInfo info;
    private SlotData pet;

    /// <summary>
    /// Reads info, so it throws until OnSetData has run.
    /// </summary>
    public string playerId
    {
        get
        {
            return this.info.id;
        }
    }

    public int Index { get; set; }

    public void OnSetData(CharInfo _info)
    {
        // Only the first call stores the character; later calls keep the earlier info even if
        // another is passed, but still rerun the reset and pet lookup below.
        if (this.info == null)
        {
            this.info = _info;
            this.iconClass.spriteName = SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[this.info.classType.ToString()].friendSpriteName;
            this.labelName.text = this.info.name;
            this.labelLevel.text = ((SecureTypeBase)this.info.level).ToString();
            this.goAwakeningAnim.SetActive(_info.isAwakened);
            this.goSuperAwakeningAnim.SetActive(_info.isSuperAwakened);
            this.updatePower();
        }
        this.petSlot.gameObject.SetActive(false);
        this.labelPet.gameObject.SetActive(true);
        this.petBG.gameObject.SetActive(true);
        this.petCover.enabled = true;
        this.goRound.SetActive(false);
        this.goSelect.SetActive(false);
        // Each pet tied to this character goes through setPet, so if several match, the last one
        // stays shown.
        foreach (SlotData slotData in SingletonMonoBehaviour<InventoryManager>.Instance.GetAllPetList())
        {
            if (slotData.teamArenaCharacterId != null && slotData.teamArenaCharacterId == this.info.id)
                this.setPet(slotData);
        }
    }

    public void setPet(SlotData pet)
    {
        this.pet = pet;
        if (pet == null)
        {
            this.petSlot.gameObject.SetActive(false);
            this.labelPet.gameObject.SetActive(true);
            this.petBG.gameObject.SetActive(true);
            this.petCover.enabled = true;
        }
        else
        {
            this.petSlot.gameObject.SetActive(true);
            this.labelPet.gameObject.SetActive(false);
            this.petBG.gameObject.SetActive(false);
            this.petCover.enabled = false;
            this.petSlot.SetItemSlotInfo(pet);
            this.petSlot.iconEquip.SetActive(false);
        }
        // Power is recomputed after every pet change, including removal.
        this.updatePower();
    }

    private void updatePower()
    {
        // Power comes from the character info alone; the pet field is not passed in here.
        this.power = StaticFunctions.GetTeamArenaPower(this.info);
        StringBuilder buffer = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
        // The buffer is a shared singleton, so it is cleared before each use.
        buffer.Length = 0;
        buffer.Append(Locale.Locale.Localize("UI.Status.Power"));
        buffer.Append(" : ");
        buffer.Append(Locale.Locale.GetFormattedNumber((long)this.power));
        this.labelPower.text = buffer.ToString();
        SingletonMonoBehaviour<UITeamArenaStart>.Instance.UpdateTotalPower();
    }

    public void OnClickSelect()
    {
        SingletonMonoBehaviour<UITeamArenaStart>.Instance.OnClickSelectItem(this.info, true);
    }

    public void OnClickPetEquip()
    {
        SingletonMonoBehaviour<UITeamArenaStart>.Instance.OnClickPetEquip(this.info);
    }

    public void setBtnState(bool isSel)
    {
        // The red button shows only while the character is not selected.
        this.buttonRed.SetActive(!isSel);
    }

    public void setRoundState(int r)
    {
        this.goRound.SetActive(true);
        this.labelRound.text = r.ToString();
        this.goSelect.SetActive(true);
    }
}
