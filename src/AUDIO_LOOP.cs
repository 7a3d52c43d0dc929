/*
 * Manages named looping sounds that follow a transform and fade in and out. StartAudioLoop either
 * revives a running loop of that name or instantiates the matching entry of m_Sources under the
 * loops holder. StopAudioLoop only flags a fade-out, and Update advances each AudioLoop and
 * destroys the ones that report silence.
 */
using UnityEngine;
using System.Collections.Generic;

public class AUDIO_LOOP : MonoBehaviour
{
    public List<GameObject> m_Sources;

    List<AudioLoop> Audio_Loops_List;
    List<AudioLoop> Audio_Loops_Remove;

    void Awake()
    {
        Audio_Loops_List = new List<AudioLoop>();
    }

    public void StartAudioLoop(string audio_loop_name)
    {
        // Without a location, the loop follows this object's transform.
        StartAudioLoop(audio_loop_name, transform);
    }

    public void StartAudioLoop(string audio_loop_name, Transform location)
    {
        // A loop that already exists, even one fading out, is reused and fades back in, so there
        // is one instance per name.
        foreach (AudioLoop a in Audio_Loops_List)
        {
            if (a.Audio_Loop.name == audio_loop_name)
            {
                a.INCREASE = true;
                return;
            }
        }

        // Uses the first m_Sources entry whose name matches exactly; with no match, nothing
        // starts.
        foreach (GameObject source in m_Sources)
        {
            if (source.name == audio_loop_name)
            {
                AudioLoop new_loop = new AudioLoop();
                GameObject loop_object = Instantiate(source.gameObject,
                    location.position, Quaternion.identity);
                // Renamed because Instantiate gives the copy a different name, and the name checks
                // above compare against audio_loop_name.
                loop_object.name = audio_loop_name;

                loop_object.transform.parent = LINKER.m._HOLDER.Audio_Loops_Holder;

                new_loop.Audio_Loop = loop_object;
                new_loop.Location = location;
                new_loop.Audio_Source = loop_object.GetComponent<AudioSource>();
                Audio_Loops_List.Add(new_loop);

                break;
            }
        }
    }

    public void StopAudioLoop(string audio_loop_name)
    {
        foreach (AudioLoop a in Audio_Loops_List)
        {
            if (a.Audio_Loop.name == audio_loop_name)
            {
                a.INCREASE = false;
            }
        }
    }

    void Update()
    {
        // Finished loops are collected first because removing from the list inside its foreach
        // would throw.
        Audio_Loops_Remove = new List<AudioLoop>();
        bool faded_out = false;
        foreach (AudioLoop al in Audio_Loops_List)
        {
            faded_out = al.Update();
            if (faded_out)
            {
                Audio_Loops_Remove.Add(al);
            }
        }

        foreach (AudioLoop al in Audio_Loops_Remove)
        {
            Destroy(al.Audio_Loop);
            Audio_Loops_List.Remove(al);
        }
    }
}
