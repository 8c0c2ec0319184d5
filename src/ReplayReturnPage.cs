/// <summary>
/// Scene a replay returns to; the value goes to the result scene as "replayReturn" (1 Home, 2 Guild).
/// </summary>
public enum ReplayReturnPage
{
	HOME = 1,
	GUILD = 2,
}
