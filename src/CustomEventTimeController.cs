/*
 * Drives the shared match time scale from a curve sampled at elapsed time, and hands control to
 * the 3D viewer's next action once finishTime is reached.
 */
using UnityEngine;

/// <summary>
/// Custom event time controller.
/// </summary>
public class CustomEventTimeController : MatchEventTimeController
{
    #region Vars
    public AnimationCurve speedCurve = AnimationCurve.Linear(0.0f, 1.0f, 5.0f, 1.0f);
    public float finishTime = 3.0f;
    #endregion

    #region Private Vars
    float currentTime = 0;
    bool nextActionCalled;
    #endregion end Private Vars

    #region Update Methods
    void Update()
    {
        currentTime += Time.deltaTime;

        MatchEventTimeController.TimeScale = speedCurve.Evaluate(currentTime);

        // The flag keeps the hand-off to a single call while Update keeps sampling the curve every
        // frame.
        if (currentTime >= finishTime && !nextActionCalled)
        {
            nextActionCalled = true;
            FieldViewer3D.GoToNextAction();
        }
    }
    #endregion end Update Methods
}
