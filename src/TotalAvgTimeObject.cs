/*
 * Shows the given total average time text on a TextMeshPro label.
 */
using UnityEngine;

public class TotalAvgTimeObject : MonoBehaviour
{
	public TMPro.TextMeshPro m_TextMeshPro;

	public void SetTime( string time )
	{
		m_TextMeshPro.text = time;
	}
}
