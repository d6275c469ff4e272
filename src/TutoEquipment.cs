/*
 * Equipment tutorial. Steps 4 and 6 read the controller around the wait for the Inventory screen.
 * step9 chooses a starter-weapon icon name from the current character class, marks the matching
 * item-list button as the only correct touch target and shows the pointer. Later steps switch
 * between pointer, pointer only and full overlay.
 */
using UnityEngine;

public class TutoEquipment : MonoBehaviour, ITutorial
{
	/// <summary>
	/// Starter weapon icon names; searchCloneObject matches them as substrings of each slot's
	/// sprite name.
	/// </summary>
	private const string WEAPON_BERSERKER		= "Eq_KS_001";
	private const string WEAPON_RIPPER			= "Eq_SK_001";
	private const string WEAPON_SCYTHE			= "Eq_SC_001";
	private const string WEAPON_SHADOWMAGE		= "Eq_SM_001";
	private const string WEAPON_ECLAIR			= "Eq_EC_001";
	
	private TutorialPrefabController tutorial;
	
	public void Init()
	{
		StartCoroutine(TutorialManager.Instance.LoadPrefab());
	}
	
	/// <summary>
	/// Picks the first UI button whose parent is named ItemList and whose ItemSlot sprite name
	/// contains the given text; when nothing matches, no target is set. Every UI_Button must have a
	/// parent, and any button under ItemList must carry an ItemSlot.
	/// </summary>
	void searchCloneObject(string spriteName)
	{
		GameObject[] gObjs = GameObject.FindGameObjectsWithTag("UI_Button");
		foreach(GameObject gObj in gObjs)
		{
			if(gObj.transform.parent.gameObject.name.Equals("ItemList") && gObj.GetComponent<ItemSlot>().iconPath.spriteName.Contains(spriteName))
			{
				TutorialManager.Instance.SetCorrectTouchTarget(gObj);
				break;
			}
		}
	}
	
	void step4()
	{
		tutorial = TutorialManager.Instance.currentPrefabController;
		tutorial.ShowPointerWithShadow();
	}
	
	void step5()
	{
		StartCoroutine(TutorialManager.Instance.WaitUntilLoadingComplete("Inventory"));
	}
	
	void step6()
	{
		tutorial = TutorialManager.Instance.currentPrefabController;
		tutorial.ShowAll();
	}
	
	void step9()
	{
		// Classes are paired in twos with a shared weapon: Ripper or Assassin, Berserker_01 or
		// DemonBlade, Scythe_03 or Scythe_01. ShadowMage and SideCharacter each map to their own
		// weapon. Any other class leaves the name empty.
		string spriteName = string.Empty;
		if(PlayerManager.Instance.currentCharacterInfo.classType == StaticData.ClassData.ClassType.Ripper ||
			PlayerManager.Instance.currentCharacterInfo.classType == StaticData.ClassData.ClassType.Assassin )
			spriteName = WEAPON_RIPPER;
		else if(PlayerManager.Instance.currentCharacterInfo.classType == StaticData.ClassData.ClassType.Berserker_01 ||
			PlayerManager.Instance.currentCharacterInfo.classType == StaticData.ClassData.ClassType.DemonBlade )
			spriteName = WEAPON_BERSERKER;
		else if(PlayerManager.Instance.currentCharacterInfo.classType == StaticData.ClassData.ClassType.Scythe_03 ||
			PlayerManager.Instance.currentCharacterInfo.classType == StaticData.ClassData.ClassType.Scythe_01 )
			spriteName = WEAPON_SCYTHE;
		else if(PlayerManager.Instance.currentCharacterInfo.classType == StaticData.ClassData.ClassType.ShadowMage)
			spriteName = WEAPON_SHADOWMAGE;
		else if(PlayerManager.Instance.currentCharacterInfo.classType == StaticData.ClassData.ClassType.SideCharacter)
			spriteName = WEAPON_ECLAIR;
		
		searchCloneObject(spriteName);
		tutorial.ShowPointerWithShadow();
	}
	
	void step10()
	{
		tutorial.ShowPointerWithShadow();
	}
	
	void step11()
	{
		tutorial.ShowAll();
	}
	
	void step15()
	{
		// Shows only the pointer, without the shadow that the other pointer steps use.
		tutorial.ShowOnlyPointer();
	}
	
	void step16()
	{
		tutorial.ShowAll();
	}
	
	public void Remove()
	{
		TutorialManager.Instance.SetTutorialDone(TutorialManager.EquipTutorial);
	}
}
