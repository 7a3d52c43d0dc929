/*
 * Shows the given total of angry students on a TextMeshPro label.
 */
using UnityEngine;

public class TotalNumStudentsAngry : MonoBehaviour {

    public TMPro.TextMeshPro m_TextMeshPro;

	public void SetNumStudentsAngry( string num_students_angry )
	{
		m_TextMeshPro.text = num_students_angry;
	}
}
