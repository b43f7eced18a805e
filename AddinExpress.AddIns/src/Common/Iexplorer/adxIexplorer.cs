/*
 * The library's browser helpers would live in this namespace; the add-in only names it in a using
 * line, so it holds nothing yet.
 */
namespace AddinExpress.AddIns.Common.Iexplorer
{
	public static class adxIexplorer
	{
	}
}
