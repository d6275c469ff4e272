/*
 * Runs a minutes:seconds countdown on the refresh button. OnSetTimer cancels any running countdown
 * and draws the label. A positive value disables the UIButton and starts a coroutine that redraws
 * the label every second. When the coroutine finishes it re-enables the button. IsUpdate is true
 * only while that coroutine is running.
 */
using UnityEngine;
using System.Collections;
using System.Text;

public class ArenaOpponentRefreshButtonController : MonoBehaviour
{
	public GameObject iconTimer;
	public UILabel labelTimer;
	[HideInInspector]public bool IsUpdate = false;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void OnSetTimer(int _sec)
	{
		// Cancels a countdown already in progress, so two coroutines never write the label or
		// toggle the button at the same time.
		StopAllCoroutines();
		OnSetTimeLabel(_sec);
		
		if(_sec > 0)
		{
			this.gameObject.GetComponent<UIButton>().enabled = false;
			iconTimer.SetActive(true);
			StartCoroutine(UpdateDateTimer(_sec));
		}
		else
		{
			this.gameObject.GetComponent<UIButton>().enabled = true;
			iconTimer.SetActive(false);
		}
	}
	
	private IEnumerator UpdateDateTimer(int _sec)
	{
		IsUpdate = true;
		int sec = _sec;
		// Counts down through 0 inclusive: for _sec 3 it shows 3, 2, 1, 0 and waits a second after
		// each, so the button returns after 4 seconds.
		while(sec > -1)
		{
			OnSetTimeLabel(sec);
			yield return new WaitForSeconds(1f);
			sec--;
		}
		
		iconTimer.SetActive(false);
		this.gameObject.GetComponent<UIButton>().enabled = true;
		IsUpdate = false;
	}
	
	private void OnSetTimeLabel(int _sec)
	{
		// For 125 seconds, s is 5 and m is about 2.08, floored to 2, giving "02:05".
		float s = _sec % (60f);
		float m = _sec / (60f);
		
		StringBuilder strBuild = new StringBuilder();
		strBuild.Length = 0;
		strBuild.Append(GetAddZero(Mathf.FloorToInt(m)));
		strBuild.Append(":");
		strBuild.Append(GetAddZero(Mathf.FloorToInt(s)));
		
		labelTimer.text = strBuild.ToString();
	}
	
	string GetAddZero(int _num)
	{
		string strNum = string.Empty;
		
		// Only single digits are padded; values of 10 or more are written as they are, so 100
		// minutes shows as "100".
		if(_num == 0)
			strNum = "00";
		else if(_num < 10)
		{
			StringBuilder strBuild = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
			strBuild.Length = 0;
			strBuild.Append("0");
			strBuild.Append(_num);
			strNum = strBuild.ToString();
		}
		else
			strNum = _num.ToString();
		
		return strNum;
	}
}
