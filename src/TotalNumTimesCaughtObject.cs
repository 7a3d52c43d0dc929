/*
 * Shows the given total number of times caught on a TextMeshPro label.
 */
using UnityEngine;

public class TotalNumTimesCaughtObject : MonoBehaviour {

    public TMPro.TextMeshPro m_TextMeshPro;

	public void SetNumTimesCaught( string num_times_caught )
    {
        m_TextMeshPro.text = num_times_caught;
    }
}
