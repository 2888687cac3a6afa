/*
 * Thin wrapper over Unity's Debug log.
 */
using UnityEngine;

namespace Planet.Tools
{
    public static class Logger
    {
        public enum LogComponents
        {
            Ads,
            Network
        }

        public static void Log(LogComponents component, string message)
        {
            // Component logs appear only in debug builds, prefixed with the component name, for
            // example "Network: Network threads ended"; LogError and LogForcibly print in every
            // build.
            if (Debug.isDebugBuild)
                Debug.Log(component + ": " + message);
        }

        public static void LogError(string message)
        {
            Debug.LogError(message);
        }

        public static void LogForcibly(string message)
        {
            Debug.Log(message);
        }
    }
}
