/*
 * Holds one fading loop. Each Update moves it to Location and raises its volume toward 1 at one
 * unit per second while INCREASE is set. Otherwise it lowers the volume at two units per second
 * and returns true once it reaches 0.
 */
using UnityEngine;

public class AudioLoop
{
    public GameObject Audio_Loop;
    public AudioSource Audio_Source;
    public Transform Location;

    public bool INCREASE = true;
    public float Volume;

    public bool Update()
    {
        Audio_Loop.transform.position = Location.position;

        if (INCREASE)
        {
            Volume = Mathf.Min(1.0f, Volume + Time.deltaTime);
            Audio_Source.volume = Volume;
        }
        else
        {
            Volume = Mathf.Max(0.0f, Volume - (Time.deltaTime * 2.0f));
            Audio_Source.volume = Volume;
            // The Max clamp makes the volume land exactly on 0, so this equality check is reached.
            if (Volume == 0.0f)
            {
                return true;
            }
        }

        return false;
    }
}
