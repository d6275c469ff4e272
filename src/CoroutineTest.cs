/*
 * Counts a label down from 5 once per second and then deactivates the object; pausing the app
 * stops the countdown and resuming restarts it from the last number shown.
 */
using UnityEngine;
using System.Collections;

public class CoroutineTest : MonoBehaviour
{
    public UILabel testLabel;

    private int time = 0;
    private Coroutine updateRoutine;

    void Start()
    {
        updateRoutine = StartCoroutine(updateLabel(5));
    }

    IEnumerator updateLabel(int i)
    {
        while (i > 0)
        {
            // Remembers the number on screen, so if the app pauses while 3 is shown, resuming
            // starts again at 3 for a full second.
            time = i;
            testLabel.text = i.ToString();
            yield return new WaitForSeconds(1f * Time.timeScale); // 1초 대기

            i--;
        }

        gameObject.SetActive(false);
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            if (updateRoutine != null)
            {
                StopCoroutine(updateRoutine);
            }
        }
        else
        {
            if (time > 0)
            {
                updateRoutine = StartCoroutine(updateLabel(time));
            }
        }
    }
}
