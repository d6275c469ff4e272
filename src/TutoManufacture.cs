/*
 * Manufacture tutorial: the controller is read before and after the wait for the Manufacture
 * screen. step13 pauses the overlay for a while, and step17 opens a rate-app popup and advances.
 */
using UnityEngine;
using System.Collections;

public class TutoManufacture : MonoBehaviour, ITutorial
{
	private TutorialPrefabController tutorial;

	public void Init()
	{
		StartCoroutine(TutorialManager.Instance.LoadPrefab());
	}
	
	void step3()
	{
		tutorial = TutorialManager.Instance.currentPrefabController;
		tutorial.ShowPointerWithShadow();
	}

	void step4()
	{	
		StartCoroutine(TutorialManager.Instance.WaitUntilLoadingComplete("Manufacture"));
	}

	void step5()
	{
		tutorial = TutorialManager.Instance.currentPrefabController;
	}
	
	void step10()
	{
		tutorial.ShowPointerWithShadow();
	}

	IEnumerator step13()
	{
		tutorial.HideAll();
		// Hides the overlay and deactivates the default collider, then restores both after six
		// seconds of scaled game time.
		tutorial.DefaultCollider.gameObject.SetActive(false);
		yield return new WaitForSeconds(6);
		tutorial.DefaultCollider.gameObject.SetActive(true);
		tutorial.ShowAll();
	}

	void step16()
	{
		tutorial.gameObject.SetActive(false);
	}

	void step17()
	{
		// The popup type is set before the two-button popup is shown. The tutorial then advances
		// without waiting for a button press.
		UIManufactureManager.Instance.popupType = UIManufactureManager.PopupType.RateApp;
		Popup.ShowPopup(
			Popup.PopupSetType.TwoButton,
			"Root Panel",
			500,
			300,
			Locale.Locale.Localize("UI.Manufacture.Rate"),
			100
			);
		TutorialManager.Instance.NextStep();
	}

	public void Remove()
	{
		TutorialManager.Instance.SetTutorialDone(TutorialManager.ManufactureTutorial);
	}
}
