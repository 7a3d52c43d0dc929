// Stand-in for the Google VR SDK's controller (a device): the host sets the controller's state each
// frame and says which object the laser pointer is on. The VR SDK cannot be had here.
using System;
using UnityEngine;

public enum GvrConnectionState { Disconnected = 1, Connected = 4 }

public static class GvrController
{
    public static GvrConnectionState State { get; set; } = GvrConnectionState.Connected;
    public static Quaternion Orientation { get; set; } = Quaternion.identity;
    public static bool AppButton { get; set; }
    public static bool ClickButtonDown { get; set; }
    public static bool ClickButtonUp { get; set; }
    public static bool ClickButton { get; set; }
    public static bool TouchDown { get; set; }
    public static bool IsTouching { get; set; }
    public static bool TouchUp { get; set; }
    public static Vector2 TouchPos { get; set; }
    public static bool Recentered { get; set; }

    internal static void Reset()
    {
        State = GvrConnectionState.Connected;
        Orientation = Quaternion.identity;
        AppButton = ClickButtonDown = ClickButtonUp = ClickButton = false;
        TouchDown = IsTouching = TouchUp = Recentered = false;
        TouchPos = new Vector2(0.5f, 0.5f);
    }
}

public class GvrLaserPointer : MonoBehaviour
{
    static GameObject s_Current;

    public GameObject Current_GameObject { get { return s_Current; } }

    // Host side: the object the pointer now rests on, or null.
    public static void Point(GameObject target) { s_Current = target; }
}

// Moves its object as the controller moves: turned by the controller's orientation and held at the
// end of an arm from the shoulder, so swinging the controller moves it.
public class GvrTrackedController : MonoBehaviour
{
    public Vector3 Shoulder = new Vector3(0.2f, -0.5f, 0f);
    public float Arm_Length = 0.5f;

    void Update()
    {
        transform.localRotation = GvrController.Orientation;
        transform.localPosition = Shoulder + GvrController.Orientation * new Vector3(0f, 0f, Arm_Length);
    }
}
