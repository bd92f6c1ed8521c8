/// <summary>
/// Declares a social platform that adds nothing to the SocialPlatform base behavior.
/// </summary>
public class GameCenterSocialPlatform : SocialPlatform
{
}
