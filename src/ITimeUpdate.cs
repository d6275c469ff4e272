/*
 * Contract for an IEnumerator routine that updates a UILabel from a TimeSpan.
 */
using System;
using System.Collections;
public interface ITimeUpdate
{
	IEnumerator UpdateTimeLabel(UILabel timeLabel, TimeSpan timeSpan);
}
