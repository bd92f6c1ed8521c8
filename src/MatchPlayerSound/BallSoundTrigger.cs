/*
 * Gives the ball's sound trigger head, kick and chest sounds set in the inspector, and adds them
 * to the base class's list so that a tag match can find them.
 */
using UnityEngine;

namespace MatchPlayerSound
{
	public class BallSoundTrigger : CollisionSoundTrigger
	{
		[SerializeField]
		private CollisionSound headSound;
		[SerializeField]
		private CollisionSound kickSound;
		[SerializeField]
		private CollisionSound chestSound;

		public CollisionSound HeadSound { get { return headSound; } }
		public CollisionSound KickSound { get { return kickSound; } }
		public CollisionSound ChestSound { get { return chestSound; } }

		protected override void Awake()
		{
			// The base Awake creates the sounds list, so it must run before the Add calls.
			base.Awake();

			sounds.Add(headSound);
			sounds.Add(kickSound);
			sounds.Add(chestSound);
		}
	}
}
