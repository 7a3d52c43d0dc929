/*
 * Shows the campaign GPA text it is given on a TextMeshPro label.
 */
using UnityEngine;

public class TotalGPAObject : MonoBehaviour
{
	public TMPro.TextMeshPro m_TextMeshPro;

	public void SetScore( string num_correct )
	{
		m_TextMeshPro.text = num_correct;
	}
}
