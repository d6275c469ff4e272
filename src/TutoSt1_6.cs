/*
 * Drives the stage 1-6 tutorial through step methods that each act on the shared overlay prefab
 * held by TutorialManager. Each step shows the pointer, shows or hides everything, or waits for a
 * named scene to finish loading. Two steps search the live UI for a tagged button and register it
 * as the only correct touch target: first a monster wave mode entry, then the stage icon whose
 * boss label reads "06". Some steps cache the overlay in the tutorial field and others reuse it,
 * so those later steps need an earlier step to have filled it.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Tutorial for stage 1-6; steps point at the monster wave mode, then the boss stage labelled "06",
/// then wait for the stage scene to load.
/// </summary>
public class TutoSt1_6 : MonoBehaviour, ITutorial
{

    /// <summary>
    /// Cached overlay controller; step11, step17 and step21 use it without refetching, and they
    /// throw if no earlier step assigned it.
    /// </summary>
    private TutorialPrefabController tutorial;

    /// <summary>
    /// Only buttons tagged "UI_Button" are searched, so the monster wave entry must already be
    /// instantiated and tagged; if none matches, no touch target is set.
    /// </summary>
    void searchCloneObject(){
        GameObject[] objTags = GameObject.FindGameObjectsWithTag("UI_Button");
        foreach (GameObject go in objTags){
            if(go.GetComponent<ModeListContents>() != null){
                    // The first monster wave entry wins; the break stops later duplicates from
                    // overriding it.
                    if(go.GetComponent<ModeListContents>().type == ModeListController.StageModeType.MONSTERWAVE){   
                        SingletonMonoBehaviour<TutorialManager>.Instance.SetCorrectTouchTarget(go);
                        break;
                    }
        
                }
        }
    }



    /// <summary>
    /// Sets the manager's step index to 26 before starting the wait for RG01_St06, so the index is
    /// already in place when that wait begins.
    /// </summary>
    public void RestartTutorialFromStep27(){
        SingletonMonoBehaviour<TutorialManager>.Instance.currentStep = 26;
        StartCoroutine(SingletonMonoBehaviour<TutorialManager>.Instance.WaitUntilLoadingComplete("RG01_St06"));
    }

    public void Init()
    {
        StartCoroutine(SingletonMonoBehaviour<TutorialManager>.Instance.LoadPrefab());
    }

    private void stepInventory()
    {
        tutorial = SingletonMonoBehaviour<TutorialManager>.Instance.currentPrefabController;
        tutorial.ShowPointerWithShadow();
    }

    private IEnumerator loadInventory()
    {
        yield return StartCoroutine(SingletonMonoBehaviour<TutorialManager>.Instance.WaitUntilLoadingComplete("Inventory"));
    }

    private void hideTutorial()
    {
        tutorial = SingletonMonoBehaviour<TutorialManager>.Instance.currentPrefabController;
        tutorial.HideAll();
        tutorial.gameObject.SetActive(false);
    }

    private IEnumerator stepLobby()
    {
        yield return StartCoroutine(SingletonMonoBehaviour<TutorialManager>.Instance.WaitUntilLoadingComplete("Lobby"));
    }

    private void step7()
    {
        tutorial = SingletonMonoBehaviour<TutorialManager>.Instance.currentPrefabController;
        tutorial.ShowPointerWithShadow();
        searchCloneObject();
    }

    private void step8()
    {
        StartCoroutine(SingletonMonoBehaviour<TutorialManager>.Instance.WaitUntilLoadingComplete("SelectStageMode"));
    }


    /// <summary>
    /// Hides the overlay, then advances the manager by one step after 0.1 seconds of scaled time;
    /// with Time.timeScale at 0 the wait never ends and NextStep is not called.
    /// </summary>
    private IEnumerator stepHideWait()
    {
        tutorial = SingletonMonoBehaviour<TutorialManager>.Instance.currentPrefabController;
        tutorial.HideAll();
        yield return new WaitForSeconds(0.1f);
        SingletonMonoBehaviour<TutorialManager>.Instance.NextStep();
    }
    
    private void step9()
    {
        tutorial = SingletonMonoBehaviour<TutorialManager>.Instance.currentPrefabController;
        tutorial.ShowPointerWithShadow();

        GameObject[] objTags = GameObject.FindGameObjectsWithTag("UI_Button");
        foreach (GameObject go in objTags)
        {
            if (go.GetComponent<StageListIconContents>() != null)
            {
                // The match is an exact string compare, so a label of "6" or " 06" is skipped; the
                // pointer is already shown even if no icon matches.
                if (go.GetComponent<StageListIconContents>().labelBossIndex.text.Equals("06"))
                {
                    SingletonMonoBehaviour<TutorialManager>.Instance.SetCorrectTouchTarget(go);
                    break;
                }

            }
        }
    }

    private IEnumerator stepWait()
    {
        yield return new WaitForSeconds(0.1f);
        SingletonMonoBehaviour<TutorialManager>.Instance.NextStep();
    }
    
    private void step11()
    {
        tutorial.ShowAll();
    }

    private void step17()
    {
        tutorial.ShowPointerWithShadow();
    }

    private void step19()
    {
        StartCoroutine(SingletonMonoBehaviour<TutorialManager>.Instance.WaitUntilLoadingComplete("RG01_St06"));
    }

    /// <summary>
    /// Refetches the controller before deactivating its object, and step21 reactivates that same
    /// cached object.
    /// </summary>
    private void step20()
    {
        tutorial = SingletonMonoBehaviour<TutorialManager>.Instance.currentPrefabController;
        tutorial.HideAll();
        tutorial.gameObject.SetActive(false);
    }

    private void step21()
    {
        tutorial.gameObject.SetActive(true);
        tutorial.ShowAll();
        tutorial.EnableInputSwallower();
    }
    
    public void Remove()
    {
        
    }
}
