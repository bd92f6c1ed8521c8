/// <summary>
/// Kind of the match being played.
/// </summary>
public enum MatchType
{
	TutorialMatch,
	OfflineMatch,
	OnlineMatch,
	RandomMatch,
	FriendMatch
}
