/*
 * Script command "BS" turns one named blend shape of an actor on or off, or, for the name
 * "bs_mouth_a", switches the actor's mouth movement instead, then continues at once.
 */
using UnityEngine;
using Scramble.Game.TalkEngine.Data;	//Common
using Scramble.Game.TalkEngine.Common;	//Common
using Scramble.Game.TalkEngine.Display;	//Common

namespace	Scramble.Game.TalkEngine.Command
{
	/// <summary>
	/// BSコマンド
	/// ブレンドシェイプを有効/無効
	/// </summary>
	public class BSCommand : AbstractCommand
	{
		public const string COMMAND_NAME = "BS";

		public string m_actorKey;
		public string m_motionName;
		public bool m_enabled;

		public BSCommand() : base()
		{
			executeType = ExecuteType.IMMEDIATELY;
		}


		public override void SetData( ScriptData data )
		{
			base.SetData( data );

			m_actorKey = data.param1;
			m_motionName = data.param2;
			// param3 is converted with true as the fallback argument to ToBool.
			m_enabled = TalkEngineUtility.ToBool(data.param3,true);
		}

		public override void Execute (TextManager text, ResourceManager res, DisplayManager disp)
		{
			var actor = disp.actorLayer.GetActor(m_actorKey);

			// "bs_mouth_a" is routed to the moveMouse flag rather than treated as a blend shape
			// name.
			if(m_motionName != "bs_mouth_a")
			{
				//ブレンドシェイプ有効/無効セット
				actor.SetEnabledBlandShake(m_motionName, m_enabled);
			}
			else
			{
				//口の動き
				actor.moveMouse = m_enabled;
			}

			base.Execute (text, res, disp);
		}
	}
}
