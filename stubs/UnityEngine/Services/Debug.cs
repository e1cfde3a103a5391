// Stand-in for Unity's Debug (UnityEngine): log lines go to Logged, or to the console when nobody listens.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Each logged line, e.g. for a host to show.</summary>
        public static event Action<string> Logged;

        public static void Log(object message) => Write(message?.ToString() ?? "Null");
        public static void LogError(object message) => Write("Error: " + message);

        static void Write(string line)
        {
            if (Logged != null)
            {
                Logged(line);
            }
            else
            {
                Console.WriteLine(line);
            }
        }
    }
}
