/*
 * Shows the given total of erasers thrown, as text, on a TextMeshPro label.
 */
using UnityEngine;

public class TotalErasersThrownObject : MonoBehaviour {

    public TMPro.TextMeshPro m_TextMeshPro;

	public void SetNumObjectsThrown( string num_objects_thrown )
	{
		m_TextMeshPro.text = num_objects_thrown;
	}
}
