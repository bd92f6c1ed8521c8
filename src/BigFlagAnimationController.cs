/*
 * Keeps the flag's wave animation in step with the match time scale: while alive it listens to the
 * shared time-scale event and, on each change, writes the scaled wave speed into every listed
 * material.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Big flag animation controller.
/// </summary>
public class BigFlagAnimationController : MonoBehaviour
{
    #region Shader Attrs
    private const string waveSpeedShaderAttr = "_WaveSpeed";
    #endregion
    #region Vars
    public List<Material> materials;
    public float normalWaveSpeed = 10.0f;
    #endregion

    #region Awake/Destroy Methods
    void Awake()
    {
        MatchEventTimeController.OnTimeScaleUpdated += OnTimeScaleUpdated;
    }

    void OnDestroy()
    {
        MatchEventTimeController.OnTimeScaleUpdated -= OnTimeScaleUpdated;
    }
    #endregion end Awake/Destroy Methods

    #region Event Methods
    /// <summary>
    /// Handles the time scale updated event.
    /// </summary>
    /// <param name="timeScale">Time scale.</param>
    void OnTimeScaleUpdated (float timeScale)
    {
        // Materials are only touched when the scale changes, so they keep their authored speed
        // until then; e.g. 10 × 0.5 gives a wave speed of 5.
        materials.ForEach(m=>m.SetFloat(waveSpeedShaderAttr, normalWaveSpeed * timeScale));
    }
    #endregion end Event Methods
}
