/*
 * At Start, copies sound settings from the inspector onto the player and ball sound triggers among
 * its children, and can also set the radius of the ball's sphere trigger. The player settings are
 * written before Init because Init plays the tackle sound at once.
 */
using System;
using UnityEngine;

namespace MatchPlayerSound
{
	public class MatchPlayerSoundConfig : MonoBehaviour
	{
		[Serializable]
		public class SoundConfig
		{
			public bool active;
			public float delay;
		}

		[Serializable]
		public class CollisionSoundConfig : SoundConfig
		{
			/// <summary>
			/// This many matching hits are ignored before the sound plays.
			/// </summary>
			public int timesToSkip;
		}

		[SerializeField]
		private bool changeBallColliderSize;
		[SerializeField]
		private float ballColliderSize;
		[SerializeField]
		private CollisionSoundConfig headSound;
		[SerializeField]
		private CollisionSoundConfig kickSound;
		[SerializeField]
		private CollisionSoundConfig chestSound;
		[SerializeField]
		private SoundConfig tackleSound;

		private void Start()
		{
			PlayerSoundTrigger pst = GetComponentInChildren<PlayerSoundTrigger>();
			pst.TackleSound.active = tackleSound.active;
			pst.TackleSound.delay = tackleSound.delay;
			pst.Init();

			BallSoundTrigger bst = GetComponentInChildren<BallSoundTrigger>();
			// The ball trigger is optional; without it, both the ball settings and the resize are
			// skipped.
			if (bst)
			{
				bst.IsActive = true;
				SetBallSoundTriggerConfig(headSound, bst.HeadSound);
				SetBallSoundTriggerConfig(kickSound, bst.KickSound);
				SetBallSoundTriggerConfig(chestSound, bst.ChestSound);
			}

			if (changeBallColliderSize && bst)
			{
				SphereCollider sc = bst.collider as SphereCollider;
				sc.radius = ballColliderSize;
			}
		}

		/// <summary>
		/// Only active, delay and timesToSkip are copied; clipName, tag and count keep their
		/// current values.
		/// </summary>
		private void SetBallSoundTriggerConfig(CollisionSoundConfig mySoundConfig, CollisionSound otherSoundConfig)
		{
			otherSoundConfig.active = mySoundConfig.active;
			otherSoundConfig.delay = mySoundConfig.delay;
			otherSoundConfig.timesToSkip = mySoundConfig.timesToSkip;
		}
	}
}
