using System.Collections.Generic;
using UnityEngine;

namespace CyteNex
{
    // Logs through UnityEngine.Debug. A context registered at a level logs that level and the more severe ones
    // (LogType orders Error < Warning < Log); contexts that never registered log everything.
    public static class Diagnostics
    {
        private static Dictionary<object, LogType> m_logLevels = new Dictionary<object, LogType>();

        public static void RegisterContextForLogging(Object context, LogType logLevel)
        {
            if ((object)context != null)
            {
                m_logLevels[context] = logLevel;
            }
        }

        public static void Log(object message, object context)
        {
            if (Logs(LogType.Log, context))
            {
                Debug.Log(message, context as Object);
            }
        }

        public static void LogWarning(object message, object context)
        {
            if (Logs(LogType.Warning, context))
            {
                Debug.LogWarning(message, context as Object);
            }
        }

        public static void LogError(object message, object context)
        {
            if (Logs(LogType.Error, context))
            {
                Debug.LogError(message, context as Object);
            }
        }

        private static bool Logs(LogType type, object context)
        {
            LogType level;
            return context == null || !m_logLevels.TryGetValue(context, out level) || type <= level;
        }
    }
}
