/*
 * Holds the tackle sound; Init plays it once, after its delay, only when it is marked active.
 */
using UnityEngine;

namespace MatchPlayerSound
{
	public class PlayerSoundTrigger : MonoBehaviour
	{
		[SerializeField]
		private Sound tackleSound;

		public Sound TackleSound { get { return tackleSound; } }

		public void Init()
		{
			if (!tackleSound.active)
			{
				return;
			}

			SoundFXManager.Play(tackleSound.clipName, tackleSound.delay);
		}
	}
}
