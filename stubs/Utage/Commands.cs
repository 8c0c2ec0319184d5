// Stands in for Utage's scenario commands: AdvCommand and its cell parsing, the wait and effect bases, the parser.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Utage
{
	// Column names of a scenario sheet.
	public enum AdvColumnName
	{
		Command,
		Arg1,
		Arg2,
		Arg3,
		Arg4,
		Arg5,
		Arg6,
		Text,
		PageCtrl,
		WaitType,
	}

	public static class AdvColumnNameExtensions
	{
		public static string QuickToString(this AdvColumnName name) { return name.ToString(); }
	}

	// Describes a command for Utage's editor tools: its id, the argument counts, a help text.
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AdvCommandInfoAttribute : Attribute
	{
		public AdvCommandInfoAttribute(string id, int arg1, int arg2, int arg3, int arg4, int arg5, int arg6, int arg7, int arg8, int arg9, int arg10, string help)
		{
			Id = id;
			Help = help;
		}

		public string Id { get; private set; }
		public string Help { get; private set; }
	}

	public abstract class AdvCommand
	{
		protected AdvCommand(StringGridRow row)
		{
			RowData = row;
		}

		public StringGridRow RowData { get; private set; }

		// Graphics the command needs loaded before it runs.
		public List<AdvGraphicInfo> LoadGraphicList { get; } = new List<AdvGraphicInfo>();

		public abstract void DoCommand(AdvEngine engine);

		// True while the scenario must wait on this command.
		public virtual bool Wait(AdvEngine engine) { return false; }

		// Ids of the commands that run together with this one.
		public virtual string[] GetExtraCommandIdArray(AdvCommand next) { return null; }

		public void AddLoadGraphic(AdvGraphicInfoList graphic)
		{
			if (graphic == null) return;
			foreach (var info in graphic.InfoList) LoadGraphicList.Add(info);
		}

		public T ParseCell<T>(AdvColumnName name) { return RowData.ParseCell<T>(name.QuickToString()); }
		public T ParseCellOptional<T>(AdvColumnName name, T defaultValue) { return RowData.ParseCellOptional(name.QuickToString(), defaultValue); }
		public T[] ParseCellArray<T>(AdvColumnName name) { return RowData.ParseCellArray<T>(name.QuickToString()); }
		public bool IsEmptyCell(AdvColumnName name) { return RowData.IsEmptyCell(name.QuickToString()); }
	}

	public enum AdvCommandWaitType
	{
		// This command and the ones added with it are waited for.
		ThisAndAdd,
		// Only waited for together with the commands added after it.
		Add,
		NoWait,
	}

	// A command that runs over time: OnStart begins it, OnComplete ends it; the scenario waits on it by its WaitType.
	public abstract class AdvCommandWaitBase : AdvCommand
	{
		protected AdvCommandWaitBase(StringGridRow row) : base(row) { }

		public AdvCommandWaitType WaitType { get; protected set; } = AdvCommandWaitType.ThisAndAdd;

		public bool IsWaiting { get; private set; }

		public override void DoCommand(AdvEngine engine)
		{
			IsWaiting = true;
			OnStart(engine, engine.MainThread);
		}

		protected abstract void OnStart(AdvEngine engine, AdvScenarioThread thread);

		protected virtual void OnComplete(AdvScenarioThread thread)
		{
			IsWaiting = false;
		}

		public override bool Wait(AdvEngine engine)
		{
			return WaitType != AdvCommandWaitType.NoWait && IsWaiting;
		}
	}

	public class AdvEffectManager
	{
		public enum TargetType { Default, Camera }
	}

	// An effect on a target object; the target is named in Arg1.
	public abstract class AdvCommandEffectBase : AdvCommandWaitBase
	{
		protected AdvEffectManager.TargetType targetType;
		protected string targetName;

		protected AdvCommandEffectBase(StringGridRow row) : base(row)
		{
			ParseEffectTarget(AdvColumnName.Arg1);
		}

		protected virtual void ParseEffectTarget(AdvColumnName columnName)
		{
			targetName = ParseCellOptional(columnName, string.Empty);
		}

		protected override void OnStart(AdvEngine engine, AdvScenarioThread thread)
		{
			AdvGraphicObject target = engine.GraphicManager.CharacterManager.FindObject(targetName);
			OnStartEffect(target == null ? null : target.gameObject, engine, thread);
		}

		protected abstract void OnStartEffect(GameObject target, AdvEngine engine, AdvScenarioThread thread);
	}

	// Utage's character command: shows a character by the label in Arg1 on the layer in Arg3.
	public class AdvCommandCharacter : AdvCommand
	{
		public AdvCommandCharacter(StringGridRow row, AdvSettingDataManager dataManager) : base(row)
		{
			CharacterInfo = AdvCharacterInfo.Create(this, dataManager);
			AddLoadGraphic(CharacterInfo.Graphic);
		}

		public AdvCharacterInfo CharacterInfo { get; private set; }

		public override void DoCommand(AdvEngine engine)
		{
			if (CharacterInfo.IsHide)
			{
				engine.GraphicManager.CharacterManager.FadeOut(CharacterInfo.Label, 0);
				return;
			}
			AdvGraphicInfo graphic = CharacterInfo.Graphic == null ? null : CharacterInfo.Graphic.Main;
			engine.GraphicManager.CharacterManager.DrawCharacter(ParseCellOptional(AdvColumnName.Arg3, string.Empty), CharacterInfo.Label, new AdvGraphicOperaitonArg(this, graphic));
		}
	}

	public delegate void CreateCustomCommandFromID(string id, StringGridRow row, AdvSettingDataManager dataManager, ref AdvCommand command);

	public static class AdvCommandParser
	{
		// Handlers the custom command managers add on boot; each may set the command for an id it knows.
		public static CreateCustomCommandFromID OnCreateCustomCommandFromID;

		// Makes the command the row's Command cell names.
		public static AdvCommand CreateCommand(StringGridRow row, AdvSettingDataManager dataManager)
		{
			string id = row.ParseCellOptional(AdvColumnName.Command.QuickToString(), string.Empty);
			AdvCommand command = null;
			if (OnCreateCustomCommandFromID != null)
			{
				OnCreateCustomCommandFromID(id, row, dataManager, ref command);
			}
			if (command == null && id == "Character")
			{
				command = new AdvCommandCharacter(row, dataManager);
			}
			if (command == null)
			{
				Debug.LogError(row.ToErrorString("Unknown command " + id));
			}
			return command;
		}
	}
}
