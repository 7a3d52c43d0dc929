/*
 * Replaces UnityEngine.Debug for this code. Because this Debug is declared in the global
 * namespace, plain Debug calls bind to it instead of the type imported by using UnityEngine. Its
 * log, warning, error, assert and draw methods have empty bodies, so those calls do nothing,
 * including the LogError calls elsewhere; only Break forwards to Unity. DEBUG separately shows a
 * frames-per-second label through OnGUI, averaged over half-second intervals and optionally placed
 * at Start_Point's screen position.
 */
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
        // Fully qualified because plain Debug here means this class.
        UnityEngine.Debug.Break();
    }

    /// <summary>
    /// The float and int overloads let either duration type bind.
    /// </summary>
    public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    public static void DrawLine(Vector3 start, Vector3 end, Color color, int duration) { }
}

public class DEBUG : MonoBehaviour
{
    public bool SHOW_FPS = false;

    float accum = 0; // FPS accumulated over the interval
    int frames = 0; // Frames drawn over the interval
    /// <summary>
    /// Starts at 0, so the first OnGUI with SHOW_FPS computes a reading at once.
    /// </summary>
    float timeleft; // Left time for current interval
    float updateInterval = 0.5F;
    float fps = 0;
    [HideInInspector]
    public GameObject Start_Point;
    string format = string.Empty;

    void Awake()
    {
    }

    void Update()
    {
        if (SHOW_FPS)
        {
            timeleft -= Time.deltaTime;
            // timeScale / deltaTime is the current frame rate scaled by time scale; OnGUI divides
            // the sum by frames to average it.
            accum += Time.timeScale / Time.deltaTime;
            ++frames;
        }
    }

    public void OnGUI()
    {
        GUI.skin.label.alignment = TextAnchor.MiddleLeft;
        float x = 0;
        float y = 0;
        if (Start_Point != null)
        {
            Vector3 Transformed = Camera.main.WorldToScreenPoint(Start_Point.transform.position);
            y = -Transformed.y;
            x = Transformed.x;
        }

        if (SHOW_FPS)
        {
            if (timeleft <= 0.0)
            {
                fps = (accum / frames);
                // Readings above 60 show as "60 FPS"; single-digit readings get a leading space,
                // so 7 shows as " 7 FPS".
                if (fps > 60.0f)
                {
                    format = "60 FPS";
                }
                else if (fps >= 10)
                {
                    format = "" + (int)fps + " FPS";
                }
                else
                {
                    format = " " + (int)fps + " FPS";
                }
                timeleft = updateInterval;
                accum = 0.0F;
                frames = 0;
            }

            // Readings below 10 are drawn in red and the rest in green.
            if (fps < 10.0f)
            {
                GUI.color = Color.red;
            }
            else
            {
                GUI.color = Color.green;
            }
            GUI.Label(new Rect(x, y, 200, 20), format);
        }
    }
}
