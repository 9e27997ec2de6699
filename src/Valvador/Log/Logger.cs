/*
 * Forwards error messages and their format arguments to ArchLogger.Error.
 */
namespace Valvador.Log
{
	public static class Logger
	{
		public static void Error(object message, params object[] args)
		{
			ArchLogger.Error(message, args);
		}
	}
}
