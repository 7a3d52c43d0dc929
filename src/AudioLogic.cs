/*
 * AudioLogic pairs a clip name with a start time. AudioLogicClip holds a list of prefabs that
 * starts with the one given to its constructor.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioLogic
{
    public string Clip_Name = string.Empty;
    public float Start_Time;

    public AudioLogic(string clip_name, float start_time)
    {
        Clip_Name = clip_name;
        Start_Time = start_time;
    }
}

public class AudioLogicClip
{
    public List<GameObject> Prefab;

    public AudioLogicClip(GameObject prefab)
    {
        Prefab = new List<GameObject>();
        Prefab.Add(prefab);
    }
}
