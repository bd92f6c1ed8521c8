using UnityEngine;

/// <summary>
/// Component that handles a status popup over a structure that is being trained.
/// </summary>
public class UITrainingStatus : MonoBehaviour
{

    /// <summary>
    /// Widgets are assigned in the Inspector; this class holds no logic of its own to fill them.
    /// </summary>
    public UILabel titleLabel;

    public UISlider progressSlider;

    public UILabel progressLabel;

    public UIBoosterIcon boosterIcon;

    public UILabel boosterAmountLabel;

    public UILabel speedUpButtonLabel;

}
