/*
 * Shows a supplied times-caught count on a TextMeshPro label.
 */
using UnityEngine;
using TMPro;

public class LevelNumTimesCaughtObject : MonoBehaviour {

    public TextMeshPro m_TextMeshPro;

    public void SetNumTimesCaught(string num_times_caught)
    {
        m_TextMeshPro.text = num_times_caught;
    }

}
