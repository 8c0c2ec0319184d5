/*
 * Sets the displayed speaker name and binds the actor of that name as speaker. It moves the window
 * base to the actor's position, then to the window type in param2 if one is given, and finishes.
 */
using Scramble.Game.TalkEngine.Const;
using Scramble.Game.TalkEngine.Data;
using Scramble.Game.TalkEngine.Display;

namespace Scramble.Game.TalkEngine.Command
{
	public class NameCommand : AbstractCommand
	{
		private string m_name = string.Empty;

		private Defines.eWindowType m_windowType;

		public NameCommand()
		{
			executeType = ExecuteType.IMMEDIATELY;
		}

		public override void SetData(ScriptData data)
		{
			m_name = data.param1;
			m_windowType = Defines.ToWindowType(data.param2);

			base.SetData(data);
		}

		public override void Execute(TextManager text, ResourceManager res, DisplayManager disp)
		{	
			disp.window.message.displayName = m_name;
                          
			// 名前とキャラクターを紐づける
			ActorDisplay actor = disp.actorLayer.GetActor(m_name);
			// Stored even when null, which clears any earlier speaker.
			disp.window.message.speaker = actor;
                        
			// キャラにWindowBaseの座標合わせる
			if (actor != null)
			{
				// Applied before the window type, so an explicit type given in param2 takes
				// precedence.
				disp.window.current.ChangeBase(actor.positionId);
			}
			// 指定のWindowの場所に移動
			if (m_windowType != Defines.eWindowType.Null)
			{
				disp.window.current.ChangeBase(m_windowType);
			}

			base.Execute(text, res, disp);
		}
	}
}
