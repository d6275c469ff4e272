/*
 * Plays the received stamp on one day cell of the attendance popups. ShowIconReceived hides the
 * mark, waits the delay, then shows it at scale 5 and bounces it down to 1 over 0.3 s; callers
 * must run it with StartCoroutine.
 */
#region

using System.Collections;
using UnityEngine;

#endregion

public class ReturnAccountRewardContents : MonoBehaviour
{
    public UISprite received;
    public UISprite selected;
    public UIGrid grid;

    public IEnumerator ShowIconReceived(float delay)
    {
        received.gameObject.SetActive(false);

        yield return new WaitForSeconds(delay);

        received.gameObject.SetActive(true);
        received.transform.localScale = new Vector3(5, 5, 1);
        var tween = TweenScale.Begin(received.gameObject, 0.3f, Vector3.one);
        tween.method = UITweener.Method.BounceIn;
    }
}
