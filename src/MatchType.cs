/// <summary>
/// Kind of the match being played.
/// </summary>
public enum MatchType
{
	TutorialMatch,
	OfflineMatch,
	RandomMatch,
	FriendMatch
}
