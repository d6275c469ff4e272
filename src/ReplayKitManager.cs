/*
 * Shows a running timer while the screen is recorded through UnityReplayKit. ShowReplayKitStatus
 * stamps the start time, discards any earlier recording, reveals the indicator and starts
 * recording. HideReplayKitStatus hides the indicator, then stops recording with a preview. Both
 * objects survive scene loads.
 */
using UnityEngine;

public class ReplayKitManager : SingletonMonoBehaviour<ReplayKitManager> 
{
    public GameObject uiReplayKit;
    public UILabel replayKitTime;
    
    private int hour = 0;
    private int minute = 0;
    private int second = 0;
    private float timeCount = 0;
    private float startTime;
    
    public override void Init()
    {
        DontDestroyOnLoad(gameObject);
        DontDestroyOnLoad(uiReplayKit);
    }
    
    void Update()
    {
        // Elapsed seconds are split into hours, minutes and seconds; for example, 3725 gives
        // 01:02:05. This runs every frame, even while the indicator is hidden.
        timeCount = Time.time - startTime;
        hour = (int)(timeCount / 3600);
        minute = (int)(timeCount / 60) % 60;
        second = (int)(timeCount % 60);
        replayKitTime.text =  hour.ToString("D2") + ":" + minute.ToString("D2") + ":" +  second.ToString("D2");
    }
    
    public void HideReplayKitStatus()
    {
        uiReplayKit.transform.GetChild(0).transform.GetChild(0).gameObject.SetActive(false);
        UnityReplayKit.Instance.StopRecordingAndShowPreview();
    }
    
    public void ShowReplayKitStatus()
    {
        startTime = Time.time;
        UnityReplayKit.Instance.Discard();
        uiReplayKit.transform.GetChild(0).transform.GetChild(0).gameObject.SetActive(true);
        UnityReplayKit.Instance.StartRecording();
    }
}
