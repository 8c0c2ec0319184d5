/*
 * Back-key listener that, when enabled, changes to the Home scene and then returns the result of
 * the base onTapBack handling.
 */
using UnityEngine;
using Norberex.BaseSystem.Device;
using Norberex.BaseSystem.Scene;
using UnityEngine.Events;


namespace Scramble.Game.Common
{
	public class SceneBackEventOption : BackEventListenerComponent
	{
		public override bool OnTapBackKey()
		{
			if (!this.isEnabled)
			{
				return false;
			}
			SceneChanger.Instance.Change("Home");
			
			return base.OnTapBackKey();
		}
	}
}
