/*
 * Declares the same four gaze callbacks as GazeResponder, as a separate interface.
 */
using UnityEngine;

public interface IntroGazeResponder
{
    void OnGazeEnter();
    void OnGazeExit();
    void OnGazeTrigger();
    void OnGazeTriggerEnd();
}
