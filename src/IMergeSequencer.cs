/*
 * Contract for a sequencer that decides from a string argument and reports completion through a
 * callback.
 */
using UnityEngine;

public delegate void SQCallback();

public interface IMergeSequencer
{
    void StartSequence(SQCallback doneEvent, string argv);

    bool ShouldDoAction(string argv);
}
