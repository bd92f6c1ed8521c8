/*
 * A sound that a collider tag selects, plus counters for skipping hits.
 */
using System;
using UnityEngine;

namespace MatchPlayerSound
{
	[Serializable]
	public class CollisionSound : Sound
	{
		public string tag;
		[HideInInspector]
		public int timesToSkip;
		[HideInInspector]
		public int count;
	}
}
