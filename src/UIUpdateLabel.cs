/*
 * Shows one player resource count in a UILabel, chosen by the type field. Start registers the
 * component with PlayerInfoController and takes its label; UpdateControl then picks the source for
 * the chosen type, reading counts from the PlayerManager and InventoryManager singletons.
 * Gambling-box key types go through UpdateKey, which writes "count/max" or, in the shop scene, a
 * price.
 */
using UnityEngine;
using UIControl;
using System.Text;
using StaticData;
using Locale;
using System;

public class UIUpdateLabel : MonoBehaviour, PlayerInfoController.IPlayerInfo
{
  public enum Type
  {
    KeyBronze,
    KeySilver,
    KeyGold,

    SocketKeyBronze,
    SocketKeySilver,
    SocketKeyGold,

    MonsterWaveTicket,

    ArenaTicket,

    TeamArenaTicket,

    ArenaRevengeCoin,

    GuildSupplies,

    MyGuildSupplies,
    Lapis,
    KeyPlatinum,
  }

  public Type type;
  public bool showMax = false;

  UILabel label;

  void Start()
  {
    SingletonMonoBehaviour<PlayerInfoController>.Instance.Regist(this);

    UIWidget widget = GetComponent<UIWidget>();
    // label is null when the widget is not a UILabel, and UpdateControl then does nothing.
    label = widget as UILabel;
  }

  public void UpdateControl(CharInfo info)
  {
    if (label == null)
    {
      return;
    }

    switch (type)
    {
      // Each key type passes its own item id to UpdateKey.
      case Type.KeyBronze:
        UpdateKey(Constants.ITEM_BRONZE_GAMBLEBOX_KEY_STRING);
        break;
      case Type.KeySilver:
        UpdateKey(Constants.ITEM_SILVER_GAMBLEBOX_KEY_STRING);
        break;
      case Type.KeyGold:
        UpdateKey(Constants.ITEM_GOLDEN_GAMBLEBOX_KEY_STRING);
        break;
      case Type.KeyPlatinum:
        UpdateKey(Constants.ITEM_PLATINUM_GAMBLEBOX_KEY_STRING);
        break;

      case Type.SocketKeyBronze:
        UpdateKey(Constants.ITEM_SOCKET_BRONZE_GAMBLEBOX_KEY_STRING);
        break;
      case Type.SocketKeySilver:
        UpdateKey(Constants.ITEM_SOCKET_SILVER_GAMBLEBOX_KEY_STRING);
        break;
      case Type.SocketKeyGold:
        UpdateKey(Constants.ITEM_SOCKET_GOLDEN_GAMBLEBOX_KEY_STRING);
        break;

      case Type.MonsterWaveTicket:
        label.text = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.monsterWaveCount.ToString();
        break;

      case Type.ArenaTicket:
        label.text = SingletonMonoBehaviour<PlayerManager>.Instance.arenaCount.ToString();
        break;

      case Type.TeamArenaTicket:
        label.text = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.teamArenaCount.ToString();
        break;
      case Type.ArenaRevengeCoin:
        label.text = SingletonMonoBehaviour<PlayerManager>.Instance.arenaRevengeCoin.ToString();
        break;
      case Type.GuildSupplies:
        // The count needs both a guild controller and a guild; otherwise "0" is shown.
        if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController != null
          && SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuild != null)
        {
          label.text = Locale.Locale.GetFormattedNumber(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuild.guildSupplies);
        }
        else
        {
          label.text = "0";
        }
        break;
      case Type.MyGuildSupplies:
        // Own guild supplies are counted as an inventory item, not read from the guild.
        label.text = Locale.Locale.GetFormattedNumber(SingletonMonoBehaviour<InventoryManager>.Instance.GetKeyCount(Constants.ITEM_GUILD_SUPPLIES));
        break;
      case Type.Lapis:
        label.text = Locale.Locale.GetFormattedNumber(SingletonMonoBehaviour<InventoryManager>.Instance.GetKeyCount("LAPIS"));
        break;
    }
  }

  void UpdateKey(string key)
  {
    int count = SingletonMonoBehaviour<InventoryManager>.Instance.GetKeyCount(key);
    // The maximum comes from the static item data for the same id.
    int maxCount = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo[key].MaxPossessionLimit;

    StringBuilder buffer = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
    // The builder is shared, so it is emptied before use and its text is read before anything else
    // can write to it.
    buffer.Length = 0;
    buffer.Append(count);
    buffer.Append("/");
    buffer.Append(maxCount);

    if (UnityEngine.Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_SHOP)
    {
      // -1 means no gamble box with this id was found.
      int cashToGamble = -1;
      foreach (GambleBox gamblebox in SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.gambleBoxData.GambleBoxList)
      {
        if (gamblebox.Id == key)
        {
          cashToGamble = gamblebox.RequiredCash;
          break;
        }
      }

      // Example: with 0 keys and a matching box whose RequiredCash is 50, "50" is shown; with 3
      // keys and a limit of 10, "3/10" is shown.
      label.text = ((count == 0) && (cashToGamble != -1)) ? cashToGamble.ToString() : buffer.ToString();
    }
    else
    {
      label.text = buffer.ToString();
    }
  }
}
