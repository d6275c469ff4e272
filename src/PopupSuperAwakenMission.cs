/*
 * Super-awakening tab of the awaken popup. It subscribes to its parent's tabUpdated event while
 * enabled. When the tab is selected, it either requests the mission list for eligible classes or
 * shows a "to be updated" notice. Mission data arrives through OnSetData, which also fills the
 * class icon and label. A result at a super-awakened class type replaces this popup with a success
 * panel.
 */
using UnityEngine;

using System.Collections.Generic;

public class PopupSuperAwakenMission : PopupAwakenBase
{
	public UISprite characterIcon;

	public UILabel characterClassLabel;

    [SerializeField]
    private PopupAwakenBase parent;

    [SerializeField]
    private GameObject superAwaken;

	/// <summary>
	/// Subscribing and unsubscribing here pair up, so a disabled popup never reacts to tab changes.
	/// </summary>
	void OnEnable()
    {
        parent.tabUpdated += tabUpdated;
    }

    void OnDisable()
    {
        parent.tabUpdated -= tabUpdated;
    }

	public void SuperAwakenCharacter()
	{
		SingletonMonoBehaviour<AwakeningManager>.Instance.RequestSuperAwakenCharacter();
	}

	public override void OnSetData(List<AwakenQuest> list)
	{
		base.OnSetData(list);

        System.Text.StringBuilder buffer = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
        
        buffer.Length = 0;
        // Builds the locale key "UI.Class.Super.Awaken.<base class name>".
        buffer.Append("UI.Class.Super.Awaken.");
        buffer.Append(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classData.GetBaseClassTypeName());
        
        characterIcon.spriteName = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classData.ingameSpriteName;
		characterClassLabel.text = Locale.Locale.Localize(buffer.ToString());
	}

	public override void OnAwakenResult(StaticData.ClassData.ClassType classType)
    {
        // Relies on enum order: only values at or above ClassType_Super_Awakening_Base count as a
        // super-awaken result.
        if (classType >= StaticData.ClassData.ClassType.ClassType_Super_Awakening_Base)
        {
			GameObject preSwakenSuccessPopup = Instantiate(Resources.Load("UI/13.Panel_AwakenSuccess")) as GameObject;
			GameObject panel = GameObject.Find("Root Panel");
			AwakenSuccessController controller = preSwakenSuccessPopup.GetComponent<AwakenSuccessController>();

			// Reparenting keeps the world transform, so local position and scale are reset to
			// place the panel at the Root Panel origin at unit scale.
			controller.transform.parent = panel.transform;
			controller.transform.localPosition = Vector3.zero;
			controller.transform.localScale = Vector3.one;
            controller.gameObject.SetActive(true);
			controller.Init(AwakenSuccessController.AwakenType.SuperAwaken);

			// Removed at once, so it cannot handle further callbacks or tab events.
			DestroyImmediate(this.gameObject);
        }
	}

	public override void OnPressedButtonMissionCompleteAll()
	{
		SingletonMonoBehaviour<AwakeningManager>.Instance.RequestSuperAwakeningMissionCompleteAll();
	}

    void tabUpdated(AwakenTabType type)
    {
        if (type == AwakenTabType.SuperAwaken)
        {
			StaticData.ClassData.ClassType selectClassType = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classType;

			// The listed classes can take the super-awakening missions. Every other class gets the
			// notice instead.
			if ((selectClassType == StaticData.ClassData.ClassType.Normal) ||
                (selectClassType == StaticData.ClassData.ClassType.GradiberserkerAwakening) ||
                (selectClassType == StaticData.ClassData.ClassType.DemonBlade) ||
                (selectClassType == StaticData.ClassData.ClassType.DemonBladeAwakening) ||
                (selectClassType == StaticData.ClassData.ClassType.BurstBreaker) ||
                (selectClassType == StaticData.ClassData.ClassType.BurstBreakerAwakening) ||
                (selectClassType == StaticData.ClassData.ClassType.Assassin) ||
                (selectClassType == StaticData.ClassData.ClassType.AssassinAwakening) ||
                (selectClassType == StaticData.ClassData.ClassType.Ripper) ||
                (selectClassType == StaticData.ClassData.ClassType.RipperAwakening) ||
                (selectClassType == StaticData.ClassData.ClassType.Scythe_01) ||
                (selectClassType == StaticData.ClassData.ClassType.Scythe_01Awakening) ||
                (selectClassType == StaticData.ClassData.ClassType.Scythe_03) ||
                (selectClassType == StaticData.ClassData.ClassType.Scythe_03Awakening))
            {
                superAwaken.SetActive(true);
                // Clears the grid before the new list request, so old quests are not shown
                // alongside it.
                awakenQuestListController.OnResetGrid();
                SingletonMonoBehaviour<AwakeningManager>.Instance.RequestSuperAwakeningMissionList();
            }
            else
            {
                superAwaken.SetActive(false);
                toBeUpdated.SetActive(true);
                
                string classTypeString = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classTypeString;
                
                // Replace removes every occurrence, so "XAwakening" gives the key "UI.Class.X".
                if (classTypeString.Contains("Awakening")) classTypeString = classTypeString.Replace("Awakening", string.Empty);
                
                toBeUpdatedLabel.text = string.Format(Locale.Locale.Localize("UI.Lobby.SuperAwaken.ToBeUpdated"), Locale.Locale.Localize("UI.Class." + classTypeString));
            }
        }
        else
        {
            // Other tabs only hide this section; toBeUpdated is left as it was.
            superAwaken.SetActive(false);
            return;
        }
    }

    public void PushStack()
    {
    }

    public void RemoveStack()
    {
    }

    /// <summary>
    /// Empty override: the back key does nothing while this popup handles it.
    /// </summary>
    public override void BackKeyResponse()
    {
    }
}
