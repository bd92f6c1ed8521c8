/*
 * Holds one static time scale shared by all match controllers and broadcasts each change through a
 * static event; only subclasses can set it, and every instance resets it to 1 on Awake.
 */
using System;
using UnityEngine;

/// <summary>
/// Match event time controller.
/// </summary>
public class MatchEventTimeController : MonoBehaviour
{
    #region Vars
    static float timeScale = 1f;
    public static float TimeScale
    {
        get{ return MatchEventTimeController.timeScale; }
        protected set
        {
            // Writing an unchanged value returns early, so subclasses can set it every frame
            // without spamming listeners.
            if(MatchEventTimeController.timeScale == value)
                return;
            
            MatchEventTimeController.timeScale = value;
            if(MatchEventTimeController.OnTimeScaleUpdated != null)
                MatchEventTimeController.OnTimeScaleUpdated(MatchEventTimeController.timeScale);
        }
    }
    #endregion end Vars

    #region Awake Methods
    protected virtual void Awake()
    {
        TimeScale = 1;
    }
    #endregion end Awake Methods
    #region Events
    public static event Action<float> OnTimeScaleUpdated;
    #endregion end Events
}
