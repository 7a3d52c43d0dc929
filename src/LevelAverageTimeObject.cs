/*
 * Shows a supplied time string on a TextMeshPro label.
 */
using UnityEngine;
using TMPro;

public class LevelAverageTimeObject : MonoBehaviour {

    public TextMeshPro m_TextMeshPro;

    public void SetTime(string best_time)
    {
        m_TextMeshPro.text = best_time;
    }

}
