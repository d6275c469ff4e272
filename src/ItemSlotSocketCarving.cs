/*
 * Fills one socket-carving slot widget from a slot record and an optional gem record. Set returns
 * early for a NONE part. Otherwise it activates the object, picks the frame sprite from the part
 * name, and takes one of two paths. An empty socket (item id 0) shows the part's localized
 * description. A filled socket shows the gem's level and name, its icon and one status line. Text
 * is built in the shared UIStringBuilder buffer, so each use sets Length to 0 first.
 */
using Locale;
using StaticData;
using UnityEngine;
using System.Reflection;
using Lobby.Inventory;

public class ItemSlotSocketCarving : MonoBehaviour {
  public UISprite iconFrame;
  public UISprite iconItem;
  public UILabel labelName;
  public UILabel labelStatus;

  public void Set(SlotData _slotInfo, SlotData _gemInfo) {
    // A NONE part leaves the object and its widgets as they were; nothing is activated or cleared.
    if ((ItemData.SocketCarvingPart)_slotInfo.gemSocketType == ItemData.SocketCarvingPart.NONE)
      return;

    gameObject.SetActive(true);

    var partTypeStr = ((ItemData.SocketCarvingPart)_slotInfo.gemSocketType).ToString();
    iconFrame.spriteName = "icon_SocketCarving_" + partTypeStr;

    if (_slotInfo.gemSocketItemId == 0) {
      if (iconItem != null)
        iconItem.spriteName = string.Empty;
      if (labelName != null)
        labelName.text = Locale.Locale.Localize("UI.SocketCarving.SlotDesc." + partTypeStr);
      if (labelStatus != null)
        labelStatus.text = string.Empty;

    } else {
      var builder = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
      // A passed-in gem record wins. Only when it is null is the gem looked up by id in the socket
      // inventory tab. A failed lookup leaves the name, icon and status untouched.
      var gemInfo = _gemInfo ?? SingletonMonoBehaviour<InventoryManager>.Instance.GetItemData(ItemData.InventoryTabType.SOCKET_TAB, _slotInfo.gemSocketItemId);
      if (gemInfo != null) {
        if (labelName != null) {
          builder.Length = 0;
          builder.Append("+");
          builder.Append((int)gemInfo.enhanceLevel);
          builder.Append(" ");
          builder.Append((string)gemInfo.itemData.Name);
          labelName.text = builder.ToString();
        }

        // Socket gems other than opals have one sprite per level, so the level is appended:
        // IconPath plus "_3" at level 3.
        if (gemInfo.itemData.EquipInfo.Part == ItemData.Equip.PartType.SOCKET
         && gemInfo.itemData.EquipInfo.Category != ItemData.Equip.CategoryType.SOCKET_OPAL) {
          builder.Length = 0;
          builder.Append(gemInfo.itemData.IconPath);
          builder.Append("_");
          builder.Append((int)gemInfo.enhanceLevel);
          iconItem.spriteName = builder.ToString();
        } else {
          iconItem.spriteName = gemInfo.itemData.IconPath;
        }

        if (labelStatus != null) {
          builder.Length = 0;
          if (gemInfo.itemData.EquipInfo.Category != ItemData.Equip.CategoryType.SOCKET_OPAL) {
            // field.ToString() yields the type and the field name separated by a space, so
            // types[1] is the status name used in the locale key. Only the first field with a
            // positive enhanced value is written, and then the loop breaks. If no field is
            // positive, labelStatus keeps its earlier text.
            foreach (var field in typeof(ClassData.Status).GetFields()) {
              var types = field.ToString().Split(' ');
              var increment = ItemEnhancer.GetEnhancedStatus(ItemData.Equip.PartType.SOCKET, gemInfo.Status, (int)gemInfo.enhanceLevel);
              var val = (float)field.GetValue(increment);
              if (val > 0) {
                builder.Append("[cccc66]");
                builder.Append(Locale.Locale.Localize("UI.Status." + types[1]));
                builder.Append("+");
                // These two stats are fractions shown as percent. With val 0.05 the line reads 5%,
                // then (+1%) when the gem's category maps to this slot's part, or (-2%) otherwise.
                if (types[1] == "AttackDamage" || types[1] == "ReceivingDamageReduction") {
                  builder.Append(Locale.Locale.GetFormattedNumber(val * 100f, "N"));
                  builder.Append("%");

                  builder.Append("[-] [2199D1](");
                  if (ItemData.CategoryTypeToSocketCarvingPart(gemInfo.itemData.EquipInfo.Category) == (ItemData.SocketCarvingPart)_slotInfo.gemSocketType) {
                    builder.Append("+");
                    builder.Append(Locale.Locale.GetFormattedNumber(val * 20f, "N"));
                  } else {
                    builder.Append(Locale.Locale.GetFormattedNumber(val * -40f, "N"));
                  }
                  builder.Append("%)");

                } else {
                  // Other stats are floored, and then the bracket value is floored again. For val
                  // 37.8 the stat shows 37. On a matching part floor(7.4)=7 is shown as (+7);
                  // elsewhere floor(-14.8)=-15 is shown as (-15).
                  var intVal = Mathf.FloorToInt(val);
                  builder.Append(Locale.Locale.GetFormattedNumber(intVal));

                  builder.Append("[-] [2199D1](");
                  if (ItemData.CategoryTypeToSocketCarvingPart(gemInfo.itemData.EquipInfo.Category) == (ItemData.SocketCarvingPart)_slotInfo.gemSocketType) {
                    builder.Append("+");
                    builder.Append(Locale.Locale.GetFormattedNumber(Mathf.FloorToInt(intVal * 0.2f)));
                  } else {
                    builder.Append(Locale.Locale.GetFormattedNumber(Mathf.FloorToInt(intVal * -0.4f)));
                  }
                  builder.Append(")");

                }
                labelStatus.text = builder.ToString();
                break;
              }
            }

          } else if (gemInfo.itemData.ItemSkillList != null && gemInfo.itemData.ItemSkillList.Count != 0) {
            // Opals show a skill description instead. The first skill id is looked up in the Opal
            // skill table, and the per-level entry is indexed directly by enhanceLevel.
            var data = SingletonMonoBehaviour<StaticDataManager>.Instance.skill["Opal"].Get(gemInfo.itemData.ItemSkillList[0].skillId).AsSkillOpal();
            if (data.skillInfoPerLevelList == null || data.skillInfoPerLevelList.Length == 0 || data.skillInfoPerLevelList[(int)gemInfo.enhanceLevel].descParamList == null || data.skillInfoPerLevelList[(int)gemInfo.enhanceLevel].descParamList.Length == 0)
              return;

            // The first description parameter, parsed as a float, fills the format placeholder of
            // the localized item description.
            var statusBonus = float.Parse(data.skillInfoPerLevelList[(int)gemInfo.enhanceLevel].descParamList[0].value);
            labelStatus.text = "[cccc66]" + string.Format(Locale.Locale.Localize((string)gemInfo.itemData.Desc), statusBonus);
          }
        }
      }
    }
  }
}
