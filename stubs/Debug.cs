// Stand-in for the Unity engine: the console and the scene view's debug lines, written for this project; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>The lines drawn and not yet expired, as the scene view would show them.</summary>
        public static readonly List<(Vector3 Start, Vector3 End, Color Color, float Until)> Lines = new List<(Vector3, Vector3, Color, float)>();

        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine(exception);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0)
        {
            Lines.Add((start, end, color, Time.time + duration));
        }

        public static void DrawRay(Vector3 start, Vector3 dir)
        {
            DrawLine(start, start + dir, Color.white);
        }
    }
}
