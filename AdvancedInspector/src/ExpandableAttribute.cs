/*
 * Field attribute carrying two independent flags, Expandable and Expanded, fixed at construction
 * and exposed read-only.
 */
using System;

namespace AdvancedInspector
{
	[AttributeUsage(AttributeTargets.Field)]
	public class ExpandableAttribute : Attribute
	{
		public ExpandableAttribute(bool expandable, bool expanded)
		{
			Expandable = expandable;
			Expanded = expanded;
		}

		public bool Expandable { get; }
		public bool Expanded { get; }
	}
}
