/*
 * Popup that compares the enhance target and the material in two tooltips. Init takes both from
 * UIEnhanceManager according to the tab, hides any tooltip whose data is null, and titles each
 * visible one with a key built from the tab name. The private helpers format signed deltas and
 * item grades as bracketed color tags.
 */
using UnityEngine;
using System.Text;
using StaticData;
using Lobby.Inventory;
using Locale;

public class PopupEnhanceItemfunc : PopupWindow
{
    public EquipItemTooltip enhanceTargetTooltip;
    public EquipItemTooltip enhanceMaterialtooltip;

    Lobby.Inventory.SlotData enhanceTargetSlotData;
    Lobby.Inventory.SlotData enhanceMaterialSlotData;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
    void OnHide()
    {
        Hide();
    }

    public void Init()
    {
        // Both are reset first, so an earlier call cannot leave stale data in a tooltip.
        enhanceTargetSlotData = null;
        enhanceMaterialSlotData = null;

        StringBuilder buffer = new StringBuilder();
        // Succession swaps the roles: the selected material becomes the target and the selected
        // item becomes the material.
        if (SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType == UIEnhanceManager.TabMenuType.EnhanceSuccession)
        {
            enhanceTargetSlotData = SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedMaterialData;
            enhanceMaterialSlotData = SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedItemData;
        }
        else
        {
            enhanceTargetSlotData = SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedItemData;
            enhanceMaterialSlotData = SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedMaterialData;
        }

        //Target Tooltip
        enhanceTargetTooltip.gameObject.SetActive(enhanceTargetSlotData != null);
        if (enhanceTargetTooltip.gameObject.activeSelf)
        {
            // The key becomes "UI.Enhance.<tab>Target", so the Enhance tab gives
            // "UI.Enhance.EnhanceTarget".
            buffer.Length = 0;
            buffer.Append("UI.Enhance.");
            buffer.Append(SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType);
            buffer.Append("Target");
            enhanceTargetTooltip.TooltipTitle =  Locale.Locale.Localize(buffer.ToString());
            enhanceTargetTooltip.OnSetData(enhanceTargetSlotData);
        }

        //Material Tooltip
        enhanceMaterialtooltip.gameObject.SetActive(enhanceMaterialSlotData != null);
        if (enhanceMaterialtooltip.gameObject.activeSelf)
        {
            // Same scheme with a "Material" suffix, such as "UI.Enhance.EnhanceMaterial".
            buffer.Length = 0;
            buffer.Append("UI.Enhance.");
            buffer.Append(SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType);
            buffer.Append("Material");
            enhanceMaterialtooltip.TooltipTitle =  Locale.Locale.Localize(buffer.ToString());
            enhanceMaterialtooltip.OnSetData(enhanceMaterialSlotData);
        }
    }

    private string GetDeltaValue(float _value)
    {
        // Zero gives an empty string. 12.7 gives "[33ccff] (+12)", and -3.2 floors to -4, giving
        // "[FF0000] (-4)".
        string txtColorValue = _value == 0 ? string.Empty : GetColorValue(_value > 0) + Mathf.FloorToInt(_value) + ")";
        return txtColorValue;
    }

    private string GetColorValue(bool _isPositive)
    {
        string txtColorValue = _isPositive ? "[33ccff] (+" : "[FF0000] (";
        return txtColorValue;
    }

    private string GetColorItemGrade(ItemData.ItemGrade _grade)
    {
        string color = "[FFFFFF]";
        // Low and any grade without its own case map to white.
        switch (_grade)
        {
            case ItemData.ItemGrade.Low:
                color = "[FFFFFF]";
                break;
            case ItemData.ItemGrade.Middle:
                color = "[05c700]";
                break;
            case ItemData.ItemGrade.High:
                color = "[006fc7]";
                break;
            case ItemData.ItemGrade.Rare:
                color = "[8b00d7]";
                break;
            case ItemData.ItemGrade.Legendary:
                color = "[c6450d]";
                break;
            default:
                color = "[FFFFFF]";
                break;
        }
        return color;
    }

    private float GetNullCheckValue(float _value)
    {
        float value = _value.ToString() == null || _value.ToString() == string.Empty ? 0 : _value;
        return value;
    }
}
