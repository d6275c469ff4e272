// Stand-in for the Unity ReplayKit plug-in (iOS screen recording): UnityReplayKit. No screen-recording device here: it reports not available and records nothing.
using UnityEngine;

public class UnityReplayKit
{
    private static UnityReplayKit instance;

    public static UnityReplayKit Instance
    {
        get
        {
            if (instance == null)
                instance = new UnityReplayKit();
            return instance;
        }
    }

    public bool IsReplayKitAvailable
    {
        get { return false; }
    }

    public void StartRecording()
    {
        Debug.Log("[ReplayKit] not available: StartRecording records nothing");
    }

    public void StopRecordingAndShowPreview()
    {
        Debug.Log("[ReplayKit] not available: no recording to stop or preview");
    }

    public void Discard()
    {
        Debug.Log("[ReplayKit] not available: no recording to discard");
    }
}
