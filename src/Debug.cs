using UnityEngine;
using System.Collections.Generic;

public class DebugPrint
{
    public Color color;
    public string Message;
}

public class Debug
{
    public static List<DebugPrint> Debug_Prints;

    public static void Assert(bool condition) { }

    public static void LogFormat(string format) { }

    public static void LogFormat(string format, params object[] args) { }

    public static void LogWarningFormat(string format) { }

    public static void LogWarningFormat(string format, params object[] args) { }

    public static void LogErrorFormat(string format) { }

    public static void LogErrorFormat(string format, params object[] args) { }

    public static void Log(object message, object message2) { }

    public static void Log(object message) { }

    public static void LogWarning(object message) { }

    public static void LogWarning(object message1, object message2) { }

    public static void LogError(object message, object message2) { }

    public static void LogError(object message) { }

    public static void Break()
    {
        UnityEngine.Debug.Break();
    }

    public static void DrawLine(Vector3 P2, Vector3 P3, Color urg, float duh) { }
    public static void DrawLine(Vector3 P2, Vector3 P3, Color urg, int duh) { }
}
