/*
 * Field attribute storing a Min and Max float pair, read-only after construction, with no check
 * that Min ≤ Max.
 */
using System;

namespace AdvancedInspector
{
	[AttributeUsage(AttributeTargets.Field)]
	public class RangeValueAttribute : Attribute
	{
		public RangeValueAttribute(float min, float max)
		{
			Min = min;
			Max = max;
		}

		public float Min { get; }
		public float Max { get; }
	}
}
