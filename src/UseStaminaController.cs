/*
 * Manages four stamina-use toggles numbered 1 to 4, where the number after "_" in each toggle's
 * name is its 1-based position in useStaminaList. OnSetUseStaminaToggle enables the open options
 * and selects one. When the player turns a toggle on, OnSelectUseStaminaToggle saves the choice in
 * UISelectStageModeManager and rebuilds the toggles through it. OnClickButtonEvent shows a tooltip
 * for the clicked option, and OnSetStaminaCnt writes the cost of each multiple.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UseStaminaController : MonoBehaviour {
    /// <summary>
    /// Names must equal the toggle GameObject names, because Enum.Parse throws on any other name.
    /// </summary>
    public enum ButtonType {
        ToggleUseStamina_1,
        ToggleUseStamina_2,
        ToggleUseStamina_3,
        ToggleUseStamina_4,
    }

    public GameObject useStaminaTooltip;

    public List<UIToggle> useStaminaList = new List<UIToggle>();
    public List<UILabel> labelStaminaCntList = new List<UILabel>();

    [HideInInspector]
    public int selectedUseStaminaIndex;

    [HideInInspector]
    public List<int> openUseStaminaIndex;

    void Start() {
        selectedUseStaminaIndex = 1;

        // Every toggle's change event calls OnSelectUseStaminaToggle.
        foreach (var toggle in useStaminaList) {
            EventDelegate ed = new EventDelegate(OnSelectUseStaminaToggle);
            EventDelegate.Add(toggle.onChange, ed);
        }
    }
    
    public void OnClickButtonEvent(GameObject _go) {
        if (!_go.GetComponent<UISoundController>()) {
            _go.AddComponent<UISoundController>();
        }
        _go.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        _go.GetComponent<UISoundController>().Play();

        switch ((ButtonType)Enum.Parse(typeof(ButtonType), _go.name)) {
            case ButtonType.ToggleUseStamina_1:
            case ButtonType.ToggleUseStamina_2:
            case ButtonType.ToggleUseStamina_3:
            case ButtonType.ToggleUseStamina_4:
            string[] sliceIndex = _go.name.Split('_');
            OnShowUseStaminaTooltip(sliceIndex[1]);
            break;
        }
    }

    /// <summary>
    /// The active sprite's visibility doubles as the enabled flag that OnSelectUseStaminaToggle
    /// reads.
    /// </summary>
    void OnSetUseStaminaButton(UIToggle _toggle , bool _isEnabled) {
        UIButton enableButton =_toggle.gameObject.GetComponent<UIButton>();
        enableButton.SetState(UIButtonColor.State.Normal, false);
        enableButton.normalSprite = _isEnabled ?    "icon_stamina_01" : "icon_stamina_01_Dim";

        _toggle.gameObject.GetComponentInChildren<UILabel>().color = _isEnabled ?   Color.white    : Color.gray;
        _toggle.gameObject.GetComponentInChildren<UILabel>().applyGradient = _isEnabled ?   true    : false;

        _toggle.activeSprite.gameObject.SetActive(_isEnabled);
    }

    public void OnSetUseStaminaToggle(List<int> _openUseStaminaIndex) {
        foreach (var toggle in useStaminaList) {
            OnSetUseStaminaButton(toggle, false);            
        }

        // Without the booster, only option 1 is open and selected, and the passed list is ignored.
        if (!SingletonMonoBehaviour<AccountManager>.Instance.nmBooster) {
            OnSetUseStaminaButton(useStaminaList[0], true);
            useStaminaList[0].value= true;
            openUseStaminaIndex = new List<int>();
            openUseStaminaIndex.Add(1);

            selectedUseStaminaIndex = 1;
            return;
        }

        selectedUseStaminaIndex = SingletonMonoBehaviour<UISelectStageModeManager>.Instance.selectedUseStaminaIndex;

        openUseStaminaIndex = new List<int>();
        openUseStaminaIndex.AddRange(_openUseStaminaIndex);

        // A stored choice that is not open falls back to option 1; for example, a stored 3 with
        // open list 1, 2 gives 1.
        if(openUseStaminaIndex.Contains(selectedUseStaminaIndex) == false)
        {
            selectedUseStaminaIndex = 1;
        }

        foreach (var index in openUseStaminaIndex) {
            OnSetUseStaminaButton(useStaminaList[index - 1], true);
        }

        useStaminaList[selectedUseStaminaIndex - 1].value = true;
    }

    void OnSelectUseStaminaToggle() {
        // Reacts only to a toggle turning on; turning one off does nothing.
        if (UIToggle.current.value) {
            string[] sliceIndex = UIToggle.current.name.Split('_');

            // An enabled toggle commits the choice and rebuilds through the manager's controller.
            // A disabled toggle instead re-selects the previous one, undoing the click.
            if (UIToggle.current.activeSprite.gameObject.activeSelf) {
                selectedUseStaminaIndex = System.Convert.ToInt32(sliceIndex[1]);
                SingletonMonoBehaviour<UISelectStageModeManager>.Instance.selectedUseStaminaIndex = selectedUseStaminaIndex;

                SingletonMonoBehaviour<UISelectStageModeManager>.Instance.UseStaminaController.OnSetUseStaminaToggle(SingletonMonoBehaviour<UISelectStageModeManager>.Instance.openUseStaminaIndex);
                // The stage popup's stamina count is refreshed only while the popup is visible.
                if (SingletonMonoBehaviour<UISelectStageModeManager>.Instance.PopupSelectStage.gameObject.activeSelf) {
                    SingletonMonoBehaviour<UISelectStageModeManager>.Instance.PopupSelectStage.OnSetStaminaCnt(selectedUseStaminaIndex);
                }
            }
            else {
                useStaminaList[selectedUseStaminaIndex - 1].value = true;
            }

        }
    }

    /// <summary>
    /// Label i shows the count times i+1, so a count of 6 gives 6, 12, 18 and 24.
    /// </summary>
    public void OnSetStaminaCnt(int _cnt) {
        for (int i = 0, max = labelStaminaCntList.Count; i < max; i++) {
            labelStaminaCntList[i].text = (_cnt * (i + 1)).ToString();
        }
    }

    void OnShowUseStaminaTooltip(string _index) {
        useStaminaTooltip.SetActive(true);
        int index;
        // A name suffix that does not parse leaves index 0, which no open list holds, so the
        // closed text is shown.
        int.TryParse(_index, out index);
        useStaminaTooltip.GetComponentInChildren<UILabel>().text = openUseStaminaIndex.Contains(index) ? Locale.Locale.Localize("UI.SelectStage.UseStamina_" + _index) : Locale.Locale.Localize("UI.SelectStage.CloseUseStamina_" + _index);
    }

    public void OnCloseUseStaminaTooltip() {
        // Clears and hides the tooltip only if it is showing.
        if (useStaminaTooltip.activeSelf) {
            useStaminaTooltip.GetComponentInChildren<UILabel>().text = string.Empty; 
            useStaminaTooltip.SetActive(false);
        }        
    }
}
