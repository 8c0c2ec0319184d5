// Stand-in for Unity.IL2CPP.CompilerServices (Il2CppSetOption, Option): IL2CPP code-generation hints, which .NET ignores.
using System;

namespace Unity.IL2CPP.CompilerServices
{
	public enum Option { NullChecks = 1, ArrayBoundsChecks = 2, DivideByZeroChecks = 3 }

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Property, Inherited = false, AllowMultiple = true)]
	public class Il2CppSetOptionAttribute : Attribute
	{
		public Option Option { get; private set; }
		public object Value { get; private set; }

		public Il2CppSetOptionAttribute(Option option, object value) { Option = option; Value = value; }
	}
}
