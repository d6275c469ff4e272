/*
 * Walks through a trophy and gamble box tutorial by switching the shared overlay between pointer
 * and full views, waiting for the GambleBox scene, and marking the trophy tutorial done on
 * removal. Only maoTrain5 and step5 fill the tutorial field; every other step reuses it and throws
 * if neither ran first.
 */
using UnityEngine;
using System.Collections;

public class TutoTrophy : MonoBehaviour, ITutorial
{

    private TutorialPrefabController tutorial;

    public void Init()
    {
        StartCoroutine(SingletonMonoBehaviour<TutorialManager>.Instance.LoadPrefab());
    }

    private void maoTrain5()
    {
        tutorial = SingletonMonoBehaviour<TutorialManager>.Instance.currentPrefabController;
        tutorial.ShowPointerWithShadow();
    }
    
    private void maoTrain6()
    {
        tutorial.ShowPointerWithShadow();
    }
    
        
    private void maoTrain7()
    {
        tutorial.ShowAll();
    }

    private void maoTrain11()
    {
        tutorial.ShowPointerWithShadow();
    }

    private void step0()
    {
        tutorial.ShowAll();
    }

    private void step3()
    {
        tutorial.ShowPointerWithShadow();
    }

    private void step4()
    {
        StartCoroutine(SingletonMonoBehaviour<TutorialManager>.Instance.WaitUntilLoadingComplete("GambleBox"));
    }   
    
    /// <summary>
    /// Only refreshes the cached controller after the GambleBox load; it shows nothing itself.
    /// </summary>
    private void step5()
    {
        tutorial = SingletonMonoBehaviour<TutorialManager>.Instance.currentPrefabController;
    }

    private void step12()
    {
        tutorial.ShowPointerWithShadow();
    }

    private void step13()
    {
        SingletonMonoBehaviour<TutorialManager>.Instance.NextStep();
    }

    /// <summary>
    /// Hides the overlay and disables DefaultCollider for 5 seconds of scaled time, then restores
    /// both; stopping this coroutine midway leaves the collider off until step19 turns it back on.
    /// </summary>
    private IEnumerator step14()
    {
        tutorial.HideAll();
        tutorial.DefaultCollider.gameObject.SetActive(false);
        yield return new WaitForSeconds(5f);
        tutorial.DefaultCollider.gameObject.SetActive(true);
        tutorial.ShowAll();
        
    }

    private void step19()
    {
        tutorial.HideAll();
        tutorial.DefaultCollider.gameObject.SetActive(true);
    }
    
    private void step20()
    {
        tutorial.ShowAll();
    }

    private void step23()
    {
        tutorial.ShowPointerWithShadow();
    }

    private void step24()
    {
        tutorial.ShowAll();
    }
    
    public void Remove()
    {
        SingletonMonoBehaviour<TutorialManager>.Instance.SetTutorialDone(TutorialManager.TrophyTutorial);
    }
}
