/*
 * Wraps Unity's PlayerPrefs so every stored value lives under a scoped key. The character-scoped
 * methods put the current character's id in front of the caller's key, or "km;" when no character
 * is loaded. The *Account methods always use the "km;" prefix. The typed getters and setters pass
 * straight through to PlayerPrefs with the scoped key. Get<T>/Set<T> and their account twins store
 * whole objects by binary-serializing them into a Base64 string. The public constants are the key
 * names callers pass in, and Save asks PlayerPrefs to write pending changes to disk.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

/// <summary>
/// Holds no state of its own; every character-scoped call reads PlayerManager's current character
/// at the moment of the call, so the same key can reach a different entry after the character
/// changes.
/// </summary>
public class PlayerPrefsManager : SingletonMonoBehaviour<PlayerPrefsManager>
{

	/// <summary>
	/// Key names passed to the methods below. Each is combined with a character or account prefix
	/// before reaching PlayerPrefs, so one constant used through both paths gives two separate
	/// entries, except when no character is loaded and both prefixes are "km;".
	/// </summary>
	public const string BackgroundSound = "BackgroundSound";
	public const string SoundEffect = "SoundEffect";
	public const string SelectedStageId = "SelectedStageId";
	public const string SelectedEliteStageId = "SelectedEliteStageId";
	public const string SelectedEliteStagePage = "SelectedEliteStagePage";
	public const string SelectedStageDifficulty = "SelectedStageDifficulty";
	public const string UsedBuffItemList = "Used_Buff_Item_List";
	/// <summary>
	/// Ends in an underscore, like ArenaSeason and KaratPackage_Prefix, so a suffix can be appended
	/// to form a family of keys.
	/// </summary>
	public const string UsedArenaBuff = "UsedArenaBuff_";
	public const string CompletableQuestList = "CompletableQuestList";
	public const string SavedQuestInfo = "SavedQuestInfo";
	public const string SelectedTodayStageDifficulty = "SelectedTodayStageDifficulty";
	public const string MonsterWaveKeyFactor = "MonsterWaveKeyFactor";
	public const string MonsterWaveStageId = "MonsterWaveStageId";
	public const string ArenaKeyFactor = "ArenaKeyFactor";
	public const string UseLogFile = "UseLogFile";
	public const string LogFilePath = "LogFilePath";
	public const string NpcStrikerUseTime = "NpcStrikerUseTime";
	public const string AccountStrikerUseTime = "NpcStrikerUseTime";
	public const string OpenClassTypeScythe_03 = "OpenClassTypeScythe_03";
	public const string OpenShadowMage = "OpenClassTypeShadowMage";
	public const string OpenAssassin = "OpenClassTypeAssassin";
	public const string ServerRegion = "ServerRegion";
	public const string DailyQuest = "DailyQuest";
	public const string Mail = "Mail";
	public const string NewSkillIdList = "NewSkillIdList";
	public const string NewMasterSkillIdList = "NewMasterSkillIdList";
	public const string NewReceivedFriendList = "NewReceivedFriendList1";
	public const string LevelupPackage = "LevelupPackage";
	public const string InGameLevelup = "InGameLevelup";
	public const string MonthlyPackage = "MonthlyPackage";
	public const string LimitedPackagePeriod = "LimitedPackagePeriod";
	public const string LimitedPackageProductModel = "OldLimitedPackageProductModel";
	public const string GuildTowerList = "GuildTowerList";
	public const string GuildTowerLastUpdateTime = "GuildTowerLastUpdateTime";
	public const string ArenaRevengeList = "ArenaRevengeList";
    public const string ArenaSeason = "ArenaSeason_";

    public const string HideAvatarSetting = "HideAvatarSetting";
    public const string HideAwakeningLookSetting = "HideAwakeningLookSetting";
    public const string MissionNavigationSetting = "MissionNavigationSetting";
    public const string IsStrikerUsed = "IsStrikerUsed";
    public const string IsFastStartToolTipShown = "IsFastStartToolTipShown";

    public const string GuildShopList = "GuildShopList";
    public const string IsInventoryFull = "IsInventoryFull";
    public const string IsSocketMeteorFull = "IsSocketMeteorFull";
    public const string IsMonsterWaveTicketFull = "IsMonsterWaveTicketFull";
    public const string IsBoxKeyFull = "IsBoxKeyFull";
    public const string IsManufactureIngredientFull = "IsManufactureIngredientFull";

    public const string PushDataList = "PushDataList";
    public const string KaratPackage_Prefix = "KaratPackage_";
    public const string KaratPackage_Pet_PopTime = "KaratPackage_Pet_PopTime";
    public const string KaratPackage_Meteor_PopTime = "KaratPackage_Meteor_PopTime";
    public const string SummonsPackage_Pet_PopTime = "SummonsPackage_Pet_PopTime";
    public const string LocaleVersion = "LocaleVersion";
    public const string GuildWarSelectAttackerSaveTime = "GuildWarSelectAttackerSaveTime";

    public const string PhysicalOrdealTowerLastTryFloor = "PhysicalOrdealTowerLastTryFloor";
    public const string MagicalOrdealTowerLastTryFloor = "MagicalOrdealTowerLastTryFloor";
    public const string LastSelectedOrdealTower = "LastSelectedOrdealTower";
    public const string ActiveSkillMask = "ActiveSkillMask";
    public const string PassiveSkillMask = "PassiveSkillMask";
    public const string SkillSlotMask = "SkillSlotMask";
    public const string EventCustomizedState = "EventCustomizedState";
    public const string ForceTouchSetting = "ForceTouchSetting2";
    public const string LocalPushNoticeSetting = "LocalPushNoticeSetting";

    public const string FriendRequestDeleteDate = "FriendRequestDeleteDate";

    public const string LastMissionTab = "LastMissionTab";
    public const string ArenaRankChangePopup = "ArenaRankChangePopup";
    public const string TeamArenaRankChangePopup = "TeamArenaRankChangePopup";

    public const string ShopProductList = "ShopProductList";
    public const string AwakenTab = "AwakenTab";
    public const string DailyNormalKarat = "DailyNormalKarat";
    public const string DailyPremiumKarat = "DailyPremiumKarat";
    public const string LastPlayedCharacterId = "LastPlayedCharacterId";
    public const string LastTeamArenaLog = "LastTeamArenaLog";
    public const string TeamArenaState = "TeamArenaState";
    public const string LastTappedSuperSalePackage = "LastTappedSuperSalePackage";

    /// <summary>
    /// Required by the singleton base; there is nothing to set up because all data stays in
    /// PlayerPrefs.
    /// </summary>
    public override void Init()
    {

	}

	/// <summary>
	/// Reads the Base64 string under the character key, decodes it and binary-deserializes it back
	/// to T. A missing key gives an empty string from PlayerPrefs, so the method returns default(T)
	/// (null for classes, 0 for numbers) without decoding. Text that is not Base64, or bytes that
	/// are not a serialized T, make the decode, deserialize or cast throw.
	/// </summary>
	public T Get<T>(string key)
	{
		string str = PlayerPrefs.GetString(GetKeyWithCharacter(key));
		if (!string.IsNullOrEmpty(str))
		{
			BinaryFormatter bf = new BinaryFormatter();
			MemoryStream memStream = new MemoryStream(System.Convert.FromBase64String(str));
			return (T)bf.Deserialize(memStream);
		}
		return default(T);
	}

	/// <summary>
	/// The reverse of Get&lt;T&gt;: serializes data into a memory stream and stores its buffer as
	/// Base64 under the character key. BinaryFormatter throws if the object graph contains a type
	/// not marked serializable.
	/// </summary>
	public void Set<T>(string key, T data)
	{
		BinaryFormatter bf = new BinaryFormatter();
		MemoryStream memStream = new MemoryStream();

		bf.Serialize(memStream, data);
		PlayerPrefs.SetString(GetKeyWithCharacter(key), System.Convert.ToBase64String(memStream.GetBuffer()));
	}

	/// <summary>
	/// The overloads without a default rely on PlayerPrefs' own fallbacks: an empty string, 0 or 0f
	/// when the key is absent.
	/// </summary>
	public string GetString(string key)
	{
		return PlayerPrefs.GetString(GetKeyWithCharacter(key));
	}

	public string GetString(string key, string defaultValue)
	{
		return PlayerPrefs.GetString(GetKeyWithCharacter(key), defaultValue);
	}

	public int GetInt(string key)
	{
		return PlayerPrefs.GetInt(GetKeyWithCharacter(key));
	}

	public int GetInt(string key, int defaultValue)
	{
		return PlayerPrefs.GetInt(GetKeyWithCharacter(key), defaultValue);
	}

	public float GetFloat(string key)
	{
		return PlayerPrefs.GetFloat(GetKeyWithCharacter(key));
	}

	public float GetFloat(string key, float defaultValue)
	{
		return PlayerPrefs.GetFloat(GetKeyWithCharacter(key), defaultValue);
	}

	public void SetString(string key, string value)
	{
		PlayerPrefs.SetString(GetKeyWithCharacter(key), value);
	}

	public void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(GetKeyWithCharacter(key), value);
	}

	public void SetFloat(string key, float value)
	{
		PlayerPrefs.SetFloat(GetKeyWithCharacter(key), value);
	}

	/// <summary>
	/// Removes only the character-scoped entry. An account entry with the same key name survives
	/// unless no character is loaded, since both then share the "km;" form.
	/// </summary>
	public void Delete(string key)
	{
		PlayerPrefs.DeleteKey(GetKeyWithCharacter(key));
	}

	/// <summary>
	/// Checks the character key only, so it reports false for a value that was stored only through
	/// the *Account setters while a character is loaded.
	/// </summary>
	public bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(GetKeyWithCharacter(key));
	}

	/// <summary>
	/// Same decoding as Get&lt;T&gt;, but the key ignores the character, so every character of the
	/// account reads the same value.
	/// </summary>
	public T GetAccount<T>(string key)
	{
		string str = PlayerPrefs.GetString(GetKeyWithAccount(key));
		if (!string.IsNullOrEmpty(str))
		{
			BinaryFormatter bf = new BinaryFormatter();
			MemoryStream memStream = new MemoryStream(System.Convert.FromBase64String(str));
			return (T)bf.Deserialize(memStream);
		}
		return default(T);
	}

	/// <summary>
	/// Same encoding as Set&lt;T&gt;, written under the account key, where it overwrites what any
	/// character stored there.
	/// </summary>
	public void SetAccount<T>(string key, T data)
	{
		BinaryFormatter bf = new BinaryFormatter();
		MemoryStream memStream = new MemoryStream();

		bf.Serialize(memStream, data);
		PlayerPrefs.SetString(GetKeyWithAccount(key), System.Convert.ToBase64String(memStream.GetBuffer()));
	}

	public string GetStringAccount(string key)
	{
		return PlayerPrefs.GetString(GetKeyWithAccount(key));
	}

	public string GetStringAccount(string key, string defaultValue)
	{
		return PlayerPrefs.GetString(GetKeyWithAccount(key), defaultValue);
	}

	public int GetIntAccount(string key)
	{
		return PlayerPrefs.GetInt(GetKeyWithAccount(key));
	}

	public int GetIntAccount(string key, int defaultValue)
	{
		return PlayerPrefs.GetInt(GetKeyWithAccount(key), defaultValue);
	}

	public float GetFloatAccount(string key)
	{
		return PlayerPrefs.GetFloat(GetKeyWithAccount(key));
	}

	public float GetFloatAccount(string key, float defaultValue)
	{
		return PlayerPrefs.GetFloat(GetKeyWithAccount(key), defaultValue);
	}

	public void SetStringAccount(string key, string value)
	{
		PlayerPrefs.SetString(GetKeyWithAccount(key), value);
	}

	public void SetIntAccount(string key, int value)
	{
		PlayerPrefs.SetInt(GetKeyWithAccount(key), value);
	}

	public void SetFloatAccount(string key, float value)
	{
		PlayerPrefs.SetFloat(GetKeyWithAccount(key), value);
	}

	public bool HasKeyAccount(string key)
	{
		return PlayerPrefs.HasKey(GetKeyWithAccount(key));
	}

	/// <summary>
	/// No method here calls this, so changes reach disk only when a caller invokes it or
	/// PlayerPrefs saves on its own.
	/// </summary>
	public void Save()
	{
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Builds "&lt;characterId&gt;;&lt;key&gt;"; for example, id 1234 and "Mail" give "1234;Mail".
	/// With no current character it returns "km;&lt;key&gt;", the same string GetKeyWithAccount
	/// makes, so values written before a character is chosen land in account scope.
	/// </summary>
	private string GetKeyWithCharacter(string key)
	{
		if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo == null)
		{
			return "km;" + key;
		}
		else
		{
			return SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.id + ";" + key;
		}
		
	}

	/// <summary>
	/// Prefix does not depend on the character; "Mail" becomes "km;Mail".
	/// </summary>
	private string GetKeyWithAccount(string key)
	{
		return "km;" + key;
	}
}
