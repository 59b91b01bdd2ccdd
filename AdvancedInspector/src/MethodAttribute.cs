using System;

namespace AdvancedInspector
{
	/// <summary>
	/// Attribute specific to methods.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class MethodAttribute : Attribute
	{
		public MethodAttribute() {}

		/// <summary>
		/// Creats an Attribute specific to methods.
		/// </summary>
		/// <param name="display">How to display the method: context or button</param>
		public MethodAttribute(MethodDisplay display)
		{
			this.display = display;
		}

		/// <summary>
		/// Gets/sets the display mode.
		/// </summary>
		public MethodDisplay Display
		{
			get { return display; }
			set { display = value; }
		}
		/// <summary>
		/// This initializer runs before either constructor body, so a bare [Method] shows a button
		/// unless the display constructor overrides it.
		/// </summary>
		MethodDisplay display = MethodDisplay.Button;
	}
}
