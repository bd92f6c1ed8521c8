/*
 * Declares a social platform that adds nothing to the SocialPlatform base behavior.
 */
using UnityEngine;

public class PlayPhoneSocialPlatform : SocialPlatform
{
}
