/*
 * Component holding three Transforms named as parents for bullets, looping audio and one-shot
 * audio.
 */
using UnityEngine;

public class HOLDER : MonoBehaviour
{
    public Transform Bullet_Holder;
    public Transform Audio_Loops_Holder;
    public Transform Audio_One_Shots_Holder;
}
