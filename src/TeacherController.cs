/*
 * Holds a teacher array and hands its game object to the classroom's GetTeacherComponents on
 * start.
 */
using UnityEngine;

public class TeacherController: MonoBehaviour
{
	public BasicTeacher[] m_Teachers;

	void Start()
	{
		LINKER.m._GAMELEVEL.Current_Classroom.GetTeacherComponents(this.gameObject);
	}
}
