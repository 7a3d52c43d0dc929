/*
 * Spawns the bubble particle effect as a child of this object and plays the "Bubbles" sound. The
 * effect is destroyed two seconds later. A call made while the current effect is still inside that
 * window is ignored.
 */
using UnityEngine;

public class BubbleManager : MonoBehaviour {

    public GameObject Particle_Bubbles;
    private GameObject Current_Bubbles;

    private float Destroy_Bubble_Timer;

    public void SpawnBubble() {
        if (Time.time <= Destroy_Bubble_Timer) { 
            return;
        }

        if (Current_Bubbles != null) {
            Destroy(Current_Bubbles);
        }
        Destroy_Bubble_Timer = Time.time + 2f;
        Current_Bubbles     = Instantiate(Particle_Bubbles); 
        Current_Bubbles.transform.parent = this.transform;
        Current_Bubbles.transform.localRotation = Quaternion.identity;
        LINKER.m._AUDIO.PlayAudioOneShot("Bubbles", Vector3.zero);
    }

    void Update() {
        if (Time.time > Destroy_Bubble_Timer && Current_Bubbles != null) {
            Destroy(Current_Bubbles);
        }
    }
}
