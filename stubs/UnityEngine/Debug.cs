// Stand-in for the Unity engine: Debug writes each message to the console (stdout), one line each.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Write("Log", message); }
		public static void LogWarning(object message) { Write("Warning", message); }
		public static void LogError(object message) { Write("Error", message); }

		static void Write(string kind, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			// One message, one line: line breaks inside it are shown as "\n".
			Console.WriteLine(kind + ": " + text.Replace("\r", "").Replace("\n", "\\n"));
		}
	}
}
