/*
 * Keeps the list of used buff item ids in player prefs as LitJson text under one key, through the
 * PlayerPrefsManager singleton. InitUsedBuffItemList resets that stored value and also clears the
 * UsedBefore flag on each buff item of the current character, so stored and in-memory state start
 * over together.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;


public class LocalDatabaseManager : SingletonMonoBehaviour<LocalDatabaseManager>
{

    public override void Init()
    {
		// Keeps this manager alive across scene loads, so the same instance serves every scene.
		DontDestroyOnLoad (gameObject);

    }

    #region Used_Buff_Item_List

    public void InitUsedBuffItemList()
    {
        SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetString("Used_Buff_Item_List", "{}");

        foreach ( var buffItem in PlayerManager.Instance.currentCharacterInfo.buffItemList)
        {
            buffItem.UsedBefore = false;
        }
    }

    public void SaveUsedBuffItemList(List<string> buffItemList)
    {
        SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetString("Used_Buff_Item_List", JsonMapper.ToJson(buffItemList));
    }
    
    public List<string> LoadUsedBuffItemList()
    {
        return JsonMapper.ToObject<List<string>>(SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetString("Used_Buff_Item_List", "{}"));
    }

    #endregion
}
