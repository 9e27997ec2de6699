/*
 * Holds one static read-only integer field, fixed at zero.
 */
namespace Valvador.Android
{
	public static class AndroidOsBuild
	{
		public static readonly int SDK_INT = 0;
	}
}
