/*
 * Counts a remaining time down each frame and shows it as hours:minutes:seconds on timerLabel.
 * Once the time is zero or less, it hides the label. If UIGuildTowerManager is initialised, it
 * tells the GuildTowerListIcon on the same object to clear its guardian. It then asks a UIGrid on
 * the parent to reposition.
 */
using UnityEngine;
using System;
using System.Text;


public class GuildTowerTimerController : MonoBehaviour
{
    public UILabel timerLabel;

    TimeSpan ttime;

    StringBuilder builder = new StringBuilder();

    public void SetTimer(TimeSpan _time)
    {
        ttime = _time;
    }

    void Update()
    {
        if (ttime.TotalSeconds > 0)
        {
            if (timerLabel != null)
            {
                timerLabel.gameObject.SetActive(true);

                // Frame time in whole milliseconds, subtracted after the label is drawn.
                int deltaMile = (int)(Time.deltaTime * 1000f);

                builder.Length = 0;
                // Days fold into the hour field: 1 day 2 hours shows "26".
                builder.Append(((ttime.Days * 24) + ttime.Hours).ToString("D2"));
                builder.Append(":");
                builder.Append(ttime.Minutes.ToString("D2"));
                builder.Append(":");
                builder.Append(ttime.Seconds.ToString("D2"));

                timerLabel.text = builder.ToString();
                ttime = ttime.Subtract(new TimeSpan(0, 0, 0, 0, deltaMile));
            }
        }
        else
        {
            // This branch runs on every frame while the time is zero or less.
            timerLabel.gameObject.SetActive(false);

            if (global::UIGuildTowerManager.IsInit)
            {
                this.gameObject.GetComponent<GuildTowerListIcon>().OnEndBossTime();
            }

            UIGrid grid = transform.parent.GetComponent<UIGrid>();
            if (grid != null)
            {
                grid.Reposition();
            }
        }

    }
}
