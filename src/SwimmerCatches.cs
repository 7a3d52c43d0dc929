/*
 * In the editor, draws a red 10-unit line along this object's forward direction.
 */
using UnityEngine;

public class SwimmerCatches : MonoBehaviour
{
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawLine(transform.position, transform.position + transform.forward * 10f);
    }
}
