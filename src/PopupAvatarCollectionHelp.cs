/*
 * Help popup for avatar collections. Start takes the final collection status for the body, weapon
 * and accessory parts and writes up to two stat names for each into labels 0–1, 2–3 and 4–5. The
 * popup is on BackKeyManager's stack while enabled, and the back key hides it.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class PopupAvatarCollectionHelp : MonoBehaviour, IBackKeyResponse
{
    public List<UILabel> labels;

    void Hide()
    {
        gameObject.SetActive(false);
    }

    void Start()
    {
        List<StaticData.AvatarCollectionData.CollectionStatus> dataList = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.avatarCollectionData[StaticData.ItemData.Equip.PartType.AVATAR_BODY.ToString()].CollectionStatusList;
        // Uses the last entry of each status list, so an empty list throws.
        FillData(0, dataList[dataList.Count - 1].Status);

        dataList = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.avatarCollectionData[StaticData.ItemData.Equip.PartType.AVATAR_WEAPON.ToString()].CollectionStatusList;
        FillData(2, dataList[dataList.Count - 1].Status);

        dataList = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.avatarCollectionData[StaticData.ItemData.Equip.PartType.AVATAR_ACCESSORY.ToString()].CollectionStatusList;
        FillData(4, dataList[dataList.Count - 1].Status);
    }

    void FillData(int startIndex, StaticData.ClassData.Status status)
    {
        int count = 0;
        System.Type type = typeof(StaticData.ClassData.Status);
        // Reflection walks the public fields of Status, and .NET does not guarantee their order.
        // Each value is unboxed as float, so a field of any other type would throw.
        foreach (System.Reflection.FieldInfo property in type.GetFields())
        {
            // FieldInfo.ToString gives the type name, a space, then the field name, so
            // typeArray[1] is the field name that completes the "UI.Status." key.
            string[] typeArray = property.ToString().Split(' ');
            float value = (float)property.GetValue(status);
            if (value > 0f)
            {
                labels[startIndex++].text = Locale.Locale.Localize("UI.Status." + typeArray[1]);
                // Stops after the second positive field, so each part fills at most two labels.
                if (++count > 1)
                    break;
            }
        }
    }

    void OnEnable()
    {
        PushStack();
    }

    void OnDisable()
    {
        RemoveStack();
    }

    public void PushStack()
    {
        SingletonMonoBehaviour<BackKeyManager>.Instance.PushPopup(this);
    }
    public void RemoveStack()
    {
        // Removes this popup only when BackKeyManager is initialized.
        if (SingletonMonoBehaviour<BackKeyManager>.IsInit)
        {
            SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup(this);
        }
    }
    
    public void BackKeyResponse()
    {
        Hide();
    }
}
