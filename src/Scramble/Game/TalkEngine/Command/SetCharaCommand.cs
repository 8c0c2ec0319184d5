/*
 * Queued command that loads a character object by its resource label and places it on the actor
 * layer at a named position under a unique name, then finishes.
 */
using Norberex.BaseSystem.Sound;
using Scramble.Game.TalkEngine.Data;
using UnityEngine;

namespace Scramble.Game.TalkEngine.Command
{
	public class SetCharaCommand : AbstractCommand
	{
		public SetCharaCommand()
		{
			executeType = ExecuteType.QUEUE;
		}

		private string m_label;
		private string m_pos;
		private string m_uniqueName;

		public const string COMMAND_NAME = "SetChara";

		public override void SetData(ScriptData data)
		{
			m_label = data.param1;                        
			m_pos = data.param2;

			// param3に指定があったらそちらをユニーク名にして、キャラを呼び出す
			if (!string.IsNullOrEmpty(data.param3))
			{
				m_uniqueName = data.param3;
			}
			else
			{
				m_uniqueName = m_label;
			}
		}

		public override void Execute(TextManager text, ResourceManager res, DisplayManager disp)
		{
			GameObject chara = res.GetChara(m_label);
			// Face, Motion, MoveChara and Name find actors with GetActor, so they must use this
			// unique name rather than the resource label when the two differ.
			disp.actorLayer.SetActor(chara, m_uniqueName, m_pos);
			OnFinish();
		}
	}
}
