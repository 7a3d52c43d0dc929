/*
 * Plays positional one-shot sounds and a background track that crossfades between two
 * AudioSources. Start groups the prefabs by the part of their name before the first underscore,
 * creates the two sources, and sets I_AM_READY after half a second. PlayAudioOneShot only queues
 * positions; LateUpdate spawns the queued instances under the one-shot holder, and Update destroys
 * the ones that have finished. Update also ramps both background volumes toward the source that
 * PLAYING selects. PlayAudioClip switches PLAYING to the other source and plays the first clip
 * whose name starts with the requested text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AUDIO : WAITFORME
{
    /// <summary>
    /// Keyed by the settings component's Animation_Name, while each stored AudioLogic gets the
    /// prefab's name prefix and Start_Time; Add throws on a duplicate key.
    /// </summary>
    public Dictionary<string, AudioLogic> Audio_Logic;
    /// <summary>
    /// Maps a name prefix to every prefab that shares it, so prefabs named "Door_1" and "Door_2"
    /// both land under "Door" and one-shots of "Door" pick between them at random.
    /// </summary>
    public Dictionary<string, AudioLogicClip> Audio_Logic_Clips;
    public List<GameObject> Audio_Logic_Prefabs;
    public AudioClip[] m_AudioClips;
    public AudioSource[] m_AudioSources;
    /// <summary>
    /// 0 or 1 means that source fades in and the other fades out; 2 or 3 means the last lookup
    /// failed and both fade out.
    /// </summary>
    public int PLAYING;

    /// <summary>
    /// Positions requested since the last LateUpdate, grouped by clip name.
    /// </summary>
    Dictionary<string, List<Vector3>> Sounds_This_Frame;

    float Audio_1_Volume;
    /// <summary>
    /// Starts above MAX_VOLUME; with PLAYING at its default 0, the first Update clamps it down to
    /// 0.5.
    /// </summary>
    float Audio_0_Volume = 0.7f;
    float MAX_VOLUME = 0.5f;

    IEnumerator Start()
    {
        Audio_Logic = new Dictionary<string, AudioLogic>();
        Audio_Logic_Clips = new Dictionary<string, AudioLogicClip>();

        foreach (GameObject prefab in Audio_Logic_Prefabs)
        {
            // Splits on the character '_', so a name with no underscore uses the whole name as its
            // key.
            string[] split = prefab.name.Split("_"[0]);
            string Animation_Name = split[0];

            CA_AudioSettings m_AudioSettings = prefab.GetComponent<CA_AudioSettings>();
            if (m_AudioSettings != null)
            {
                Audio_Logic.Add(m_AudioSettings.Animation_Name, new AudioLogic(Animation_Name, m_AudioSettings.Start_Time));
            }

            if (Audio_Logic_Clips.ContainsKey(Animation_Name))
            {
                Audio_Logic_Clips[Animation_Name].Prefab.Add(prefab);
            }
            else
            {
                Audio_Logic_Clips.Add(Animation_Name, new AudioLogicClip(prefab));
            }
        }
        // After indexing, the prefab references are held only in the dictionaries.
        Audio_Logic_Prefabs = new List<GameObject>();

        Sounds_This_Frame = new Dictionary<string, List<Vector3>>();

        m_AudioSources = new AudioSource[2];
        m_AudioSources[0] = gameObject.AddComponent<AudioSource>();
        m_AudioSources[1] = gameObject.AddComponent<AudioSource>();

        yield return new WaitForSeconds(0.5F);

        I_AM_READY = true;
    }

    public void PlayAudioOneShot(string clip_name, Vector3 source)
    {
        // Repeated requests for one clip in the same frame accumulate in one list.
        if (Sounds_This_Frame.ContainsKey(clip_name))
        {
            Sounds_This_Frame[clip_name].Add(source);
        }
        else
        {
            List<Vector3> new_pos_list = new List<Vector3>();
            new_pos_list.Add(source);
            Sounds_This_Frame.Add(clip_name, new_pos_list);
        }
    }

    void LateUpdate()
    {
        foreach (KeyValuePair<string, List<Vector3>> sound in Sounds_This_Frame)
        {
            List<GameObject> prefabs = new List<GameObject>();

            // Unknown names are skipped, and their positions are dropped when the queue is
            // replaced below.
            if (Audio_Logic_Clips.ContainsKey(sound.Key))
            {
                prefabs = Audio_Logic_Clips[sound.Key].Prefab;
            }
            else
            {
                Debug.LogError("Unable to find audio clip " + sound.Key);
                continue;
            }

            int count = 0;
            foreach (Vector3 pos in sound.Value)
            {
                // The int overload excludes the upper bound, so the index runs from 0 to Count -
                // 1.
                int random = Random.Range(0, prefabs.Count);

                GameObject new_audio = Instantiate(prefabs[random].gameObject,
                    pos, Quaternion.identity);

                new_audio.transform.parent = LINKER.m._HOLDER.Audio_One_Shots_Holder;

                // Count is checked after each spawn, so at most four instances per clip name per
                // frame: six requests give four sounds.
                count++;
                if (count > 3)
                {
                    break;
                }
            }
        }

        // Replacing the dictionary clears the queue for the next frame.
        Sounds_This_Frame = new Dictionary<string, List<Vector3>>();
    }

    public float PlayAudioClip(string clip_name, bool LOOP = false, bool CROSSFADE = true)
    {
        // Toggles the target: 0 or 2 becomes 1, and 1 or 3 becomes 0, so after a failed lookup the
        // alternation continues from the source last targeted.
        if (PLAYING == 0 || PLAYING == 2)
        {
            PLAYING = 1;
        }
        else if (PLAYING == 1
            || PLAYING == 3)
        {
            PLAYING = 0;
        }

        // Only the incoming source is stopped; the outgoing one keeps playing while Update fades
        // it out.
        m_AudioSources[PLAYING].Stop();

        for (int i = 0; i < m_AudioClips.Length; i++)
        {
            // Prefix match in array order: "Theme" also matches "Theme_Night", and the first such
            // clip wins.
            if (m_AudioClips[i].name.StartsWith(clip_name))
            {
                m_AudioSources[PLAYING].clip = m_AudioClips[i];
                m_AudioSources[PLAYING].loop = LOOP;
                m_AudioSources[PLAYING].Play();

                // Without a crossfade, the new source jumps straight to MAX_VOLUME while the other
                // still fades down gradually.
                if (!CROSSFADE)
                {
                    if (PLAYING == 0)
                    {
                        Audio_0_Volume = MAX_VOLUME;
                    }
                    else if (PLAYING == 1)
                    {
                        Audio_1_Volume = MAX_VOLUME;
                    }
                }

                // Returns the clip length in seconds.
                return m_AudioClips[i].length;
            }
        }

        // No clip matched: adding 2 makes Update fade both sources out, and the incoming source
        // has already been stopped.
        PLAYING += 2;

        return 0.0f;
    }

    void Update()
    {
        if (PLAYING == 0)
        {
            // Volume moves by one unit per second, so a full fade from 0.5 to 0 takes half a
            // second.
            Audio_0_Volume = Mathf.Min(Audio_0_Volume + Time.deltaTime, MAX_VOLUME);
            Audio_1_Volume = Mathf.Max(Audio_1_Volume - Time.deltaTime, 0.0f);
        }
        else if (PLAYING == 1)
        {
            Audio_1_Volume = Mathf.Min(Audio_1_Volume + Time.deltaTime, MAX_VOLUME);
            Audio_0_Volume = Mathf.Max(Audio_0_Volume - Time.deltaTime, 0.0f);
        }
        else
        {
            Audio_1_Volume = Mathf.Max(Audio_1_Volume - Time.deltaTime, 0.0f);
            Audio_0_Volume = Mathf.Max(Audio_0_Volume - Time.deltaTime, 0.0f);
        }

        m_AudioSources[0].volume = Audio_0_Volume;
        m_AudioSources[1].volume = Audio_1_Volume;

        // Finished children are gathered first and destroyed after the scan; children without an
        // AudioSource are kept.
        List<GameObject> Destroy_Audio = new List<GameObject>();
        foreach (Transform child in LINKER.m._HOLDER.Audio_One_Shots_Holder)
        {
            AudioSource source = child.GetComponent<AudioSource>();
            if (source != null)
            {
                if (source.isPlaying)
                {
                    continue;
                }
                else
                {
                    Destroy_Audio.Add(child.gameObject);
                }
            }
        }
        foreach (GameObject go in Destroy_Audio)
        {
            Destroy(go);
        }
    }
}
