using UnityEngine;

/// <summary>
/// Length event time controller.
/// </summary>
public class LengthEventTimeController : MatchEventTimeController
{
    #region Vars
    public float length = 12;
    #endregion

    #region Awake/Destroy Methods
    /// <summary>
    /// Awake this instance.
    /// </summary>
    protected override void Awake()
    {
        // Resets the shared scale to 1 before any spawn sets it.
        base.Awake();

        MatchPlayerSpawner.OnPlayerSpawned += OnPlayerSpawned;
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    void OnDestroy()
    {
        MatchPlayerSpawner.OnPlayerSpawned -= OnPlayerSpawned;
    }
    #endregion end Awake/Destroy Methods

    #region Event Methods
    /// <summary>
    /// Raises the player spawned event.
    /// </summary>
    /// <param name="player">Player.</param>
    void OnPlayerSpawned(MatchPlayerSpawner player)
    {
        MatchPlayerAnimation playerAnimation = player.GetComponentInChildren<MatchPlayerAnimation>();

        // A player without MatchPlayerAnimation leaves the time scale unchanged.
        if (!playerAnimation)
        {
            Debug.LogWarning("MatchPlayerAnimation nao encontrado", this);
            return;
        }

        // Stretches the spawned player's clip to fill length seconds. For example, a 3-second clip
        // at speed 1 with length 12 gives 3 * 1 / 12 = 0.25. State.speed holds whatever scale was
        // last applied to it.
        MatchEventTimeController.TimeScale = (playerAnimation.Clip.length * playerAnimation.State.speed) / length;
    }
    #endregion end Event Methods
}
