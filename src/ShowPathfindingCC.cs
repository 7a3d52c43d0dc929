/*
 * Replays up to four recorded paths by moving markers among this object's child waypoints. Awake
 * maps each child's name to its world position. Start then loops while RUN_NOW is set and reads
 * every path file on each tick. From each file it takes the line at a shared step counter and
 * moves the matching marker to the waypoint named before the first '-'. The counter advances while
 * any file still has a line at that step and returns to zero once all four run out, so playback
 * repeats.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;

public class ShowPathfindingCC : MonoBehaviour
{
    public bool RUN_NOW;
    public bool OLD;
    public string Folder_Name;
    public string Class_Name;
    public int Index;
    int Cur_Display_Index;
    public float Run_Speed = 0.5f;

    /// <summary>
    /// Keyed by child name, and Add throws if two children share a name.
    /// </summary>
    Dictionary<string, Vector3> All_MovePoints;
    public List<Transform> Active_Lights;

    void Awake()
    {
        All_MovePoints = new Dictionary<string, Vector3>();
        Cur_Display_Index = 0;

        foreach (Transform T in transform)
        {
            All_MovePoints.Add(T.name, T.position);
        }
    }

	IEnumerator Start ()
    {
        while (RUN_NOW)
        {
            // Maps Index to a zero-padded file suffix, so Index 3 reads files ending "003". An
            // Index of 14 or more makes the loop idle one frame at a time.
            string[] INDEXES = { "000", "001", "002", "003", "004", "005", "006", "007", "008", "009", "010", "011", "012", "013" };
            if (Index < INDEXES.Length)
            {                
                bool ANY_NOT_ZERO = false;
                // i runs from 1 to 4 and picks both the file suffix and Active_Lights[i - 1], so
                // that list needs at least four entries.
                for (int i = 1; i <= 4; i++)
                {
                    string PATH = string.Empty;
                    if (OLD)
                    {
                        PATH = "Assets/StreamingAssets/QuadPaths/" + Folder_Name + "/" + Class_Name + "_CC" + i + "_" + INDEXES[Index] + ".txt";
                    }
                    else
                    {
                        PATH = "Assets/StreamingAssets/NewQuadPaths/" + Folder_Name + "/" + Class_Name + "_" + INDEXES[Index] + "_CC" + i + ".txt";
                    }

                    string[] data = File.ReadAllLines(PATH);

                    Debug.LogError("LOAD PATH |" + PATH + "|");

                    if (Cur_Display_Index < data.Length)
                    {
                        ANY_NOT_ZERO = true;
                        // Only the text before the first '-' names the waypoint, and an unknown
                        // name leaves that marker where it was.
                        string LIGHT_ID = data[Cur_Display_Index].Split('-')[0];
                        if (All_MovePoints.ContainsKey(LIGHT_ID))
                        {
                            Active_Lights[i - 1].position = All_MovePoints[LIGHT_ID];
                        }
                    }
                }
                if (!ANY_NOT_ZERO)
                {
                    Cur_Display_Index = 0;
                }
                else
                {
                    Cur_Display_Index++;
                }
                yield return new WaitForSeconds(Run_Speed);
            }
            else
            {
                yield return null;
            }
        }
        yield break;
    }
}
