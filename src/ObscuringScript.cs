/*
 * On start, sets the material of each active renderer on this object and its children to render
 * queue 2002, so it draws after lower queues.
 */
using UnityEngine;

public class ObscuringScript : MonoBehaviour
{
	void Start ()
    {
        Renderer[] rs = GetComponentsInChildren<Renderer>();
        foreach (Renderer r in rs)
        {
            r.material.renderQueue = 2002;
        }
    }
}
