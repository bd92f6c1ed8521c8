/// <summary>
/// UI manager of the match scene: the same camera block as the club scene's (one scene is loaded at a time).
/// </summary>
public class UIMatchManager : UIClubManager
{
}
