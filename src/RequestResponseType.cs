/// <summary>
/// Result code sent as the first uint of every server reply. The numbers are part of the protocol:
/// the stand-in game server uses this same enum.
/// </summary>
public enum RequestResponseType
{
	OK = 0,
	Fail = 1,
	InvalidSession = 2,
	GuildAlreadyExists = 3,
	GuildFull = 4,
	FacebookIdNotUsed = 5,
	MultipleFacebookId = 6,
	NameAlreadyUsed = 7
}
