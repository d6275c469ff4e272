/*
 * Loads the tutorial prefab. ForceToSelectReidentify shows the pointer with shadow,
 * OnSelectReidentify shows the full overlay, and Remove records completion under the type name.
 */
using UnityEngine;

public class TutoIdentificationAndValuation : MonoBehaviour, ITutorial
{
	public void Init()
	{
		StartCoroutine(TutorialManager.Instance.LoadPrefab());
	}

	public void ForceToSelectReidentify()
	{
		TutorialManager.Instance.currentPrefabController.ShowPointerWithShadow();
	}
	
	public void OnSelectReidentify()
	{
		TutorialManager.Instance.currentPrefabController.ShowAll();
	}

	public void Remove()
	{
		TutorialManager.Instance.SetTutorialDone(this.GetType().ToString());
	}
}
