/*
 * Enumeration whose only member is Button.
 */
namespace AdvancedInspector
{
	public enum MethodDisplay
	{
		Button
	}
}
