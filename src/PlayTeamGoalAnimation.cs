using UnityEngine;

/// <summary>
/// Play team goal animation.
/// </summary>
public class PlayTeamGoalAnimation : MonoBehaviour
{
    #region Vars
    public string animationName;
    #endregion

    #region Awake Methods
    void Awake()
    {
        // Fires once on creation, passing animationName unchanged.
        FieldViewer3D.PlayTeamGoalAnimation(animationName);
    }
    #endregion
}
