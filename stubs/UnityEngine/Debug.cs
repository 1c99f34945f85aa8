// Stand-in for the Unity engine: Debug. It writes to the console (while Host.Echo) and to Host.Logs; lines draw nothing.
using System;

namespace UnityEngine
{
	public sealed class Debug
	{
		/// <summary>
		/// Unlike Unity, the kind is written into the text itself, and the context object is
		/// ignored rather than linked to the console entry.
		/// </summary>
		static void Write(string kind, object message, Object context)
		{
			string line = kind + (message == null ? "Null" : message.ToString());
			Host.Logs.Add(line);
			if (Host.Echo) Console.WriteLine(line);
		}

		public static void Log(object message) { Write("", message, null); }
		public static void Log(object message, Object context) { Write("", message, context); }
		public static void LogWarning(object message) { Write("Warning: ", message, null); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message, context); }
		public static void LogError(object message) { Write("Error: ", message, null); }
		public static void LogError(object message, Object context) { Write("Error: ", message, context); }
		public static void LogException(Exception exception) { Write("Exception: ", exception, null); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}
}
