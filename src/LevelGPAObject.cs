/*
 * Shows a score out of ten, e.g. 7 as 7/10.
 */
using UnityEngine;
using TMPro;

public class LevelGPAObject : MonoBehaviour {

    public TextMeshPro m_TextMeshPro;

    public void SetScore(string num_correct)
    {
        m_TextMeshPro.text = num_correct + "/10";
    }
}
