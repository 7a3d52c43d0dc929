/*
 * Start waits frame by frame until Preload_Pathfinding reports BUILT, then ends without doing
 * anything else.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class TestQuadClass : MonoBehaviour
{
    public TeacherController QTC;
    public LoadPathfindingForAllTeachers Preload_Pathfinding;
	// Use this for initialization
	IEnumerator Start ()
    {
        while(!Preload_Pathfinding.BUILT)
        {
            yield return null;
        }
	}
}
