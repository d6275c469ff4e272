/*
 * Steers the player through two menu screens to the tower trial list. It points at the MONSTERWAVE
 * mode entry, waits for ChallengeMode, points again, waits for SelectTowerTrial, then shows the
 * full overlay. On removal it marks the tower trial tutorial done.
 */
using UnityEngine;

public class TutoTowerTrial : MonoBehaviour, ITutorial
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
                    if(go.GetComponent<ModeListContents>().type == ModeListController.StageModeType.MONSTERWAVE){   
                        SingletonMonoBehaviour<TutorialManager>.Instance.SetCorrectTouchTarget(go);
                        break;
                    }
        
                }
        }
    }

    /// <summary>
    /// Here the touch target is registered before the controller is fetched and the pointer shown;
    /// the search does not use the tutorial field, so this order does not change which button is
    /// chosen.
    /// </summary>
    private void step2()
    {
        searchCloneObject();
        tutorial = SingletonMonoBehaviour<TutorialManager>.Instance.currentPrefabController;
        tutorial.ShowPointerWithShadow();
    }

    private void step3()
    {
        StartCoroutine(SingletonMonoBehaviour<TutorialManager>.Instance.WaitUntilLoadingComplete("ChallengeMode"));
    }

    private void step4()
    {
        tutorial = SingletonMonoBehaviour<TutorialManager>.Instance.currentPrefabController;
        tutorial.ShowPointerWithShadow();
    }

    private void step5()
    {
        StartCoroutine(SingletonMonoBehaviour<TutorialManager>.Instance.WaitUntilLoadingComplete("SelectTowerTrial"));
    }

    /// <summary>
    /// Refetches the controller before ShowAll, as step4 does, so it does not depend on the value
    /// cached before the scene waits.
    /// </summary>
    private void step6()
    {
        tutorial = SingletonMonoBehaviour<TutorialManager>.Instance.currentPrefabController;
        tutorial.ShowAll();
    }
    
    public void Remove()
    {
        SingletonMonoBehaviour<TutorialManager>.Instance.SetTutorialDone(TutorialManager.TowerTrialTutorial);
    }
}
