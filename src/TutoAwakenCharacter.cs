/*
 * Loads the awaken-character tutorial prefab and caches its controller in step8 to show the
 * pointer. Step9 reveals everything through that cached controller, so it needs step8 first.
 * Remove records completion under AwakenCharacterTutorial.
 */
using UnityEngine;

public class TutoAwakenCharacter : MonoBehaviour, ITutorial 
{
	private TutorialPrefabController tutorial;
	
	public void Init()
	{
		StartCoroutine(TutorialManager.Instance.LoadPrefab());
	}

	private void step8()
	{
		tutorial = SingletonMonoBehaviour<TutorialManager>.Instance.currentPrefabController;
		tutorial.ShowPointerWithShadow();
	}
	
	private void step9()
	{
		tutorial.ShowAll();
	}

	public void Remove()
	{
		SingletonMonoBehaviour<TutorialManager>.Instance.SetTutorialDone(TutorialManager.AwakenCharacterTutorial);
	}
}
