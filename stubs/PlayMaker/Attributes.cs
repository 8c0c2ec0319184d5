// Stands in for PlayMaker's action attributes (HutongGames.PlayMaker): editor hints that the runtime ignores.
using System;

namespace HutongGames.PlayMaker
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActionCategoryAttribute : Attribute
	{
		public ActionCategoryAttribute(string category) { Category = category; }
		public string Category { get; private set; }
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string text) { Text = text; }
		public string Text { get; private set; }
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class TitleAttribute : Attribute
	{
		public TitleAttribute(string text) { Text = text; }
		public string Text { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RequiredFieldAttribute : Attribute { }

	/// <summary>
	/// Only two hints exist here; PlayMaker's UIHint has many more, such as Tag and Layer.
	/// </summary>
	public enum UIHint { None, TextArea }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class UIHintAttribute : Attribute
	{
		public UIHintAttribute(UIHint hint) { Hint = hint; }
		public UIHint Hint { get; private set; }
	}
}
