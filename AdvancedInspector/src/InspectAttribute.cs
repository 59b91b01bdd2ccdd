using System;

namespace AdvancedInspector
{
	/// <summary>
	/// Shows a member in the inspector only while the named bool property or method of its owner is true.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Method)]
	public class InspectAttribute : Attribute
	{
		public InspectAttribute(string condition)
		{
			Condition = condition;
		}

		public string Condition { get; }
	}
}
