/*
 * Turns parsed script lines into command objects. CreateCommandInstance picks a class by matching
 * the line's command name against each class's COMMAND_NAME, and GetCommand then hands the new
 * instance its ScriptData through SetData. Unknown names give null rather than an exception.
 * GetEndCommand builds an EndCommand directly from an end code, without any script data.
 */
using UnityEngine;
using Scramble.Game.TalkEngine.Command;
using Scramble.Game.TalkEngine.Data;

namespace Scramble.Game.TalkEngine
{
	public class CommandFactory
	{
		public CommandFactory ()
		{
		}

		/// <summary>
		/// Returns null for a command name with no matching class, so callers must check the
		/// result. SetData is only called on a command that was actually created.
		/// </summary>
		public static AbstractCommand GetCommand(ScriptData data)
		{
			AbstractCommand command = CreateCommandInstance(data.command);
			if (command == null) {
				return null;
			}

			command.SetData (data);
			return command;
		}

		/// <summary>
		/// The end code defaults to "0". The command is built from the code alone, so SetData is
		/// never called on it here.
		/// </summary>
		public static EndCommand GetEndCommand(string endcode = "0")
		{
			return new EndCommand (endcode);
		}

		/// <summary>
		/// Matching is an exact, case-sensitive string comparison, so "wait" does not match "Wait".
		/// Every call creates a fresh instance, so no command object is shared between script
		/// lines.
		/// </summary>
		public static AbstractCommand CreateCommandInstance(string commandName)
		{
			switch (commandName) {
			case LabelCommand.COMMAND_NAME:					return new LabelCommand ();

			case BgMovieCommand.COMMAND_NAME:				return new BgMovieCommand ();
			case MovieCommand.COMMAND_NAME:					return new MovieCommand ();

			case EndCommand.COMMAND_NAME:					return new EndCommand ();
			case SetCharaCommand.COMMAND_NAME:				return new SetCharaCommand ();
			case ShowWindowCommand.COMMAND_NAME:			return new ShowWindowCommand ();
			case MsgCommand.COMMAND_NAME:					return new MsgCommand ();
			case MoveCharaCommand.COMMAND_NAME:				return new MoveCharaCommand ();
			case FaceCommand.COMMAND_NAME:					return new FaceCommand ();
			case ChangeLineCommand.COMMAND_NAME:			return new ChangeLineCommand ();
			case MotionCommand.COMMAND_NAME:				return new MotionCommand ();
			case BgmCommand.COMMAND_NAME:					return new BgmCommand ();
			case BgImageCommand.COMMAND_NAME:				return new BgImageCommand ();
			case SeCommand.COMMAND_NAME:					return new SeCommand ();
			case StopSeCommand.COMMAND_NAME:				return new StopSeCommand ();
			case StopBgmCommand.COMMAND_NAME:				return new StopBgmCommand ();
			case WaitCommand.COMMAND_NAME:					return new WaitCommand ();
			case QuakeCommand.COMMAND_NAME:					return new QuakeCommand ();
			case QuakeCharaCommand.COMMAND_NAME:			return new QuakeCharaCommand ();
			case QuakeBgCommand.COMMAND_NAME:				return new QuakeBgCommand ();
			case ShowMsgCommand.COMMAND_NAME:				return new ShowMsgCommand ();
			case CustomWindowCommand.COMMAND_NAME:			return new CustomWindowCommand ();
			case BgFillCommand.COMMAND_NAME:				return new BgFillCommand ();
			case FadeInCommand.COMMAND_NAME:				return new FadeInCommand ();
			case FadeOutCommand.COMMAND_NAME:				return new FadeOutCommand ();
			case BgmVolumeCommand.COMMAND_NAME:				return new BgmVolumeCommand ();
			case FrontImageCommand.COMMAND_NAME:			return new FrontImageCommand ();
			case VisibleFrontCommand.COMMAND_NAME:			return new VisibleFrontCommand ();
			case ClearFrontCommand.COMMAND_NAME:			return new ClearFrontCommand ();
			case QuakeLoopCommand.COMMAND_NAME:				return new QuakeLoopCommand ();
			case QuakeBgLoopCommand.COMMAND_NAME:			return new QuakeBgLoopCommand ();
			case StopQuakeCommand.COMMAND_NAME:				return new StopQuakeCommand ();
			case StopQuakeBgCommand.COMMAND_NAME:			return new StopQuakeBgCommand ();

			case TapCommand.COMMAND_NAME:					return new TapCommand ();
			case RCommand.COMMAND_NAME:						return new RCommand ();
			case CCommand.COMMAND_NAME:						return new CCommand ();
			case ACommand.COMMAND_NAME:						return new ACommand ();
			case WindowCommand.COMMAND_NAME:				return new WindowCommand ();
			
			case FullScreenCommand.COMMAND_NAME:			return new FullScreenCommand ();
			case FlashCommand.COMMAND_NAME:					return new FlashCommand ();
			case CustomFlashCommand.COMMAND_NAME:			return new CustomFlashCommand ();
			case BSCommand.COMMAND_NAME:					return new BSCommand ();
			case StopFlashCommand.COMMAND_NAME:				return new StopFlashCommand ();
			case VoiceCommand.COMMAND_NAME:					return new VoiceCommand ();
			}
			// Reached when no case matches, including a null name, which a string switch handles
			// without throwing.
			return null;
		}

	}
}
