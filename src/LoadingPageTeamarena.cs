/*
 * Fills the team arena loading page. Row 2 gets the opponent team and its pets from ArenaManager.
 * Row 1 gets the player's teammates and the pets whose unique ids are in
 * ArenaManager.TeamArenaPetList. Each row shows three members, so every array and list used here
 * needs at least three entries. Power values come from
 * DontDestroyOnLoadManager.teamArenaPowerDictionary, keyed by member id. Class sprites come from
 * the static class info, keyed by the class name.
 */
using System;
using UnityEngine;

using Lobby.Inventory;
using StaticData;

public class LoadingPageTeamarena : MonoBehaviour {
  public ItemSlot[] petSlot1;
  public UILabel[] labelName1;
  public UILabel[] labelPower1;
  public UISprite[] sprClass1;
  public UILabel[] labelLv1;
  public GameObject[] awakening1;
  public GameObject[] superAwakening1;

  public ItemSlot[] petSlot2;
  public UILabel[] labelName2;
  public UILabel[] labelPower2;
  public UISprite[] sprClass2;
  public UILabel[] labelLv2;
  public GameObject[] awakening2;
  public GameObject[] superAwakening2;

  private void Start() {
    var member2 = SingletonMonoBehaviour<ArenaManager>.Instance.teamOpponent.teamMembers;
    var pet2 = SingletonMonoBehaviour<ArenaManager>.Instance.teamArenaOpponentPetList;
    for (var i = 0; i < 3; ++i) {
      petSlot2[i].SetItemSlotInfo(pet2[i]);
      petSlot2[i].SetEquip(false);

      var data = member2[i];
      labelName2[i].text = data.name;
      labelPower2[i].text = string.Format(Locale.Locale.Localize("UI.Status.PowerValue")
        , Locale.Locale.GetFormattedNumber(SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.teamArenaPowerDictionary[data.id]));
      sprClass2[i].spriteName = SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[data.classType.ToString()].friendSpriteName;
      labelLv2[i].text = data.level.ToString();
      // Badges follow the numeric class value: 100 to 199 shows the awakening badge, and 200 and
      // above shows the super awakening badge. A class value of 150 shows only the first; 210
      // shows only the second.
      awakening2[i].SetActive((Int32)data.classType >= 100 && (Int32)data.classType < 200);
      superAwakening2[i].SetActive(((Int32)data.classType >= 200));
    }

    var member1 = SingletonMonoBehaviour<ArenaManager>.Instance.teamMate;
    var pet1 = SingletonMonoBehaviour<InventoryManager>.Instance.GetAllPetList();
    for (var i = 0; i < 3; ++i) {
      // A pet id above zero is matched against the full pet list by UniqueId; zero or less gives a
      // blank SlotData.
      petSlot1[i].SetItemSlotInfo(SingletonMonoBehaviour<ArenaManager>.Instance.TeamArenaPetList[i] > 0 ? pet1.Find(o => { return o.UniqueId == SingletonMonoBehaviour<ArenaManager>.Instance.TeamArenaPetList[i]; }) : new SlotData());
      petSlot1[i].SetEquip(false);
      var data = member1[i];
      labelName1[i].text = data.name;
      labelPower1[i].text = string.Format(Locale.Locale.Localize("UI.Status.PowerValue")
        , Locale.Locale.GetFormattedNumber(SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.teamArenaPowerDictionary[data.id]));
      sprClass1[i].spriteName = SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[data.classType.ToString()].friendSpriteName;
      labelLv1[i].text = data.level.ToString();
      awakening1[i].SetActive((Int32)data.classType >= 100 && (Int32)data.classType < 200);
      superAwakening1[i].SetActive(((Int32)data.classType >= 200));
    }
  }
}
