/*
 * Marker attribute with no members, derived from Unity's PropertyAttribute so it can be placed on
 * serialized fields.
 */
using UnityEngine;

namespace Scramble.Game.TalkEngine.Common
{
	public class ArgmentListAttribute : PropertyAttribute {}
}
