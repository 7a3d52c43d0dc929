/*
 * On start, sets the material of each active renderer on this object and its children to render
 * queue 1, drawing it before higher queues.
 */
using UnityEngine;

public class UnOccludingScript : MonoBehaviour
{
	void Start ()
    {
        Renderer[] rs = GetComponentsInChildren<Renderer>();
        foreach (Renderer r in rs)
        {
            r.material.renderQueue = 1;
        }
    }
}
