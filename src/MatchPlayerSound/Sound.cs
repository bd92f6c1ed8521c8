/*
 * A clip name plus an active flag and a delay, both hidden in the inspector.
 */
using System;
using UnityEngine;

namespace MatchPlayerSound
{
	[Serializable]
	public class Sound
	{
		public string clipName;
		[HideInInspector]
		public bool active;
		[HideInInspector]
		public float delay;
	}
}
