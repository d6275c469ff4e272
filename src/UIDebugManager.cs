/*
 * Accumulates messages into an on-screen UILabel log that persists across scene loads, trimming
 * the oldest line whenever the label grows taller than maxHeight.
 */
using UnityEngine;

public class UIDebugManager : SingletonMonoBehaviour<UIDebugManager>
{

public UILabel label;
public string log = string.Empty;

float maxHeight = 300;

// Use this for initialization
void Start () {
	
}

// Update is called once per frame
void Update ()
{
	
}

public override void Init()
{
	DontDestroyOnLoad(gameObject);
}

public void UI_OnDebugLog(string _log)
{
	// With no label assigned, messages are dropped, not stored.
	if (!label)
	{
		return ;
	}
	log = log + _log+"\n";
	label.text = log;
	var lableHeight = label.GetComponent<UIWidget>().height;
	if (lableHeight > maxHeight)
	{
		var logArray = log.Split('\n');
		// Removes only the first line and its newline, once per call.
		var showString = log.Substring(logArray[0].Length + 1, log.Length - logArray[0].Length - 1);
		log = showString;
		
		label.text = log;
	}
}

}
