/*
 * Declares six named tree kinds, numbered implicitly from zero.
 */
namespace UnityEditor.XCodeEditor
{
	public enum TreeEnum
	{
		/// <summary>
		/// ABSOLUTE is 0, so an unassigned TreeEnum defaults to it.
		/// </summary>
		ABSOLUTE,
		GROUP,
		BUILT_PRODUCTS_DIR,
		DEVELOPER_DIR,
		SDKROOT,
		SOURCE_ROOT,
	}
}
