/*
 * Trigger makes Turn_This_Off flicker, and Setup makes it active again and rearms the trigger.
 */
using UnityEngine;
using System.Collections;

public class IfHitTurnOff : RespawnEraserTriggers
{
    public GameObject Turn_This_Off;
    public float[] Texture_Timers;

    void Start()
    {
        StopCoroutine("FlickerABit");
        Turn_This_Off.SetActive(true);
    }

    public override void Setup()
    {
        TRIGGERED = false;
        StopCoroutine("FlickerABit");
        Turn_This_Off.SetActive(true);
    }

    public override bool Trigger()
    {
        if(TRIGGERED) { return false; }
        TRIGGERED = true;
        StartCoroutine("FlickerABit");
        return true;
    }

    /// <summary>
    /// The first wait is Texture_Timers[0], then each later entry sets the next wait. With {0.5,
    /// 0.2, 0.3}, the object turns off at 0.5 seconds and on again 0.2 seconds later, and the
    /// coroutine ends after that.
    /// </summary>
    IEnumerator FlickerABit()
    {
        float next_time = Time.time + Texture_Timers[0];
        for(int i=1; i<Texture_Timers.Length;i++)
        {
            while(Time.time < next_time)
            {
                yield return null;
            }
            Debug.Log("SETTING ACTIVE" + Turn_This_Off.activeSelf + " "+Time.time);
            Turn_This_Off.SetActive(!Turn_This_Off.activeSelf);
            next_time = Time.time + Texture_Timers[i];
        }
    }
}
