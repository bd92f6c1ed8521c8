/*
 * When a collider enters this trigger, plays the first registered sound whose tag matches it,
 * unless that sound is inactive or still within its skip count.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MatchPlayerSound
{
	public class CollisionSoundTrigger : MonoBehaviour
	{
		protected List<CollisionSound> sounds;

		public bool IsActive { get { return collider.enabled; } set { collider.enabled = value; } }

		virtual protected void Awake()
		{
			sounds = new List<CollisionSound>();
		}

		private void OnTriggerEnter(Collider other)
		{
			CollisionSound sound = sounds.Find((CollisionSound s) => { return other.CompareTag(s.tag); });
			if (sound == null || !sound.active)
			{
				return;
			}

			sound.count++;

			// The count has already been raised, so with timesToSkip 2 hits one and two return
			// here and hit three plays.
			if (sound.count - 1 < sound.timesToSkip)
			{
				return;
			}

			SoundFXManager.Play(sound.clipName, sound.delay);
		}
	}
}
