/*
 * Base for hit reactions: Trigger returns true only for the first hit, and Setup rearms it.
 */
using UnityEngine;

public class RespawnEraserTriggers : MonoBehaviour
{
    public bool TRIGGERED = false;

    public virtual void Setup()
    {
        TRIGGERED = false;
    }

    public virtual bool Trigger()
    {
        if(TRIGGERED) { return false; }
        TRIGGERED = true;
        return true;
    }
}
