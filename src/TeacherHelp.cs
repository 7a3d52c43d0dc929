/*
 * Defines the teacher's student-help behaviour and two variants of it. The quad variant does
 * nothing itself and passes StartComponent on to the classroom's idle component. The SinglePlus
 * variant serves Students_That_Need_Help first in, first out. Its StartComponent walks the teacher
 * to the next student, CheckDestination starts HelpStudent on arrival, and HelpStudent turns,
 * plays the help animation and hands control back through ArriveAtEndOfIdle. ResetComponent and
 * StopComponent lower every raised hand and empty the queue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class TeacherHelp : AIComponent
{
	public List<DolphinStudent> Students_That_Need_Help;

	public float Next_Student_Helped;

	public bool HELPING;

	/// <summary>
	/// The default yields one frame and ends; subclasses override it.
	/// </summary>
	public virtual IEnumerator HelpStudent()
	{
		yield return null;
		yield break;
	}

	public virtual void ArriveAtEndOfIdle()
	{
	}
}
public class TeacherHelp_Quad : TeacherHelp
{
	public override void StartQuiz()
	{
	}

	public override void ResetComponent()
	{
	}

	public override void StopComponent()
	{
	}

	public override bool CheckDestination(BasicTeacher basic_teacher)
	{
		// Returning false means this variant never claims the teacher's arrival.
		return false;
	}

	public override void StartComponent(BasicTeacher basic_teacher)
	{
		LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherIdle.StartComponent(basic_teacher);
	}

	public override IEnumerator HelpStudent()
	{
		yield return null;
		yield break;
	}

	public override void ArriveAtEndOfIdle()
	{
	}
}
public class TeacherHelp_SinglePlus : TeacherHelp
{
	public override void StartQuiz()
	{
		this.Students_That_Need_Help = new List<DolphinStudent>();
	}

	public override void ResetComponent()
	{
		// CheckDestination starts HelpStudent by string name, so this call can stop it; the
		// current target is tidied only if a help was in progress.
		base.StopCoroutine("HelpStudent");
		if (this.HELPING)
		{
			this.HELPING = false;
			LINKER.m._GAMELEVEL.Current_Classroom.Current_Student_Target.Student_Animation.LowerHand();
			LINKER.m._GAMELEVEL.Current_Classroom.Current_Student_Target.Student_Animation.StopHelping();
		}
		foreach (DolphinStudent dolphinStudent in this.Students_That_Need_Help)
		{
			dolphinStudent.Student_Animation.LowerHand();
		}
		// Also serves StopComponent, which simply delegates here.
		this.Students_That_Need_Help = new List<DolphinStudent>();
	}

	public override void StopComponent()
	{
		this.ResetComponent();
	}

	public override void StartComponent(BasicTeacher basic_teacher)
	{
		LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherIdle.StopComponent();
		this.HELPING = true;
		// The queue must not be empty: the head is taken, made the classroom target and removed.
		DolphinStudent dolphinStudent = this.Students_That_Need_Help[0];
		LINKER.m._GAMELEVEL.Current_Classroom.Current_Student_Target = dolphinStudent;
		this.Students_That_Need_Help.RemoveAt(0);
		if (GameTesting.m.DEBUG_TEACHER_INFO)
		{
			Debug.Log("HELPING STUDENT INDEX " + dolphinStudent.name);
		}
		LINKER.m._AUDIO.PlayAudioOneShot("StudentRaiseHand", Vector3.zero);
		int destination_index = m_Teach.BeginMovement(new string[]
		{
			dolphinStudent.Adjacent_Pathing_Left,
			dolphinStudent.Adjacent_Pathing_Right
		});
		// A returned index of 0, the Adjacent_Pathing_Left entry, makes the student hold up the
		// "Right" hand; any other index makes it "Left".
		if (destination_index == 0)
		{
			dolphinStudent.Student_Animation.HoldHandUp("Right");
		}
		else
		{
			dolphinStudent.Student_Animation.HoldHandUp("Left");
		}
	}

	public override bool CheckDestination(BasicTeacher basic_teacher)
	{
		if (!this.HELPING)
		{
			return false;
		}
		// Claims the arrival only while a help is in progress.
		base.StartCoroutine("HelpStudent");
		return true;
	}

	public override IEnumerator HelpStudent()
	{
		DolphinStudent current_target = LINKER.m._GAMELEVEL.Current_Classroom.Current_Student_Target;
		current_target.Student_Animation.GotHelped();
		if (GameTesting.m.DEBUG_TEACHER_INFO)
		{
			Debug.Log("I arrived and will help " + current_target.name);
		}
		// Uses the same flattened, per-teacher-scaled turn as the discipline routine.
		Vector3 look_dir = current_target.transform.position;
		look_dir.y = m_Teach.Move_This_Transform.position.y;
		look_dir -= m_Teach.Move_This_Transform.position;
		float look_modifier = CFF.m.F("ai_look_modifier^" + this.m_Teach.Teacher_Name);
		Debug.Log("got look modifier as " + look_modifier);
		yield return base.StartCoroutine(this.m_Teach.TurnToLookAt(look_modifier * look_dir.normalized, 2f, false));
		current_target.Student_Animation.LowerHand();
		// HELPING is rechecked after each wait; if it was cleared in the meantime, the visit is
		// cut short, but the teacher is still released through ArriveAtEndOfIdle.
		if (!this.HELPING)
		{
			this.ArriveAtEndOfIdle();
			yield break;
		}
		LINKER.m._AUDIO.PlayAudioOneShot("TeacherHelpingStudent", base.transform.position);
		this.m_Teach.AnimateOnce(25);
		// Waits for the clip name to leave the "{i}" prefix and then return to it.
		while (this.m_Teach.m_Animator.GetCurrentAnimatorClipInfo(0)[0].clip.name.StartsWith("{i}"))
		{
			yield return null;
		}
		while (!this.m_Teach.m_Animator.GetCurrentAnimatorClipInfo(0)[0].clip.name.StartsWith("{i}"))
		{
			yield return null;
		}
		if (!this.HELPING)
		{
			this.ArriveAtEndOfIdle();
			yield break;
		}
		this.m_Teach.AnimateIdle();
		if (!this.HELPING)
		{
			this.ArriveAtEndOfIdle();
			yield break;
		}
		current_target.Student_Animation.StopHelping();
		this.HELPING = false;
		this.ArriveAtEndOfIdle();
		yield break;
	}

	public override void ArriveAtEndOfIdle()
	{
		// Every exit of HelpStudent ends here, returning the teacher to pathing through a fixed
		// node name.
		this.m_Teach.PATHING_TO_DESTINATION = false;
		this.m_Teach.ArrivedAtNewNode("Node62");
	}
}
