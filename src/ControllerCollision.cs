/*
 * Declares empty frame and trigger enter/exit handlers.
 */
using UnityEngine;

public class ControllerCollision : MonoBehaviour
{
    void Update()
    {
    }

    void OnTriggerEnter(Collider other)
    {
    }

    void OnTriggerExit(Collider other)
    {
    }
}
