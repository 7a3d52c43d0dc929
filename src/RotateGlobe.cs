/*
 * On trigger, spins about Eular_Angles at a speed starting at 5 that drops by one per second, so
 * the rotation stops after five seconds.
 */
using UnityEngine;

public class RotateGlobe : RespawnEraserTriggers
{
    float Velocity;
    public Vector3 Eular_Angles = Vector3.zero;

    public override bool Trigger()
    {
        if(TRIGGERED) { return false; }
        TRIGGERED = true;
        Velocity = 5;
        return true;
    }

    void Update()
    {
        Velocity = Mathf.Max(Velocity - Time.deltaTime,0);
        transform.Rotate(Eular_Angles * Velocity * Time.deltaTime * 100, Space.Self);
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawLine(gameObject.transform.position, gameObject.transform.position+Eular_Angles);
    }
}
