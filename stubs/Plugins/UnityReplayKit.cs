// Stands in for the UnityReplayKit plugin (iOS ReplayKit screen recording): a device service that records nothing.
using System;
using System.Collections;
using UnityEngine;

public class UnityReplayKit : MonoBehaviour
{
    static UnityReplayKit instance;

    // The scene's UnityReplayKit, made on an object of its own when there is none.
    public static UnityReplayKit Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(UnityReplayKit)) as UnityReplayKit;
                if (instance == null)
                    instance = new GameObject("UnityReplayKit").AddComponent<UnityReplayKit>();
            }
            return instance;
        }
    }

    // Whether the device can record; false unless a test says otherwise.
    public bool IsReplayKitAvailable { get; set; }

    public event Action Started;
    public event Action PreviewCompleted;

    public void StartRecording()
    {
        if (Started != null) Started();
    }

    // The preview shows for one frame, then the player closes it.
    public void StopRecordingAndShowPreview()
    {
        StartCoroutine(ClosePreview());
    }

    IEnumerator ClosePreview()
    {
        yield return null;
        if (PreviewCompleted != null) PreviewCompleted();
    }
}
