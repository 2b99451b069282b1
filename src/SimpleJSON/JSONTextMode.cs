/*
 * Two layouts for JSON text; Compact is 0 and so is the default.
 */
namespace SimpleJSON
{
	public enum JSONTextMode
	{
		Compact,
		Indent,
	}
}
