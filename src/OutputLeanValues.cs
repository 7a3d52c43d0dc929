/*
 * References three TextMeshPro labels for x, y and z; Update has an empty body.
 */
using UnityEngine;
using TMPro;

public class OutputLeanValues : MonoBehaviour {

    public TextMeshPro OutputInputDK2_x;
    public TextMeshPro OutputInputDK2_y;
    public TextMeshPro OutputInputDK2_z;

    public void Update () {
    }
}
