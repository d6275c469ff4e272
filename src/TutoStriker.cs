/*
 * Shows the overlay as a pointer to steer the striker choice or in full once a friend is picked,
 * and on removal marks the tutorial done under the literal key "TutoStriker".
 */
using UnityEngine;

public class TutoStriker : MonoBehaviour, ITutorial
{
    public void Init()
    {
        StartCoroutine(SingletonMonoBehaviour<TutorialManager>.Instance.LoadPrefab());
    }

    public void ForceToSelectStriker()
    {
        SingletonMonoBehaviour<TutorialManager>.Instance.currentPrefabController.ShowPointerWithShadow();
    }

    public void OnSelectFriend()
    {
        SingletonMonoBehaviour<TutorialManager>.Instance.currentPrefabController.ShowAll();
    }
    
    public void Remove()
    {
        SingletonMonoBehaviour<TutorialManager>.Instance.SetTutorialDone("TutoStriker");
    }
}
