/*
 * Handles a teacher disciplining either a student or the player. StartComponent picks the target
 * and sends the teacher beside it, and on arrival CheckDestination starts DisciplineTargetStudent.
 * For a student, that routine plays the reprimand and releases every teacher; for the player, it
 * raises every student's anger and sends the teacher to the chalkboard. Arriving there starts
 * WriteMarkOnChalkboard, which adds a mark and then either ends the quiz or clears the flags and
 * releases the teachers. Update watches the player's lean and makes the classroom angry when a
 * teacher or the swimming object can catch it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class TeacherDiscipline_SinglePlus : TeacherDiscipline
{
	public QuadSwimBehaviour m_QuadSwimBehaviour;

	public Vector3 Look_Dir;

	public override void StartComponent(BasicTeacher basic_teacher)
	{
		m_Teach.PATHING_TO_DESTINATION = false;
		this.DISCIPLINING_STUDENT = true;
		if (!this.DISCIPLINING_PLAYER)
		{
			// A student target is looked up by the name the classroom is angry at; if no student
			// has that name, the discipline is abandoned and DISCIPLINING_STUDENT is cleared
			// again.
			if (!LINKER.m._GAMELEVEL.Students.ContainsKey(LINKER.m._GAMELEVEL.Current_Classroom.Angry_At_Student_Name))
			{
				Debug.LogError("Students array did not contain " + LINKER.m._GAMELEVEL.Current_Classroom.Angry_At_Student_Name);
				this.DISCIPLINING_STUDENT = false;
				return;
			}
			LINKER.m._GAMELEVEL.Current_Classroom.Current_Student_Target = LINKER.m._GAMELEVEL.Students[LINKER.m._GAMELEVEL.Current_Classroom.Angry_At_Student_Name];
		}
		else
		{
			LINKER.m._GAMELEVEL.Current_Classroom.Current_Student_Target = LINKER.m._GAMELEVEL.Player_Character;
		}
		Debug.Log("Sending " + m_Teach.Teacher_Name + " to discipline student");
		// Both sides of the target are offered as destinations.
		m_Teach.BeginMovement(new string[]
		{
			LINKER.m._GAMELEVEL.Current_Classroom.Current_Student_Target.Adjacent_Pathing_Left,
			LINKER.m._GAMELEVEL.Current_Classroom.Current_Student_Target.Adjacent_Pathing_Right
		});
	}

	public override void ResetComponent()
	{
		this.ClearVariables();
		// CheckDestination starts these coroutines by string name, which is what lets these string
		// calls stop them.
		base.StopCoroutine("DisciplineTargetStudent");
		base.StopCoroutine("WriteMarkOnChalkboard");
	}

	public override bool CheckDestination(BasicTeacher basic_teacher)
	{
		// Claims the arrival only while the teacher is angry: the chalkboard point selects the
		// marking routine, and any other destination selects the discipline routine.
		if (!this.TEACHER_IS_ANGRY)
		{
			return false;
		}
		if (m_Teach.Destination_MovePoint.name == basic_teacher.Chalkboard_Move_Point)
		{
			base.StartCoroutine("WriteMarkOnChalkboard");
		}
		else
		{
			base.StartCoroutine("DisciplineTargetStudent");
		}
		return true;
	}

	private void Update()
	{
		if (base.DontCatchLean())
		{
			return;
		}
		if (LINKER.m._GAMELEVEL.Lean_Magnitude <= CFF.m.F("maximum_lean_value_before_creak"))
		{
			return;
		}
		// The first teacher able to catch the player makes the classroom angry at the player's
		// position, and the return limits this to once per frame; the swimming object is checked
		// only when no teacher could catch.
		using (List<BasicTeacher>.Enumerator enumerator = new List<BasicTeacher>(this.m_TeacherController.m_Teachers).GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				if (!this.TeacherCannotCatch(enumerator.Current))
				{
					LINKER.m._GAMELEVEL.Current_Classroom.GetAngryAtStudent(LINKER.m._GAMELEVEL.Player_Position);
					return;
				}
			}
		}
		if (this.m_QuadSwimBehaviour != null && this.m_QuadSwimBehaviour.CanCatch())
		{
			LINKER.m._GAMELEVEL.Current_Classroom.GetAngryAtStudent(LINKER.m._GAMELEVEL.Player_Position);
		}
	}

	private IEnumerator DisciplineTargetStudent()
	{
		// The direction is flattened to the teacher's height so the turn stays horizontal, then
		// scaled by a per-teacher configured modifier.
		Vector3 look_dir = LINKER.m._GAMELEVEL.Current_Classroom.Current_Student_Target.transform.position;
		look_dir.y = m_Teach.Move_This_Transform.position.y;
		look_dir -= m_Teach.Move_This_Transform.position;
		this.Look_Dir = look_dir;
		float look_modifier = CFF.m.F("ai_look_modifier^" + this.m_Teach.Teacher_Name);
		Debug.Log("got look modifier as " + look_modifier);
		yield return base.StartCoroutine(this.m_Teach.TurnToLookAt(look_modifier * look_dir.normalized, 2f, false));
		Debug.Log("Done Turning to Look!");
		LINKER.m._AUDIOLOOP.StopAudioLoop("TeacherAngrilyWalking");
		if (this.DISCIPLINING_PLAYER)
		{
			LINKER.m._AUDIO.PlayAudioOneShot("TeacherAngrilyAccusing", base.transform.position);
			this.m_Teach.AnimateOnce(35);
			// Assumes layer 0 always reports a clip. The first wait lasts while the clip name
			// still starts with "{i}", and the second lasts until such a clip plays again, so the
			// routine resumes only after the animator has left that prefix and returned to it.
			while (this.m_Teach.m_Animator.GetCurrentAnimatorClipInfo(0)[0].clip.name.StartsWith("{i}"))
			{
				yield return null;
			}
			while (!this.m_Teach.m_Animator.GetCurrentAnimatorClipInfo(0)[0].clip.name.StartsWith("{i}"))
			{
				yield return null;
			}
			// TEACHER_IS_ANGRY stays set, so arriving at the chalkboard is still claimed by
			// CheckDestination and routed to WriteMarkOnChalkboard.
			this.CAUGHT_PLAYER_AND_WILL_DISCIPLINE = false;
			foreach (KeyValuePair<string, DolphinStudent> student_entry in LINKER.m._GAMELEVEL.Students)
			{
				student_entry.Value.Student_Animation.RaiseAngerLevel();
			}
			this.WRITE_MARKS_ON_BOARD = true;
			this.m_Teach.BeginMovement(new string[]
			{
				this.m_Teach.Chalkboard_Move_Point
			});
		}
		else
		{
			LINKER.m._GAMELEVEL.Current_Classroom.Current_Student_Target.Student_Animation.StartCowering();
			LINKER.m._AUDIO.PlayAudioOneShot("TeacherFocus", base.transform.position);
			this.m_Teach.AnimateOnce(30);
			while (this.m_Teach.m_Animator.GetCurrentAnimatorClipInfo(0)[0].clip.name.StartsWith("{i}"))
			{
				yield return null;
			}
			while (!this.m_Teach.m_Animator.GetCurrentAnimatorClipInfo(0)[0].clip.name.StartsWith("{i}"))
			{
				yield return null;
			}
			LINKER.m._GAMELEVEL.Current_Classroom.Current_Student_Target.Student_Animation.StopCowering();
			// Clearing TEACHER_IS_ANGRY first means CheckDestination no longer claims arrivals
			// once the teachers resume; every teacher in the active controller is released, not
			// only this one.
			this.TEACHER_IS_ANGRY = false;
			this.DISCIPLINING_STUDENT = false;
			using (List<BasicTeacher>.Enumerator enumerator2 = new List<BasicTeacher>(LINKER.m._GAMELEVEL.Current_Classroom.Active_TC.m_Teachers).GetEnumerator())
			{
				while (enumerator2.MoveNext())
				{
					BasicTeacher basicTeacher = enumerator2.Current;
					basicTeacher.PATHING_TO_DESTINATION = false;
					basicTeacher.ArrivedAtNewNode("DisciplineStudent");
				}
				yield break;
			}
		}
		yield break;
	}

	private IEnumerator WriteMarkOnChalkboard()
	{
		yield return base.StartCoroutine(this.m_Teach.TurnToLookAt(Vector3.forward, 4f, false));
		LINKER.m._AUDIOLOOP.StopAudioLoop("TeacherAngrilyWalking");
		// Only the teacher named "DD" toggles the Hovering animator flag, with half-second pauses
		// around the writing.
		if (this.m_Teach.Teacher_Name == "DD")
		{
			this.m_Teach.m_Animator.SetBool("Hovering", true);
			yield return new WaitForSeconds(0.5f);
		}
		LINKER.m._AUDIO.PlayAudioOneShot("TeacherWritingAngry", base.transform.position);
		// The animation index is offset by the marks already used: 0 used marks plays 40, and 2
		// plays 42.
		int write_on_board_index = 40 + LINKER.m._GAMELEVEL.Current_Classroom.Mark_Boxes.Used_Marks;
		this.m_Teach.AnimateOnce(write_on_board_index);
		while (this.m_Teach.m_Animator.GetCurrentAnimatorClipInfo(0)[0].clip.name.StartsWith("{i}"))
		{
			yield return null;
		}
		while (!this.m_Teach.m_Animator.GetCurrentAnimatorClipInfo(0)[0].clip.name.StartsWith("{i}"))
		{
			yield return null;
		}
		bool TOO_MANY_MARKS = LINKER.m._GAMELEVEL.Current_Classroom.Mark_Boxes.MakeMark(0f);
		if (this.m_Teach.Teacher_Name == "DD")
		{
			this.m_Teach.m_Animator.SetBool("Hovering", false);
			yield return new WaitForSeconds(0.5f);
		}
		// A true result from MakeMark ends the quiz immediately and leaves the discipline flags as
		// they are; otherwise the teacher idles, the flags are cleared and all teachers are
		// released.
		if (TOO_MANY_MARKS)
		{
			this.m_Teach.PATHING_TO_DESTINATION = false;
			LINKER.m._GAMELEVEL.EndQuiz();
			yield break;
		}
		this.m_Teach.AnimateIdle();
		yield return new WaitForSeconds(0.5f);
		this.ClearVariables();
		using (List<BasicTeacher>.Enumerator enumerator = new List<BasicTeacher>(this.m_TeacherController.m_Teachers).GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				BasicTeacher basicTeacher = enumerator.Current;
				basicTeacher.PATHING_TO_DESTINATION = false;
				basicTeacher.ArrivedAtNewNode("WriteMarkOnChalkboard");
			}
			yield break;
		}
	}

	/// <summary>
	/// Resets all five discipline flags; used by ResetComponent and after a completed mark.
	/// </summary>
	private void ClearVariables()
	{
		this.TEACHER_IS_ANGRY = false;
		this.WRITE_MARKS_ON_BOARD = false;
		this.DISCIPLINING_STUDENT = false;
		this.DISCIPLINING_PLAYER = false;
		this.CAUGHT_PLAYER_AND_WILL_DISCIPLINE = false;
	}
}
