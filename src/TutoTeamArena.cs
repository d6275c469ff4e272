/*
 * Guides the player from the mode list into arena mode. It loads the overlay prefab, points at the
 * ARENA mode entry and registers it as the correct touch. It then waits for the ArenaMode and
 * ArenaTeamOpponent scenes and marks the team arena tutorial done on removal.
 */
using UnityEngine;

public class TutoTeamArena : MonoBehaviour, ITutorial
{

    private TutorialPrefabController tutorial;

    public void Init()
    {
        StartCoroutine(SingletonMonoBehaviour<TutorialManager>.Instance.LoadPrefab());
    }
    void searchCloneObject(){
        GameObject[] objTags = GameObject.FindGameObjectsWithTag("UI_Button");
        foreach (GameObject go in objTags){
            if(go.GetComponent<ModeListContents>() != null){
                    if(go.GetComponent<ModeListContents>().type == ModeListController.StageModeType.ARENA){   
                        SingletonMonoBehaviour<TutorialManager>.Instance.SetCorrectTouchTarget(go);
                        break;
                    }
        
                }
        }
    }

     /// <summary>
     /// Fetches the controller and shows the pointer before searching, so the pointer is visible
     /// even when no ARENA button is tagged yet.
     /// </summary>
     private void step3()
    {
        tutorial = SingletonMonoBehaviour<TutorialManager>.Instance.currentPrefabController;
        tutorial.ShowPointerWithShadow();
        searchCloneObject();
    }

    private void step4()
    {
        StartCoroutine(SingletonMonoBehaviour<TutorialManager>.Instance.WaitUntilLoadingComplete("ArenaMode"));
    }

    
    private void step8()
    {
        tutorial = SingletonMonoBehaviour<TutorialManager>.Instance.currentPrefabController;
        tutorial.ShowPointerWithShadow();
    }


    /// <summary>
    /// The coroutine runs on this component, so it stops if this object is disabled or destroyed
    /// before ArenaTeamOpponent finishes loading.
    /// </summary>
    private void waitUntilArenaTeamOpponent()
    {
        StartCoroutine(SingletonMonoBehaviour<TutorialManager>.Instance.WaitUntilLoadingComplete("ArenaTeamOpponent"));
    }
    
    public void Remove()
    {
        SingletonMonoBehaviour<TutorialManager>.Instance.SetTutorialDone(TutorialManager.TeamArenaTutorial);
    }
}
