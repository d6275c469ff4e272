/*
 * Sets up one button in a superior-part selection popup according to its GameObject name, and on
 * click passes the choice to UICombineManager and requests the needed materials. RANDOM selects no
 * part, MAX_LEVEL shows a level range and requests a level upgrade, and any other name must be a
 * PartType member and requests a part change. The label text is filled only on the first enable.
 */
using Locale;
using StaticData;
using static StaticData.ItemData;
using static StaticData.ItemData.Equip;
using UnityEngine;

public class SelectSuperiorPartButtonController : MonoBehaviour
{
    private PartType selectedPart;
    private bool isOpen;

    void Start()
    {
        if (gameObject.GetComponent<UIDragScrollView>() == null)
        {
            // Adding UIDragScrollView lets a drag that starts on the button scroll the NGUI scroll
            // view containing it.
            gameObject.AddComponent<UIDragScrollView>();
        }
    }

    void OnEnable()
    {
        if (gameObject.name == "RANDOM")
        {
            // Done before the isOpen guard so that the new icon mirrors the scene's IconNew_4
            // sprite on every enable.
            transform.FindChild("IconNew_RandomSuperior").GetComponent<UISprite>().enabled = GameObject.Find("IconNew_4").GetComponent<UISprite>().enabled;
        }

        // 랜덤 업그레이드는 파트를 구분하지 않기 때문에 한번만 세팅 해주면 된다.
        if (isOpen)
        {
            return;
        }

        UILabel label = gameObject.GetComponentInChildren<UILabel>();

        if (label == null)
        {
            return;
        }

        if (gameObject.name == "RANDOM")
        {
            selectedPart = PartType.NONE;
            label.text = Locale.Locale.Localize("UI.Combine.RANDOM");
        }
        else if (gameObject.name == "MAX_LEVEL")
        {
            label.text = string.Empty;

            UILabel[] maxLevelLabel = gameObject.GetComponentsInChildren<UILabel>();
            
            foreach (UILabel l in maxLevelLabel)
            {
                if (l.name == "Label_PrevLevel")
                {
                    // With a level constant N, the labels read N-5 and N through the localized
                    // level format.
                    l.text = string.Format(Locale.Locale.Localize("UI.Common.Level"), (Constants.OPEN_COMBINE_UPGRADE_LEGENDARY_LEVEL - 5).ToString());
                }
                else if (l.name == "Label_NextLevel")
                {
                    l.text = string.Format(Locale.Locale.Localize("UI.Common.Level"), Constants.OPEN_COMBINE_UPGRADE_LEGENDARY_LEVEL.ToString());
                }
            }
        }
        else
        {
            // Enum.Parse throws an ArgumentException if the object name is not a PartType member.
            selectedPart = (PartType)System.Enum.Parse(typeof(PartType), gameObject.name);

            string partName = Locale.Locale.Localize("UI.Part." + selectedPart.ToString());
            label.text = string.Format(Locale.Locale.Localize("UI.Combine.SuperiorPart"), partName);
        }

        isOpen = true;
    }

    void OnClick()
    {
        // Does nothing until UICombineManager is initialised, and hides the selection popup before
        // sending the request.
        if (UICombineManager.IsInit)
        {
            UICombineManager.Instance.PopupCombineSelectSuperiorPart.SetActive(false);

            if (gameObject.name == "MAX_LEVEL")
            {
                // 서버에 필요 재료 리스트 요청.
                UICombineManager.Instance.GetCombineMaterialList(InventoryManager.CombineType.LEVEL_UPGRADE, ItemGrade.Superior);
                // MAX_LEVEL sends a LEVEL_UPGRADE request and leaves isSuperiorRandom and
                // superiorPartType unchanged.
                UICombineManager.Instance.OnSelectSuperiorMaxLevel();
            }
            else
            {
                UICombineManager.Instance.isSuperiorRandom = gameObject.name == "RANDOM" ? true : false;
                // For RANDOM this stores the int value of PartType.NONE.
                UICombineManager.Instance.superiorPartType = (int)selectedPart;

                // 서버에 필요 재료 리스트 요청.
                UICombineManager.Instance.GetCombineMaterialList(InventoryManager.CombineType.CHANGE_PART, ItemGrade.Superior);
            }
        }
    }
}
