/*
 * Waits timeToShow seconds after the object starts, then shows the match screen's goal animation
 * for either the rival or the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Show goal animation.
/// </summary>
public class ShowGoalAnimation : MonoBehaviour
{
    #region Vars
    public bool isRivalGoal;
    public float timeToShow = 0.5f;
    #endregion end Vars

    #region Start Methods
    IEnumerator Start ()
    {
        yield return new WaitForSeconds(timeToShow);

        if(isRivalGoal)
        {
            UIMatchScreen.ShowRivalGoalAnimation();
        }
        else
        {
            UIMatchScreen.ShowGoalAnimation();
        }
    }
    #endregion
}
