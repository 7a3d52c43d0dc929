/*
 * Trigger plays a squeak and starts a countdown as long as the thrash clip. Update scrubs that
 * clip by hand while blending weight from idle toward thrash and back. It clears TRIGGERED once
 * the timer reaches zero, so Ned can be hit again.
 */
using UnityEngine;

public class NedController : RespawnEraserTriggers
{
    public Animation Ned_Animation;

    public float Hold_Animation_Timer;
    float Thrash_Animation_Length;
    void Start()
    {
        Ned_Animation.Play("idle");
        Thrash_Animation_Length = Ned_Animation.GetComponent<Animation>()["thrash"].length;
        // Thrash sits on a higher layer, clamps at its end and stays enabled at weight 0, so only
        // normalizedTime and weight drive it.
        Ned_Animation["thrash"].layer = 10;
        Ned_Animation["thrash"].wrapMode = WrapMode.ClampForever;
        Ned_Animation["thrash"].enabled = true;
        Ned_Animation["thrash"].weight = 0;
    }

    public override bool Trigger()
    {
        if (TRIGGERED) { return false; }
        TRIGGERED = true;

        LINKER.m._AUDIO.PlayAudioOneShot("NedSqueak", Ned_Animation.transform.position);
        Hold_Animation_Timer = Thrash_Animation_Length;
        return true;
    }
    void Update()
    {
        if (Hold_Animation_Timer > 0)
        {
            Ned_Animation["thrash"].normalizedTime = 1 - Hold_Animation_Timer / Thrash_Animation_Length;
            Hold_Animation_Timer = Mathf.Max(Hold_Animation_Timer - Time.deltaTime, 0);

            // Rises from 0 to half the clip length at the midpoint and falls back to 0; with a
            // 2-second clip it peaks at 1 when 1 second remains.
            float progress = (Thrash_Animation_Length/2) - Mathf.Abs((Thrash_Animation_Length/2) - Hold_Animation_Timer);

            Ned_Animation["idle"].weight = 1 - progress;
            Ned_Animation["thrash"].weight = progress;
        }
        else
        {
            TRIGGERED = false;
            Ned_Animation["idle"].weight = 1;
            Ned_Animation["thrash"].weight = 0;
        }
    }
}
