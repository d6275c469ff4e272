/*
 * Loads the tutorial prefab on Init and records completion under its own type name on Remove.
 */
using UnityEngine;

public class TutoArena2 : MonoBehaviour, ITutorial
{
	public void Init()
	{
		StartCoroutine(TutorialManager.Instance.LoadPrefab());
	}

	public void Remove()
	{
		SingletonMonoBehaviour<TutorialManager>.Instance.SetTutorialDone(GetType().ToString());
	}
}
