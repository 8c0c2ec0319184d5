namespace Scramble.Stub.MasterDataModel
{
	/// <summary>
	/// バフが作用するステータス
	/// </summary>
	public enum BuffTargetStatus
	{
		HP,
		ATTACK_POWER,
		BREAK_POWER,
		ATTACK_SPEED,
		MOVE_SPEED,
		HEAL,
		DAMAGE_CUT,
		SURVIVE_TIME,
		SPAWN_SPEED,
		TOWER_ACTIVE_POWER,
	}

	/// <summary>
	/// バフ量の計算方法: 加算か乗算か
	/// </summary>
	public enum BuffCalcOperator
	{
		ADDITION,
		INTEGRATION,
	}
}
