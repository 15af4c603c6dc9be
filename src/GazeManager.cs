/*
 * Declares plain and one-argument callback delegates and a four-event gaze responder interface.
 */
using UnityEngine;

public delegate void Callback();
public delegate void Callback<T>(T arg);

public interface GazeResponder
{
    void OnGazeEnter();
    void OnGazeExit();
    void OnGazeTrigger();
    void OnGazeTriggerEnd();
}
