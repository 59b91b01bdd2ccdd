/*
 * Class attribute holding one flag, InspectDefaultItems, which is set through the constructor and
 * read-only afterwards.
 */
using System;

namespace AdvancedInspector
{
	[AttributeUsage(AttributeTargets.Class)]
	public class AdvancedInspectorAttribute : Attribute
	{
		public AdvancedInspectorAttribute(bool inspectDefaultItems)
		{
			InspectDefaultItems = inspectDefaultItems;
		}

		public bool InspectDefaultItems { get; }
	}
}
