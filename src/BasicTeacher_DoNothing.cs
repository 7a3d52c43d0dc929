/*
 * A teacher variant whose start reset only plays the idle animation. BeginMovement skips pathing
 * and goes straight to DetermineFinalDestination, and DisciplineStudent first picks the student or
 * the player to target. Several members repeat base members without override, so they hide them:
 * calls made through a BasicTeacher reference reach the base versions, while calls inside this
 * class, such as those from its ArrivedAtNewNode, reach these.
 */
using System;
using UnityEngine;

public class BasicTeacher_DoNothing : BasicTeacher
{
	void Start()
	{
		if (LINKER.m._GAMELEVEL != null)
		{
			int index = 0;
			foreach (BasicTeacher t in LINKER.m._GAMELEVEL.Current_Classroom.Active_TC.m_Teachers)
			{
				if (t == this)
				{
					Teacher_ID = index;
					break;
				}
				index++;
			}
		}
	}

	/// <summary>
	/// Here SetStartPosition only idles, so this method just idles and clears STOP_PLAYING.
	/// </summary>
	public void TeacherStartQuiz()
	{
		SetStartPosition();
		STOP_PLAYING = false;
	}

	public void TeacherEndQuiz()
	{
		SetStartPosition();
	}

	/// <summary>
	/// Marks discipline as active and stops any calm-down. It then targets the player, or else the
	/// student named by Angry_At_Student_Name; a name missing from Students clears the flag and
	/// returns. The target's left and right adjacent point names go to BeginMovement, which here
	/// goes straight to DetermineFinalDestination.
	/// </summary>
	public void DisciplineStudent()
	{
		PATHING_TO_DESTINATION = false;
		LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherDiscipline.DISCIPLINING_STUDENT = true;

		LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherCalm.StopComponent();


		if (!LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherDiscipline.DISCIPLINING_PLAYER)
		{
			if (!LINKER.m._GAMELEVEL.Students.ContainsKey(LINKER.m._GAMELEVEL.Current_Classroom.Angry_At_Student_Name))
			{
				Debug.LogError("Students array did not contain " + LINKER.m._GAMELEVEL.Current_Classroom.Angry_At_Student_Name);
				LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherDiscipline.DISCIPLINING_STUDENT = false;
				return;
			}
			LINKER.m._GAMELEVEL.Current_Classroom.Current_Student_Target =
				LINKER.m._GAMELEVEL.Students[LINKER.m._GAMELEVEL.Current_Classroom.Angry_At_Student_Name];
		}
		else
		{
			LINKER.m._GAMELEVEL.Current_Classroom.Current_Student_Target = LINKER.m._GAMELEVEL.Player_Character;
		}

		string[] adjacent_pathings = new string[2];
		adjacent_pathings[0] = LINKER.m._GAMELEVEL.Current_Classroom.Current_Student_Target.Adjacent_Pathing_Left;
		adjacent_pathings[1] = LINKER.m._GAMELEVEL.Current_Classroom.Current_Student_Target.Adjacent_Pathing_Right;

		BeginMovement(adjacent_pathings);
	}

	/// <summary>
	/// Replaces the base reset entirely, leaving position, flags, coroutines and history unchanged.
	/// </summary>
	public override void SetStartPosition()
	{
		AnimateIdle();

	}

	public void DisconnectDeskPosition()
	{
		Move_This_Transform.parent = Temp_Desk_Transform;
	}

	public void SetDeskPosition()
	{
		Move_This_Transform.localPosition = Temp_Teacher_Transform.localPosition;
		Rotate_Desk_Transform.localPosition = Temp_Desk_Transform.localPosition;
		Debug.LogError("pos is " + Rotate_Desk_Transform.position);
	}

	public void ReconnectDeskPosition()
	{
		Move_This_Transform.parent = Rotate_Desk_Transform;
	}

	/// <summary>
	/// A point already in the history is not added again, so the list holds only distinct points.
	/// </summary>
	public void AddToLastPoints(MovePoint new_last_point)
	{
		if (!Move_Point_History.Contains(Current_Move_Point))
		{
			Move_Point_History.Add(Current_Move_Point);
			if (Move_Point_History.Count > MAX_REMEMBERED_POINTS)
			{
				Move_Point_History.RemoveAt(0);
			}
		}
	}

	/// <summary>
	/// Dispatches like the base with two differences: the window step updates only Last and
	/// Current, leaving Last_Last as it was, and the help branch stops the idle component before
	/// starting help.
	/// </summary>
	public override void ArrivedAtNewNode(string code)
	{
		Debug.LogWarning("ArrivedAtNewNode |" + code + "|");
		AddToLastPoints(Current_Move_Point);
		if (STOP_PLAYING)
		{
			Debug.Log("ARRIVED AND STOP PLAYING!");
			STOP_PLAYING = false;
			return;
		}

		if (PATHING_TO_DESTINATION)
		{
			Debug.Log("ARRIVED AND PATHING");
			if (LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherDiscipline.TEACHER_IS_ANGRY
				|| LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherCalm.CALMING_DOWN)
			{
				Current_Movement_Speed = 2;
			}
			else
			{
				Current_Movement_Speed = 1;
			}

			if (Current_Move_Point == Destination_MovePoint)
			{
				PATHING_TO_DESTINATION = false;
				Debug.LogWarning("Reached our Final Destination");
				DetermineFinalDestination();
				return;
			}

			if (Next_Move_Point == Current_Move_Point)
			{
				if (GameTesting.m != null && GameTesting.m.DEBUG_TEACHER_INFO)
				{
					Debug.Log("find next1 " + Next_Move_Point.name + " " + Destination_MovePoint.name);
				}
				Next_Move_Point = LINKER.m._GAMELEVEL.Preloaded_Pathfinding[Teacher_Name].
					FindNextPath(Next_Move_Point.name, Destination_MovePoint.name);
			}



			Last_Move_Point = Current_Move_Point;
			Current_Move_Point = Next_Move_Point;

			Next_Move_Point = LINKER.m._GAMELEVEL.Preloaded_Pathfinding[Teacher_Name].
				FindNextPath(Next_Move_Point.name, Destination_MovePoint.name);

			StartCoroutine(WalkSinglePath(1 * Current_Movement_Speed,
				2 * Current_Movement_Speed));
		}
		else if (!LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherSpeech.SPEECH_COMPLETED)
		{
			Debug.Log("I am moving to calm the class down ");
			LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherSpeech.StartComponent(this);
		}
		else if (LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherCalm.CALMING_DOWN)
		{
			Debug.Log("I am moving to calm the class down ");
			LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherCalm.StartComponent(this);
		}
		else if (LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherHelp.Students_That_Need_Help.Count > 0)
		{
			Debug.Log("Teacher is going to help student!");
			LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherIdle.StopComponent();
			LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherHelp.StartComponent(this);
		}
		else
		{
			Debug.Log("ARRIVED AND IDLE PATHFIND");
			LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherIdle.StartComponent(this);
		}
	}

	public void AnimateOnce(int animation_index)
	{
		AnimateIdle();
		AnimateOnce((float)animation_index);
	}

	public void AnimateOnce(float animation_index)
	{
		m_Animator.SetTrigger("AnimateOnce");
		m_Animator.SetFloat("Animation", animation_index);
	}

	/// <summary>
	/// Ignores the names, does not pick a destination and returns 0.
	/// </summary>
	public override int BeginMovement(string[] destinations)
	{
		DetermineFinalDestination();
		return 0;
	}

	/// <summary>
	/// Speech is checked first and logged either way. The other components are then asked in order,
	/// stopping at the first that returns true. If none accepts, pathing is cleared and
	/// ArrivedAtNewNode runs its fallback dispatch.
	/// </summary>
	public void DetermineFinalDestination()
	{
		if (LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherSpeech.CheckDestination(this))
		{
			Debug.LogWarning("Check speech, do speech");
			return;
		}
		else
		{
			Debug.LogWarning("Check speech, no good");
		}
		if (LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherDiscipline.CheckDestination(this))
		{
			return;
		}
		else if (LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherCalm.CheckDestination(this))
		{
			return;
		}
		else if (LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherHelp.CheckDestination(this))
		{
			return;
		}
		else if (LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherIdle.CheckDestination(this))
		{
			return;
		}
		else
		{
			PATHING_TO_DESTINATION = false;
			ArrivedAtNewNode("Node7");
		}
	}
}
