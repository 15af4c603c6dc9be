// Stand-ins for the tracked cube's SDK, which cannot be had here: the tracked target (a device),
// the SDK's title and intro screens, its gaze input, localization and analytics. Plain, for the
// members the scripts call; the host reports tracking and taps.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>The tracked cube; its transform is the cube's pose.</summary>
public class MergeMultiTarget : MonoBehaviour
{
    public static MergeMultiTarget instance;

    public event Action OnTrackingFound;
    public event Action OnTrackingLost;

    public bool isTracking { get; private set; }
    bool reported;

    void Awake()
    {
        instance = this;
    }

    /// <summary>Not tracking at first: the first frame reports that, as the AR camera does.</summary>
    void Update()
    {
        if (reported) return;
        reported = true;
        if (!isTracking) OnTrackingLost?.Invoke();
    }

    /// <summary>The host: the cube comes into or goes out of view.</summary>
    public void SetTracking(bool tracking)
    {
        if (tracking == isTracking) return;
        isTracking = tracking;
        if (tracking) OnTrackingFound?.Invoke();
        else OnTrackingLost?.Invoke();
    }
}

/// <summary>The SDK's title screen: it ends on the first tap.</summary>
public class TitleScreenManager : MonoBehaviour
{
    public static TitleScreenManager instance;

    public event Action<bool> OnTitleSequenceComplete;

    public bool complete { get; private set; }

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        if (complete || !Input.GetMouseButtonDown(0)) return;
        complete = true;
        OnTitleSequenceComplete?.Invoke(true);
    }
}

/// <summary>The SDK's intro: it ends once the title has ended and the cube is tracked.</summary>
public class IntroSequencer : MonoBehaviour
{
    public static IntroSequencer instance;

    public event Action OnIntroSequenceComplete;

    bool complete;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        if (complete || !TitleScreenManager.instance.complete || !MergeMultiTarget.instance.isTracking) return;
        complete = true;
        OnIntroSequenceComplete?.Invoke();
    }
}

/// <summary>A button of the SDK's gaze input.</summary>
public class BasicGazeButton : MonoBehaviour
{
    public UnityEvent OnGazeInput = new UnityEvent();
}

/// <summary>The SDK's gaze input: in tap mode a tap presses the button under the camera's centre ray.</summary>
public class GazeCaster : MonoBehaviour
{
    public enum GazeModeEnum { gazeOnly, tapOnly }

    public static GazeCaster instance;

    GazeModeEnum gazeMode = GazeModeEnum.tapOnly;

    void Awake()
    {
        instance = this;
    }

    public void ChangeInputMode(GazeModeEnum mode) => gazeMode = mode;

    void Update()
    {
        if (gazeMode != GazeModeEnum.tapOnly || !Input.GetMouseButtonDown(0)) return;
        Transform eye = Camera.main.transform;
        if (Physics.Raycast(eye.position, eye.forward, out RaycastHit hit))
        {
            BasicGazeButton button = hit.transform.GetComponent<BasicGazeButton>();
            if (button != null) button.OnGazeInput.Invoke();
        }
    }
}

/// <summary>The SDK's analytics service: it logs each event.</summary>
public class AnalyticsBase
{
    public static void ReportEvent(string eventName) => Debug.Log("Analytics event: " + eventName);
}

namespace MergeLocalization
{
    /// <summary>A text of the SDK's localization, one for each language.</summary>
    public class DynamicTextAgent : MonoBehaviour
    {
        public static string language = "en";

        public Dictionary<string, string> texts = new Dictionary<string, string>();

        /// <summary>The text for the current language.</summary>
        public string GetValue() => texts.TryGetValue(language, out string text) ? text : string.Empty;
    }
}
