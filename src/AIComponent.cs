/*
 * Base class for teacher AI behaviours. On Awake it takes the TeacherController on the same object
 * and picks its teacher at index Teacher_Who_Acts, so that index must be valid by then. Each
 * virtual hook does nothing or returns false until a subclass overrides it.
 */
using UnityEngine;

public class AIComponent : MonoBehaviour
{
    public int Teacher_Who_Acts = 0;
    public BasicTeacher m_Teach;
    protected TeacherController m_TeacherController;

    private void Awake()
    {
        m_TeacherController = gameObject.GetComponent<TeacherController>();
        m_Teach = m_TeacherController.m_Teachers[Teacher_Who_Acts];
    }

    virtual public void StartQuiz()
    {

    }

    virtual public void ResetComponent()
    {
        
    }

    virtual public void StopComponent()
    {
        
    }

    virtual public bool CheckDestination(BasicTeacher basic_teacher)
    {
        return false;
    }

    virtual public void StartComponent(BasicTeacher basic_teacher)
    {

    }
}
