/*
 * Shows a supplied count of thrown erasers on a TextMeshPro label.
 */
using UnityEngine;
using TMPro;

public class LevelErasersThrownObject : MonoBehaviour {

    public TextMeshPro m_TextMeshPro;

    public void SetErasersThrown(string num_erasers_thrown)
    {
        m_TextMeshPro.text = num_erasers_thrown;
    }
}
