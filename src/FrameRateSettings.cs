using UnityEngine;
using Vuforia;

/// <summary>
/// Sets the application target frame rate to the recommended setting for AR apps in Vuforia.
/// Supports 30fps & 60fps
/// </summary>
public class FrameRateSettings : MonoBehaviour
{
	#region MONOBEHAVIOUR_METHODS
	
    // Use this for initialization
    void Start ()
    {
        // Register callback to update frame rate for mobile render cycle
        VuforiaARController.Instance.RegisterVuforiaStartedCallback(OnVuforiaStarted);
    }
	
	#endregion // MONOBEHAVIOUR_METHODS	

	#region PRIVATE_METHODS

    /// <summary>
    /// Runs once Vuforia has started. The target rate is written only when it differs from the
    /// recommendation, so this can override the 60 set in MergeManager.Awake, depending on which
    /// runs last.
    /// </summary>
    void OnVuforiaStarted()
    {
        int currentTarget = Application.targetFrameRate;
        int recommendedTarget = VuforiaRenderer.Instance.GetRecommendedFps(VuforiaRenderer.FpsHint.NONE); // 30 or 60fps
        if (currentTarget != recommendedTarget)
        {
            Debug.Log("Setting frame rate to " + recommendedTarget + "fps");
            Application.targetFrameRate = recommendedTarget;
        }
    }    

	#endregion // PRIVATE_METHODS
}
