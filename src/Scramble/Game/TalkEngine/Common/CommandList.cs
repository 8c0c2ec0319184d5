/*
 * A ScriptableObject asset that holds a serializable list of command entries. Each entry has a
 * name, a command object and argument descriptors giving each argument's type and whether it can
 * be left out.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Scramble.Game.TalkEngine.Command;

namespace Scramble.Game.TalkEngine.Common
{
	public class CommandList : ScriptableObject
	{
		[Serializable]
		public struct Argment
		{
			public enum eType
			{
				STRING,
				INT,
				FLOAT,
				BOOL,
				COLOR
			}
			
			public eType type;
			public bool omittable;
		}
		
		[Serializable]
		public struct Command
		{
			public string name;
			public AbstractCommand command;

			public List<Argment> argments;
		}
		
		public List<Command> commands = new List<Command>();

		public Command GetCommand(string name)
		{
			// List.Find returns default(Command) when nothing matches, so the result then has a
			// null name and null argments.
			return commands.Find(item => item.name == name);
		}

		public CommandList()
		{
		}
	}
}
