/*
 * One option button in the settings popup: it records which setting it belongs to and which value
 * it stands for, which the popup reads when loading and handling clicks.
 */
using UnityEngine;

public class PopupEnvironmentSettingWindowCheckBox : PopupWindow, IBackKeyResponse
{
    public enum CheckBoxValue
    {
        High,
        Middle,
        Low,
        On,
        Off,
    }
    public enum Environment
    {
        Graphic,
        BgSound,
        EffectSound,
        AllNotice,
        AllPushNotice,
        MissionNavigation,
        ForceTouch,
        ServerPushNotice,
        LocalPushNotice,
    }


    public PopupEnvironmentSettingWindowCheckBox.Environment environment;
    public PopupEnvironmentSettingWindowCheckBox.CheckBoxValue value;


	// Use this for initialization
	void Start ()
    {
        // Looks up the label from the value's name, so Middle reads key
        // "UI.EnvrionmentSetting.CheckBox.Value.Middle".
        base.GetComponentInChildren<UILabel>().text = Locale.Locale.Localize("UI.EnvrionmentSetting.CheckBox.Value." + value.ToString());
    }
	
    protected override void OnEnable()
    {
        PushStack();
    }

    void OnDisable()
    {
        RemoveStack();
    }

    public void PushStack()
    {
       
    }
    public void RemoveStack()
    {
        
    }
    #region IBackKeyResponse 멤버

    public void BackKeyResponse()
    {
    }

    #endregion
}
