// Stands in for PlayMaker's variables (HutongGames.PlayMaker): named values an FSM and its actions share.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public abstract class NamedVariable
	{
		public string Name { get; set; }

		// An action field set to use a variable reads that variable; with no variable named it is "none".
		public bool UseVariable { get; set; }

		public bool IsNone { get { return UseVariable && string.IsNullOrEmpty(Name); } }

		public static bool IsNullOrNone(NamedVariable variable) { return variable == null || variable.IsNone; }
	}

	public class FsmFloat : NamedVariable
	{
		public float Value { get; set; }
		public static implicit operator FsmFloat(float value) { return new FsmFloat { Value = value }; }
	}

	public class FsmInt : NamedVariable
	{
		public int Value { get; set; }
		public static implicit operator FsmInt(int value) { return new FsmInt { Value = value }; }
	}

	public class FsmBool : NamedVariable
	{
		public bool Value { get; set; }
		public static implicit operator FsmBool(bool value) { return new FsmBool { Value = value }; }
	}

	public class FsmString : NamedVariable
	{
		public string Value { get; set; } = string.Empty;
	}

	public class FsmVector2 : NamedVariable
	{
		public Vector2 Value { get; set; }
		public static implicit operator FsmVector2(Vector2 value) { return new FsmVector2 { Value = value }; }
	}

	public class FsmVector3 : NamedVariable
	{
		public Vector3 Value { get; set; }
		public static implicit operator FsmVector3(Vector3 value) { return new FsmVector3 { Value = value }; }
	}

	public class FsmColor : NamedVariable
	{
		public Color Value { get; set; }
		public static implicit operator FsmColor(Color value) { return new FsmColor { Value = value }; }
	}

	public class FsmGameObject : NamedVariable
	{
		public GameObject Value { get; set; }
	}

	public class FsmEnum : NamedVariable
	{
		public Enum Value { get; set; }
	}

	public class FsmArray : NamedVariable
	{
		public object[] Values { get; set; } = new object[0];

		// Setting past the end grows the array, as an array variable resized in the editor would be.
		public void Set(int index, object value)
		{
			if (index >= Values.Length)
			{
				object[] grown = Values;
				Array.Resize(ref grown, index + 1);
				Values = grown;
			}
			Values[index] = value;
		}
	}

	public class FsmOwnerDefault
	{
		public OwnerDefaultOption OwnerOption { get; set; }
		public FsmGameObject GameObject { get; set; } = new FsmGameObject();
	}

	public enum OwnerDefaultOption { UseOwner, SpecifyGameObject }

	public class FsmEvent
	{
		public FsmEvent(string name) { Name = name; }
		public string Name { get; private set; }

		// Sent by the FSM when every action of the active state has finished.
		public static readonly FsmEvent Finished = new FsmEvent("FINISHED");
	}

	// The variables of one FSM, by name. Without an FSM asset a variable is made the first time it is asked for.
	public class FsmVariables
	{
		readonly Dictionary<string, NamedVariable> m_variables = new Dictionary<string, NamedVariable>();

		T Get<T>(string name) where T : NamedVariable, new()
		{
			NamedVariable variable;
			if (!m_variables.TryGetValue(name, out variable))
			{
				variable = new T { Name = name };
				m_variables.Add(name, variable);
			}
			return (T)variable;
		}

		public FsmBool GetFsmBool(string name) { return Get<FsmBool>(name); }
		public FsmGameObject GetFsmGameObject(string name) { return Get<FsmGameObject>(name); }
		public FsmEnum GetFsmEnum(string name) { return Get<FsmEnum>(name); }
		public FsmArray GetFsmArray(string name) { return Get<FsmArray>(name); }
	}
}
