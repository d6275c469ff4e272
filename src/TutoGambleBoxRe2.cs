/*
 * Only loads the tutorial prefab, and on Remove records completion under its type name.
 */
using UnityEngine;

public class TutoGambleBoxRe2 : MonoBehaviour, ITutorial
{
	public void Init()
	{
		StartCoroutine(TutorialManager.Instance.LoadPrefab());
	}

	public void Remove()
	{
		TutorialManager.Instance.SetTutorialDone(this.GetType().ToString());
	}
}
