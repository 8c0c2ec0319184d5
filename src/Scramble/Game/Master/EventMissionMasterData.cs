/*
 * Declares a serializable event mission type that inherits MissionMasterData unchanged.
 */
using UnityEngine;

namespace Scramble.Game.Master
{
	[System.Serializable]
	public class EventMissionMasterData : MissionMasterData {
	}
}
