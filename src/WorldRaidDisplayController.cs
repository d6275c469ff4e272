/*
 * Sets the world raid boss icon from the ranking sequence. When more than 36000 × 1000 ms (10
 * hours) remain in the season, it shows the boss title; otherwise it runs an H:MM:SS countdown
 * that deactivates the whole object when time runs out.
 */
using System;
using KritikaMobile.Network.Model;
using UnityEngine;
using System.Collections;
using System.Text;

public class WorldRaidDisplayController : MonoBehaviour
{
    public UISprite iconBoss;
    public GameObject titleBoss;

    public UILabel timeLeft;

    DateTime expireDate;

    long remainTime;

    public void OnSetData( WRRankingInfoModel _data )
    {
        enabled = false;
        int currentSequenec = _data.sequence;
        iconBoss.spriteName = "bosslobby_WR_St0" + currentSequenec;
        iconBoss.MakePixelPerfect();

        titleBoss.SetActive(_data.seasonFinishTime > 36000 * 1000 );

        if ( !titleBoss.activeSelf )
        {
            remainTime = _data.seasonFinishTime;
            TimeSpan remain = TimeSpan.FromMilliseconds(remainTime);
            timeLeft.text = GetTimerStr(remain);

            // Stops any earlier countdown so that repeated calls do not run two timers.
            StopAllCoroutines();
            StartCoroutine(ActivatedTimer());
        }
    }

    /// <summary>
    /// Each step subtracts one second, redraws the label, waits a second and then starts the next
    /// step as a new coroutine. At zero or below, the object is deactivated.
    /// </summary>
    IEnumerator ActivatedTimer()
    {
        remainTime -= 1000;
        if (remainTime > 0)
        {

            TimeSpan remain = TimeSpan.FromMilliseconds(remainTime);
            timeLeft.text = GetTimerStr(remain);

            yield return new WaitForSeconds(1.0f);

            StartCoroutine(ActivatedTimer());
        }
        else
        {
            gameObject.SetActive( false );
        }
    }

    /// <summary>
    /// Uses only the Hours, Minutes and Seconds components, so 3,723,000 ms gives "1:02:03".
    /// </summary>
    string GetTimerStr(TimeSpan remain)
    {
        StringBuilder sb = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
        sb.Length = 0;
        if ( remain.Hours > 0 )
        {
            sb.Append(remain.Hours.ToString());
        }
        else
        {
            sb.Append("0");
        }
        sb.Append(":");

        if (remain.Minutes > 0)
        {
            sb.Append(remain.Minutes.ToString("d2"));
        }
        else
        {
            sb.Append("00");
        }
        sb.Append(":");

        if (remain.Seconds > 0)
        {
            sb.Append(remain.Seconds.ToString("d2"));
        }
        else
        {
            sb.Append("00");
        }

        return sb.ToString();
    }
}
