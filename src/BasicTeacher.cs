/*
 * Drives one classroom teacher as a walker over a graph of named move points, with animator states
 * for idle, walking, swimming, one-shot gestures and decaying anger. Motion runs as a loop:
 * ArrivedAtNewNode either steps the Last/Current/Next window one hop toward Destination_MovePoint
 * and starts WalkSinglePath, whose coroutine calls ArrivedAtNewNode again when it ends, or, with
 * no destination, hands the teacher to the classroom's speech, calm, help or idle component.
 * BeginMovement picks the nearest of several named targets and starts that loop, and on arrival
 * DetermineFinalDestination asks the same components what to do next. SetStartPosition resets the
 * flags, the coroutines and the history list, and must run before the first arrival. The WALKING
 * and TURNING flags keep a walk or a turn from running twice at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BasicTeacher : MonoBehaviour
{
	//===== TEACHER INFORMATION =====
	public int Teacher_ID;
	public Transform Forward_Look;
	[HideInInspector]
	public MovePoint Destination_MovePoint;
	[HideInInspector]
	public bool PATHING_TO_DESTINATION = false;
	[HideInInspector]
	public bool STOP_PLAYING = false;

	[HideInInspector]
	public float Current_Movement_Speed = 1;

	public string Teacher_Name = "PP";
	
	//Anger Level
	public float Current_Anger_Float = 0f;

	//===== TEACHER ANIMATION ======
	public Animator m_Animator;
	public Animator[] m_Animators;

	//===== TRANSFORMS =====
	public Transform Move_This_Transform;
	/// <summary>
	/// Every walk and swim step moves this transform. SetStartPosition places it so that
	/// Move_This_Transform lands on the start point.
	/// </summary>
	public Transform Rotate_Desk_Transform;
	/// <summary>
	/// Local positions that SetDeskPosition copies onto the teacher and desk transforms.
	/// Temp_Desk_Transform is also the parent that DisconnectDeskPosition assigns.
	/// </summary>
	public Transform Temp_Desk_Transform;
	public Transform Temp_Teacher_Transform;

	//===== DATA FOR MOVING =====
	[HideInInspector]
	public bool PLAYING = false;
	/// <summary>
	/// These names are looked up in this teacher's entry of Preloaded_Pathfinding, and
	/// SetStartPosition places the teacher at Starting_Move_Point.
	/// </summary>
	public string Starting_Move_Point = string.Empty;
	public string Chalkboard_Move_Point = string.Empty;
	public string Desk_Move_Point = string.Empty;

	/// <summary>
	/// Recent arrival points, oldest first. SetStartPosition creates the list, and it is capped at
	/// MAX_REMEMBERED_POINTS: with 5, adding a sixth entry drops the first.
	/// </summary>
	public List<MovePoint> Move_Point_History = null;
	public int MAX_REMEMBERED_POINTS = 5;

	[HideInInspector]
	public bool TURNING = false;
	/// <summary>
	/// The last angle AngleIsLarge measured, in degrees from 0 to 180.
	/// </summary>
	[HideInInspector]
	public float Current_Angle;
	/// <summary>
	/// These hold the arguments of TurnToLookAt, because TurningToLookAt is started by name and
	/// takes no parameters.
	/// </summary>
	Vector3 Look_Dir;
	float Turn_Speed;
	bool At_Desk;

	/// <summary>
	/// A sliding window over the path. Current is the point being walked to or last reached, the
	/// Last fields are the points before it, and Next is the following hop.
	/// </summary>
	public MovePoint REAL_Last_Last_Move_Point = null;
	public MovePoint REAL_Last_Move_Point = null;
	public MovePoint REAL_Current_Move_Point = null;
	public MovePoint REAL_Next_Move_Point = null;

	public Vector3 Speech_Direction = -Vector3.forward;
	/// <summary>
	/// The world direction the teacher faces after SetStartPosition.
	/// </summary>
	public Vector3 Desk_Direction = -Vector3.forward;

	/// <summary>
	/// True while WalkingSinglePath runs. StopWalking reads it to decide whether to step the window
	/// back.
	/// </summary>
	bool WALKING = false;
	/// <summary>
	/// Seconds per unit of distance at move rate 1, so a 5-unit hop at rate 1 takes 1.5 seconds.
	/// </summary>
	float raw_time_to_complete = 0.3f;
	float Walk_Move_Rate;
	float Walk_Turn_speed;
	bool Walk_Force_Swim;
	/// <summary>
	/// Animator head-turn values for the previous point and the next one. WalkingSinglePath blends
	/// between them over each hop.
	/// </summary>
	float Current_HeadLook = 0.0f;
	float Next_HeadLook = 0.0f;
	float HeadLook_Time = 0;
	float HeadLook_Rate = 1;

	/// <summary>
	/// Used as a duration: rising to swim height and sinking back each take this many seconds.
	/// </summary>
	public float SWIM_UP_SPEED = 1.5f;
	/// <summary>
	/// Multiplies the move rate on swimming hops, so a value of 2 halves their duration.
	/// </summary>
	public float SWIM_SPEED_MULTIPLIER = 2.0f;

	/// <summary>
	/// Sets Teacher_ID to this teacher's index in the active m_Teachers array. The inspector value
	/// is kept if no level is loaded or the teacher is not in the array.
	/// </summary>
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

	public void SetAngerLevel(float new_anger_level)
	{
		Current_Anger_Float = new_anger_level;
		m_Animator.SetFloat("Anger", new_anger_level);
	}

	/// <summary>
	/// Anger above 1 decays at 1/60 per second and is clamped at 1, so a level of 2 takes 60
	/// seconds to settle. Levels at or below 1 stay as set.
	/// </summary>
	void Update()
	{
		if (Current_Anger_Float > 1)
		{
			Current_Anger_Float = Mathf.Max(1.0f, 
				Current_Anger_Float - 0.01666666666f * Time.deltaTime);
			m_Animator.SetFloat("Anger", Current_Anger_Float);
		}
	}

	/// <summary>
	/// Clears STOP_PLAYING after the reset so the next arrival is acted on. TeacherEndQuiz leaves
	/// the flag set.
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



	public virtual void SetStartPosition()
	{
		PATHING_TO_DESTINATION = false;
		PLAYING = false;
		// The next ArrivedAtNewNode call only clears this flag and returns.
		STOP_PLAYING = true;

		// Only coroutines started under these names are stopped, such as WalkingSinglePath.
		// WALKING is cleared here because the stopped coroutine never reaches its own reset.
		StopCoroutine("DetermineFinalDestination");
		StopCoroutine("WalkingSinglePath");
		StopCoroutine("FindPathTo");
		WALKING = false;

		Move_Point_History = new List<MovePoint>();

		if (!LINKER.m._GAMELEVEL.Preloaded_Pathfinding.ContainsKey(Teacher_Name))
		{
			Debug.LogError("NO PATHING FOUND FOR TEACHER " + Teacher_Name);
		}
		if (!LINKER.m._GAMELEVEL.Preloaded_Pathfinding[Teacher_Name].Move_Points_By_Name.ContainsKey
			(Starting_Move_Point))
		{
			Debug.LogError("NO MOVE POINT " + Starting_Move_Point + " FOUND FOR TEACHER " + Teacher_Name);
		}

		Debug.LogError("finding " + Starting_Move_Point + " for " + Teacher_Name);

		// All three window slots start on the same point, which ArrivedAtNewNode treats as having
		// no next hop chosen yet.
		Current_Move_Point = LINKER.m._GAMELEVEL.Preloaded_Pathfinding[Teacher_Name].Move_Points_By_Name[Starting_Move_Point];
		Last_Move_Point = Current_Move_Point;
		Next_Move_Point = Current_Move_Point;
		
		if (Move_This_Transform == null)
		{
			Move_This_Transform = transform;
		}
		if (Rotate_Desk_Transform != null)
		{
			// Moves the desk so that the teacher lands on the start point while the offset between
			// the two is kept. With the teacher at (2,0,0) and the desk at (0,0,0), a start point
			// at (5,0,5) puts the desk at (3,0,5).
			Rotate_Desk_Transform.position = Current_Move_Point.transform.position -
				(Move_This_Transform.position - Rotate_Desk_Transform.position);
		}
		Move_This_Transform.LookAt(Desk_Direction + Move_This_Transform.position);

		SetAngerLevel(0f);
		AnimateIdle();
	}

	/// <summary>
	/// Disconnect and Reconnect switch the teacher's parent between the temporary holder and the
	/// desk transform.
	/// </summary>
	public void DisconnectDeskPosition()
	{
		Move_This_Transform.parent = Temp_Desk_Transform;
	}

	public void SetDeskPosition()
	{
		Move_This_Transform.localPosition = Temp_Teacher_Transform.localPosition;
		Rotate_Desk_Transform.localPosition = Temp_Desk_Transform.localPosition;
	}

	public void ReconnectDeskPosition()
	{
		Move_This_Transform.parent = Rotate_Desk_Transform;
	}

	/// <summary>
	/// Appends Current_Move_Point and drops the oldest entry once the count exceeds
	/// MAX_REMEMBERED_POINTS. Repeated points are kept.
	/// </summary>
	public void AddToLastPoints(MovePoint new_last_point)
	{
		Move_Point_History.Add(Current_Move_Point);
		if (Move_Point_History.Count > MAX_REMEMBERED_POINTS)
		{
			Move_Point_History.RemoveAt(0);
		}
	}

	/// <summary>
	/// Runs at each node reached and decides the next step. The string s only builds the
	/// TEACHERTEXT message, tagged with the branch taken.
	/// </summary>
	public virtual void ArrivedAtNewNode(string code)
	{
		string s = "Arrived |";
		s += Current_Move_Point.name + "| |";
		s += code + "| |";
		s += Teacher_ID + "| |";
		AddToLastPoints(Current_Move_Point);

		// A stop request swallows exactly one arrival.
		if (STOP_PLAYING)
		{
			LINKER.m.TEACHERTEXT(s + "STOP!");
			STOP_PLAYING = false;
			return;
		}

		if (PATHING_TO_DESTINATION)
		{
			LINKER.m.TEACHERTEXT(s + "PATHING!");
			// Angry or calming teachers walk at double speed, and this value scales both the move
			// rate and the turn speed below.
			if (LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherDiscipline.TEACHER_IS_ANGRY
				|| LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherCalm.CALMING_DOWN)
			{
				Current_Movement_Speed = 2;
			}
			else
			{
				Current_Movement_Speed = 1;
			}

			// At the destination the walk does not continue: DetermineFinalDestination asks the
			// classroom components what to do there.
			if (Current_Move_Point == Destination_MovePoint)
			{
				PATHING_TO_DESTINATION = false;
				Debug.LogWarning("Reached our Final Destination " + Teacher_ID);
				DetermineFinalDestination();
				return;
			}

			if (Next_Move_Point == null)
			{
				Debug.LogWarning("NEXT IS NULL");
			}
			// Next equals Current after a reset or a fresh start, so one hop toward the
			// destination is looked up first.
			if (Next_Move_Point == Current_Move_Point)
			{
				Debug.LogWarning("find next1 |" + Next_Move_Point.name + "| |" + Destination_MovePoint.name + "|");
				Next_Move_Point = LINKER.m._GAMELEVEL.Preloaded_Pathfinding[Teacher_Name].
					FindNextPath(Next_Move_Point.name, Destination_MovePoint.name);
			}

			
			// After this shift Current is the hop about to be walked and Next still equals it, so
			// the lookup below pushes Next one hop further for the following arrival.
			RotateMovePointsForward();

			Next_Move_Point = LINKER.m._GAMELEVEL.Preloaded_Pathfinding[Teacher_Name].
				FindNextPath(Next_Move_Point.name, Destination_MovePoint.name);

			// The walk uses move rate 1 and turn speed 2 at normal pace, or 2 and 4 when hurried.
			StartCoroutine(WalkSinglePath(1 * Current_Movement_Speed, 
				2 * Current_Movement_Speed));
		}
		else if (!LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherSpeech.SPEECH_COMPLETED)
		{
			// With no destination, the first pending duty wins in this order: unfinished speech,
			// calming, students needing help, then idle.
			LINKER.m.TEACHERTEXT(s + "SPEECH!");
			LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherSpeech.StartComponent(this);
		}
		else if (LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherCalm.CALMING_DOWN)
		{
			LINKER.m.TEACHERTEXT(s + "CALM!");
			LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherCalm.StartComponent(this);
		}
		else if (LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherHelp.Students_That_Need_Help.Count > 0)
		{
			LINKER.m.TEACHERTEXT(s + "HELP!");
			LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherHelp.StartComponent(this);
		}
		else
		{
			LINKER.m.TEACHERTEXT(s + "IDLE!");
			LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherIdle.StartComponent(this);
		}
	}

	/// <summary>
	/// Clears the walk and swim flags first. The float overload only sets the trigger and the
	/// Animation index.
	/// </summary>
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
	/// Keeps only the names that exist in this teacher's graph, picks the nearest point by squared
	/// distance and starts the walk loop. The returned index counts within that filtered list, so
	/// it matches the destinations array only when every name was found. A result of -1 means none
	/// were found, and Destination_MovePoint keeps its old value.
	/// </summary>
	public virtual int BeginMovement(string[] destinations)
	{
		AnimateWalk();
		PATHING_TO_DESTINATION = true;
		List<MovePoint> possible = new List<MovePoint>();
		foreach (string s in destinations)
		{
			if (LINKER.m._GAMELEVEL.Preloaded_Pathfinding[Teacher_Name].Move_Points_By_Name.ContainsKey(s))
			{
				possible.Add(LINKER.m._GAMELEVEL.Preloaded_Pathfinding[Teacher_Name].Move_Points_By_Name[s]);
			}
		}

		int index = -1;
		// Points farther than about 1000 units (999999 squared) are never chosen, and on a tie the
		// earlier point wins.
		float distance = 999999;
		int index_now = 0;
		foreach (MovePoint mp in possible)
		{
			float temp_dist = (Move_This_Transform.position - mp.transform.position).sqrMagnitude;
			if (temp_dist < distance)
			{
				distance = temp_dist;
				index = index_now;
			}
			index_now++;
		}

		if (index >= 0 && index < possible.Count)
		{
			Destination_MovePoint = possible[index];
		}
		else
		{
			Debug.LogError("NO MOVE POINT POSSIBLE FOR " + this.gameObject.name + "! " + possible.Count);
		}

		ArrivedAtNewNode("beginmovement " + Destination_MovePoint.name);
		return index;
	}

	/// <summary>
	/// Asks each component's CheckDestination in priority order, and the first that returns true
	/// takes over. If none does, pathing is cleared and ArrivedAtNewNode falls through to its own
	/// dispatch.
	/// </summary>
	public void DetermineFinalDestination()
	{
		if (LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherSpeech.CheckDestination(this))
		{
			LINKER.m.TEACHERTEXT("Will: SPEECH");
		}
		else if (LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherDiscipline.CheckDestination(this))
		{
			LINKER.m.TEACHERTEXT("Will: DISCIPLINE");
		}
		else if (LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherCalm.CheckDestination(this))
		{
			LINKER.m.TEACHERTEXT("Will: CALM");
		}
		else if (LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherHelp.CheckDestination(this))
		{
			LINKER.m.TEACHERTEXT("Will: HELP");
		}
		else if (LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherIdle.CheckDestination(this))
		{
			LINKER.m.TEACHERTEXT("Will: IDLE");
		}
		else
		{
			LINKER.m.TEACHERTEXT("Will: Try arriving again!");
			PATHING_TO_DESTINATION = false;
			ArrivedAtNewNode("Node7");
		}
	}

	/// <summary>
	/// Plain accessors over the REAL_ fields, with no checks.
	/// </summary>
	public MovePoint Last_Last_Move_Point
	{
		get
		{
			return REAL_Last_Last_Move_Point;
		}
		set
		{
			REAL_Last_Last_Move_Point = value;
		}
	}

	public MovePoint Last_Move_Point
	{
		get
		{
			return REAL_Last_Move_Point;
		}
		set
		{
			REAL_Last_Move_Point = value;
		}
	}

	public MovePoint Current_Move_Point
	{
		get
		{
			return REAL_Current_Move_Point;
		}
		set
		{
			REAL_Current_Move_Point = value;
		}
	}

	public MovePoint Next_Move_Point
	{
		get
		{
			return REAL_Next_Move_Point;
		}
		set
		{
			REAL_Next_Move_Point = value;
		}
	}

	public void AnimateIdle()
	{
		m_Animator.SetBool("isWalking", false);
		m_Animator.SetBool("isSwimming", false);
	}

	public void AnimateWalk()
	{
		m_Animator.ResetTrigger("AnimateOnce");
		m_Animator.SetBool("isWalking", true);
		m_Animator.SetBool("isSwimming", false);
	}

	public void AnimateSwim()
	{
		m_Animator.ResetTrigger("AnimateOnce");
		m_Animator.SetBool("isWalking", false);
		m_Animator.SetBool("isSwimming", true);
		m_Animator.SetTrigger("StartSwimNow");
	}

	/// <summary>
	/// Shifts the window one hop ahead. Next is unchanged, so it now equals Current.
	/// </summary>
	public void RotateMovePointsForward()
	{
		Last_Last_Move_Point = Last_Move_Point;
		Last_Move_Point = Current_Move_Point;
		Current_Move_Point = Next_Move_Point;
	}

	/// <summary>
	/// Undoes one forward shift. Last_Last keeps its value, so a second backward step does not
	/// restore older history.
	/// </summary>
	public void RotateMovePointsBackward()
	{
		Next_Move_Point = Current_Move_Point;
		Current_Move_Point = Last_Move_Point;
		Last_Move_Point = Last_Last_Move_Point;
	}

	/// <summary>
	/// Clears TURNING and stops the TurningToLookAt coroutine that TurnToLookAt started by name.
	/// </summary>
	public void StopTurning()
	{
		TURNING = false;
		StopCoroutine("TurningToLookAt");
	}

	/// <summary>
	/// Refuses to start while another turn is running. Otherwise it stores the arguments and waits
	/// for TurningToLookAt to finish.
	/// </summary>
	public IEnumerator TurnToLookAt(Vector3 look_dir, float turn_speed, bool at_desk = false)
	{
		if (TURNING)
		{
			Debug.LogError("ALREADY TURNING!");
			yield break;
		}
		TURNING = true;

		Look_Dir = look_dir;
		Turn_Speed = turn_speed;
		At_Desk = at_desk;

		yield return StartCoroutine("TurningToLookAt");
	}

	/// <summary>
	/// Turns in two lerped stages through a midpoint direction. Each stage lasts at most
	/// 1/turn-speed seconds: start_time grows by deltaTime times the rate and snaps to the stage
	/// target at 1, so at turn speed 2 a stage lasts at most half a second. A stage also ends early
	/// once it is within one degree.
	/// </summary>
	IEnumerator TurningToLookAt()
	{
		float turn_rate = Turn_Speed;

		Transform current_move_this = Move_This_Transform;
		if (At_Desk)
		{
			current_move_this = Rotate_Desk_Transform;
		}

		Vector3 start_dir = current_move_this.forward;
		Vector3 midpoint;

		if (AngleIsLarge(Look_Dir, current_move_this))
		{
		}

		midpoint = (Look_Dir + start_dir) / 2;
		// Nearly opposite directions average to almost zero, so a direction perpendicular to the
		// start and to up is used instead, with its sign picked at random.
		if (midpoint.sqrMagnitude <= 0.1f)
		{
			midpoint = Vector3.Cross(start_dir, Vector3.up);
			if (UnityEngine.Random.Range(0, 2) == 0)
			{
				midpoint = -midpoint;
			}
		}

		float start_time = 0;
		while (AngleIsLarge(midpoint, current_move_this))
		{
			current_move_this.LookAt(Vector3.Lerp(start_dir, midpoint, start_time)
				+ current_move_this.position);
			yield return null;

			start_time += Time.deltaTime * turn_rate;
			if (start_time > 1.0f)
			{
				current_move_this.LookAt(midpoint + current_move_this.position);
				Debug.LogWarning("FIRST ANGLE: TOOK A LONG TIME!");
				break;
			}
		}

		start_time = 0;
		while (AngleIsLarge(Look_Dir, current_move_this))
		{
			current_move_this.LookAt(Vector3.Lerp(midpoint, Look_Dir, start_time)
				+ current_move_this.position);
			yield return null;

			start_time += Time.deltaTime * turn_rate;
			if (start_time > 1.0f)
			{
				current_move_this.LookAt(Look_Dir + current_move_this.position);
				Debug.LogWarning("SECOND ANGLE: TOOK A LONG TIME!");
				break;
			}
		}

		TURNING = false;
	}

	/// <summary>
	/// Vector3.Angle is never negative, so this is true whenever the angle exceeds 1 degree. It
	/// also stores the angle in Current_Angle.
	/// </summary>
	public bool AngleIsLarge(Vector3 look_dir, Transform current_move_this)
	{
		Current_Angle = Vector3.Angle(current_move_this.forward, look_dir); 
		return !((Current_Angle <= 1) && (Current_Angle >= -1));
	}

	/// <summary>
	/// If a hop was in progress, steps the window back so that Current is again the point the
	/// teacher set out from.
	/// </summary>
	public void StopWalking()
	{
		StopCoroutine("WalkingSinglePath");
		if (WALKING)
		{
			RotateMovePointsBackward();
		}
		WALKING = false;
	}

	public IEnumerator WalkSinglePath(float move_rate, float turn_speed, bool force_swim = false)
	{
		if (WALKING)
		{
			Debug.LogError("ALREADY WALKING!");
			yield break;
		}
		WALKING = true;

		Walk_Move_Rate = move_rate;
		Walk_Turn_speed = turn_speed;
		Walk_Force_Swim = force_swim;

		yield return StartCoroutine("WalkingSinglePath");
	}

	/// <summary>
	/// Moves one hop from Last_Move_Point to Current_Move_Point, then reports the arrival. The hop
	/// swims when should_swim is 1, when the caller forces it, or when no transition from Last ends
	/// at Current. Otherwise the transition supplies the start and end facing and the head turn.
	/// </summary>
	IEnumerator WalkingSinglePath()
	{
		Vector3 start_direction = Vector3.zero;
		Vector3 end_direction = Vector3.zero;

		int swim_setting = CFF.m.I("should_swim^" + Teacher_Name); //1 = FORCE SWIM!
		if (Walk_Force_Swim)
		{
			swim_setting = 1;
		}

		float swim_height = CFF.m.F("swim_height^" + Teacher_Name); //Height of the swim
		float teacher_horizontal_speed = CFF.m.F("horizontal_speed^" + Teacher_Name);

		if (swim_setting != 1)
		{
			int index = 0;
			bool found_transition = false;
			foreach (MoveTransition mt in Last_Move_Point.Transitions)
			{
				if (mt.End_Point.name == Current_Move_Point.name)
				{
					found_transition = true;
					break;
				}
				index++;
			}
			if (found_transition)
			{
				start_direction = Last_Move_Point.Transitions[index].Start_Direction;
				end_direction = Last_Move_Point.Transitions[index].End_Direction;

				Next_HeadLook = Last_Move_Point.Transitions[index].Head_Look_Turn/2f;
			}
			else
			{
				swim_setting = 1;
			}
		}

		if (swim_setting == 1)
		{
			// A swim heads straight at the target in the horizontal plane, with the same start and
			// end facing.
			start_direction = (Current_Move_Point.transform.position - Move_This_Transform.transform.position).normalized;
			start_direction.y = 0;
			end_direction = start_direction;
			Walk_Move_Rate *= SWIM_SPEED_MULTIPLIER;
		}

		if (AngleIsLarge(start_direction, Move_This_Transform))
		{
			yield return StartCoroutine(TurnToLookAt(start_direction, Walk_Turn_speed));
		}

		if (swim_setting == 1)
		{
			AnimateSwim();
			// Waits until the animator is in a clip whose name starts with {s}.
			while (!m_Animator.GetCurrentAnimatorClipInfo(0)[0].clip.name.StartsWith("{s}"))
			{
				yield return null;
			}
			float height_diff = 0;
			float speed_to_swim_up = SWIM_UP_SPEED;
			float time_to_swim_up = speed_to_swim_up;
			// Rises swim_height over SWIM_UP_SPEED seconds, adding each frame's share of that
			// time; the last step is clipped so the total is exact. At 1.5 seconds and 60 frames
			// per second this is about 90 steps of 1/90 each.
			while (time_to_swim_up > 0)
			{
				float distance_traveled = Mathf.Min(time_to_swim_up, Time.deltaTime);
				time_to_swim_up -= distance_traveled;
				height_diff = swim_height * (distance_traveled / speed_to_swim_up);
				Rotate_Desk_Transform.Translate(Vector3.up * height_diff);
				yield return null;
			}
		}
		// The final rate is the base rate, times the swim multiplier when swimming, times the
		// teacher's horizontal speed.
		Walk_Move_Rate *= teacher_horizontal_speed;
		//Estimate Distance & Time
		float distance_magnitude = (Current_Move_Point.transform.position - Last_Move_Point.transform.position).magnitude;
		// For example, 0.3 / 2 × 5 gives 0.75 seconds for a 5-unit hop at rate 2.
		float time_to_complete = raw_time_to_complete / Walk_Move_Rate * distance_magnitude;


		float time_progressed = 0;
		while (true)
		{
			float percent_progress = time_progressed / time_to_complete;

			Move_This_Transform.LookAt(Vector3.Lerp(start_direction, end_direction, percent_progress) + Move_This_Transform.position);

			m_Animator.SetFloat("Turn", Mathf.Lerp(Current_HeadLook, Next_HeadLook, percent_progress));

			//x=(1-t)[(1-t)A+tB]+t[(1-t)B+tC],

			float one_minus_t = 1 - percent_progress;
			float x_factor = 3.0f;
			// A quadratic Bezier from Last to Current whose control point lies 3 units back from
			// Current along end_direction, so the path arrives along the end facing.
			Vector3 midpoint = Current_Move_Point.transform.position - x_factor * end_direction;
			Vector3 new_bezier_position =
				one_minus_t * (one_minus_t * Last_Move_Point.transform.position + percent_progress * midpoint)
				+ percent_progress * (one_minus_t * midpoint + percent_progress * Current_Move_Point.transform.position);
			// The body is already raised, so the curve is lifted by the same height.
			if (swim_setting == 1)
			{
				new_bezier_position += Vector3.up * swim_height;
			}

			Vector3 move_translation = new_bezier_position -
				Move_This_Transform.position;
			// Moves the desk by the teacher's offset from the curve point. This carries the
			// teacher along only while it is a child of the desk, as ReconnectDeskPosition sets.
			Rotate_Desk_Transform.Translate(move_translation, Space.World);

			time_progressed += Time.deltaTime;
			if (time_progressed >= time_to_complete)
			{
				break;
			}

			yield return null;
		}

		// Mirrors the rise: goes idle, sinks over the same time, then waits while the clip name
		// starts with {}.
		if (swim_setting == 1)
		{
			AnimateIdle();
			float height_diff = 0;
			float speed_to_swim_down = SWIM_UP_SPEED;
			float time_to_swim_down = speed_to_swim_down;
			while (time_to_swim_down > 0)
			{
				float distance_traveled = Mathf.Min(time_to_swim_down, Time.deltaTime);
				time_to_swim_down -= distance_traveled;
				height_diff = swim_height * (distance_traveled / speed_to_swim_down);
				Rotate_Desk_Transform.Translate(Vector3.down * height_diff);
				yield return null;
			}
			while (m_Animator.GetCurrentAnimatorClipInfo(0)[0].clip.name.StartsWith("{}"))
			{
				yield return null;
			}
		}

		Current_HeadLook = Next_HeadLook;

		// Cleared before reporting so that the next WalkSinglePath, started from ArrivedAtNewNode,
		// passes its guard.
		WALKING = false;
		ArrivedAtNewNode("WalkSinglePath " + Current_Move_Point.name);
	}

	/// <summary>
	/// Rotates about the Y axis by degrees and leaves y unchanged. For example, (1,0,0) rotated by
	/// 90 gives (0,0,-1).
	/// </summary>
	public Vector3 RotateY(Vector3 v, float angle)
	{
		var radian = angle * Mathf.Deg2Rad;
		var sin = Mathf.Sin(radian);
		var cos = Mathf.Cos(radian);
		var tx = v.x;
		var tz = v.z;
		v.x = (cos * tx) + (sin * tz);
		v.z = (cos * tz) - (sin * tx);

		return v;
	}
}
