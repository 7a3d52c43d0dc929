/*
 * Data-only component pairing an animation name with a start time.
 */
using UnityEngine;

public class CA_AudioSettings : MonoBehaviour
{
    public string Animation_Name;
    public float Start_Time;
}
