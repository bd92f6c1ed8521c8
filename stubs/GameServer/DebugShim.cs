// Stands in for UnityEngine.Debug, which the linked src/CustomPacker.cs logs through (internal, so it never clashes with the engine stand-in).
namespace UnityEngine
{
	internal static class Debug
	{
		public static void Log(object message) { System.Console.Error.WriteLine(message); }
		public static void LogError(object message) { System.Console.Error.WriteLine(message); }
	}
}
