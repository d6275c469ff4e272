/*
 * Switches parts of the tutorial overlay on or off and passes the Next button to TutorialManager.
 * Each layout method sets all eight display parts, so it fully replaces the previous layout. The
 * input swallower collider is toggled only by its own two methods.
 */
using UnityEngine;

public class TutorialPrefabController : MonoBehaviour
{
    public UISprite DialogBG;
    public UISprite Instructor;
    public UISprite NextButton;
    public UISprite Shadow;
    public UISprite TitleBG;

    public UILabel InstructorLabel;
    public UILabel DialogueLabel;

    /// <summary>
    /// Pointer object; it is the one part every layout except HideAll turns on.
    /// </summary>
    public GameObject TouchPoint;

    public BoxCollider DefaultCollider;
    public BoxCollider TouchCollider;
    /// <summary>
    /// Only EnableInputSwallower and DisableInputSwallower toggle this; the layout methods leave it
    /// alone.
    /// </summary>
    public BoxCollider TouchSwallow;

    /// <summary>
    /// Moves the tutorial on to its next step in TutorialManager.
    /// </summary>
    public void OnNextClick()
    {

        SingletonMonoBehaviour<TutorialManager>.Instance.NextStep();
    }

    /// <summary>
    /// Hides all eight display parts, the pointer included.
    /// </summary>
    public void HideAll()
    {
    	DialogBG.gameObject.SetActive(false);
    	Instructor.gameObject.SetActive(false);
    	NextButton.gameObject.SetActive(false);
    	Shadow.gameObject.SetActive(false);
    	TitleBG.gameObject.SetActive(false);
    	InstructorLabel.gameObject.SetActive(false);
    	DialogueLabel.gameObject.SetActive(false);
    	TouchPoint.SetActive(false);
    }

    /// <summary>
    /// Leaves only the touch pointer visible.
    /// </summary>
    public void ShowOnlyPointer()
    {
    	DialogBG.gameObject.SetActive(false);
    	Instructor.gameObject.SetActive(false);
    	NextButton.gameObject.SetActive(false);
    	Shadow.gameObject.SetActive(false);
    	TitleBG.gameObject.SetActive(false);
    	InstructorLabel.gameObject.SetActive(false);
    	DialogueLabel.gameObject.SetActive(false);
    	TouchPoint.SetActive(true);
    }

    /// <summary>
    /// Pointer plus shadow, with dialog, instructor and title hidden.
    /// </summary>
    public void ShowPointerWithShadow()
    {
    	DialogBG.gameObject.SetActive(false);
    	Instructor.gameObject.SetActive(false);
    	NextButton.gameObject.SetActive(false);
    	Shadow.gameObject.SetActive(true);
    	TitleBG.gameObject.SetActive(false);
    	InstructorLabel.gameObject.SetActive(false);
    	DialogueLabel.gameObject.SetActive(false);
    	TouchPoint.SetActive(true);
    }

    public void EnableInputSwallower()
    {
        TouchSwallow.gameObject.SetActive(true);
    }

    public void DisableInputSwallower()
    {
        TouchSwallow.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows all eight display parts.
    /// </summary>
    public void ShowAll()
    {
        DialogBG.gameObject.SetActive(true);
        Instructor.gameObject.SetActive(true);
        NextButton.gameObject.SetActive(true);
        Shadow.gameObject.SetActive(true);
        TitleBG.gameObject.SetActive(true);
        InstructorLabel.gameObject.SetActive(true);
        DialogueLabel.gameObject.SetActive(true);
        TouchPoint.SetActive(true);
    }
}
