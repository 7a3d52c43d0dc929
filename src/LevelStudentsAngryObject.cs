/*
 * Shows a supplied count of angry students on a TextMeshPro label.
 */
using UnityEngine;
using TMPro;

public class LevelStudentsAngryObject : MonoBehaviour {

    public TextMeshPro m_TextMeshPro;

    public void SetNumStudentsAngry(string num_students_angry)
    {
        m_TextMeshPro.text = num_students_angry;
    }
}
