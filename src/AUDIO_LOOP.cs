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
        StartAudioLoop(audio_loop_name, transform);
    }

    public void StartAudioLoop(string audio_loop_name, Transform location)
    {
        foreach (AudioLoop a in Audio_Loops_List)
        {
            if (a.Audio_Loop.name == audio_loop_name)
            {
                a.INCREASE = true;
                return;
            }
        }

        foreach (GameObject a in m_Sources)
        {
            if (a.name == audio_loop_name)
            {
                AudioLoop b = new AudioLoop();
                GameObject c = Instantiate(a.gameObject,
                    location.position, Quaternion.identity) as GameObject;
                c.name = audio_loop_name;

                c.transform.parent = LINKER.m._HOLDER.Audio_Loops_Holder;

                b.Audio_Loop = c;
                b.Location = location;
                b.Audio_Source = c.GetComponent<AudioSource>();
                Audio_Loops_List.Add(b);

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
        Audio_Loops_Remove = new List<AudioLoop>();
        bool flag = false;
        foreach (AudioLoop al in Audio_Loops_List)
        {
            flag = al.Update();
            if (flag)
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
