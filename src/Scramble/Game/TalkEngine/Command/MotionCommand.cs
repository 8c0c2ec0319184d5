/*
 * Queued command that resets an actor's blend shake, starts a new body motion, optionally starts a
 * face motion, and finishes immediately.
 */
using Scramble.Game.TalkEngine.Data;
using Scramble.Game.TalkEngine.Display;
using UnityEngine;

namespace Scramble.Game.TalkEngine.Command
{
	public class MotionCommand : AbstractCommand
	{
		private string m_label;

		private string m_motion;

		private string m_face;

		public MotionCommand()
		{
			executeType = ExecuteType.QUEUE;
		}

		public const string COMMAND_NAME = "Motion";

		public override void SetData(ScriptData data)
		{
			m_label = data.param1;
			m_motion = data.param2;
			m_face = data.param3;
		}

		public override void Execute(TextManager text, ResourceManager res, DisplayManager disp)
		{
			ActorDisplay actor = disp.actorLayer.GetActor(m_label);
            
            actor.ResetBlendShake();

			actor.StartBodyMotion(m_motion);

			// When param3 is empty only the body motion changes, and the face keeps whatever it
			// was playing.
			if (!string.IsNullOrEmpty(m_face))
			{
				actor.StartFaceMotion(m_face);
			}

			OnFinish();
		}
	}
}
