/*
 * Plays tutorial sounds: a random camera flash, and an intro track that hands over to match music
 * and continuous crowd noise.
 */
using UnityEngine;
using System;

public class MatchTutorialSoundEvents : MonoBehaviour
{
    private bool requiredToStartMatchSounds;

    private void PlayFlashClick()
    {
        // Integer Range excludes its maximum, so the suffix is 1, 2 or 3.
        int randomNumber = UnityEngine.Random.Range(1, 4);
        SoundFXManager.Play("SFX_Camera_Flash" + randomNumber);
    }

    void Story4Started()
    {
        SoundFXManager.StopAll();
        SoundMusicManager.Play("BGM_Game_01-intro_tutorial", false);
        // StartMatchSounds runs its body once, whether the timer or OnDisable reaches it first.
        requiredToStartMatchSounds = true;
        Invoke("StartMatchSounds", SoundMusicManager.GetAudioClip("BGM_Game_01-intro_tutorial").length);
    }

    void StartMatchSounds()
    {
        if (!requiredToStartMatchSounds)
            return;

        requiredToStartMatchSounds = false;
        SoundMusicManager.Play("BGM_Match_Tutorial");

        SoundFXManager.StopAll();
        SoundFXManager.PlayContinuous("SFX_Club_Crowd_2");
    }

    void OnDisable()
    {
        StartMatchSounds();
    }
}
