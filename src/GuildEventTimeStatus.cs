/// <summary>
/// Phase of a guild event, in the order the phases come (GuildEventBase.GetEventTimeStatus);
/// SceneRoot_Guild compares phases by this order.
/// </summary>
public enum GuildEventTimeStatus
{
	/// <summary>No event announced.</summary>
	None,
	/// <summary>Announced, before the battle.</summary>
	Ready,
	/// <summary>During the battle.</summary>
	BattleTime,
	/// <summary>After the battle, until the announcement ends.</summary>
	GetBonusTime,
	/// <summary>After the announcement, with no next event.</summary>
	BonusFinshed,
	/// <summary>After the announcement, until the next event starts.</summary>
	ReadyForNext,
	/// <summary>The next event has started.</summary>
	NextStart,
}
