/*
 * Chooses what each teacher does when idle, based on which index list holds its Teacher_ID.
 * Wanderers step to a next move point and walk one path, the stationary teacher is handed to
 * StationaryBehaviour, and quad teachers go to QuadBehaviour. Levels marked lazy override this:
 * the teacher goes to its desk or, once there, turns toward Lazy_Look before reporting LazyNode.
 * StopComponent records the stopped teachers' non-zero indexes in Idle_Paused, and the next
 * non-lazy StartComponent tells each of them to resume; STOP_WAITING stops an interrupted lazy
 * wait from reporting arrival.
 */
using System.Collections; using System.Collections.Generic; using UnityEngine; 
	//AI Components handle specific data behaviours
	public class TeacherIdle : AIComponent {

		public virtual void NextTeacherIdle(BasicTeacher basic_teacher)
		{
			
		}
	}

	public class TeacherIdle_Complete : TeacherIdle {

		public override void ResetComponent()
		{
			if (m_StationaryBehaviour != null)
				m_StationaryBehaviour.ResetComponent();

			// Stopping by name works because StartComponent starts this coroutine under the same
			// name.
			StopCoroutine("WaitBecauseLazy");
			STOP_WAITING = false;
		}

		public override void StopComponent()
		{
			// Rebuilt on each stop. Index 0 is never recorded, and the stationary index is
			// recorded only when a StationaryBehaviour is attached.
			Idle_Paused = new List<int>();
			if (m_StationaryBehaviour != null)
			{
				m_StationaryBehaviour.StopComponent();
				if (Stationary_Teacher_Index != 0)
					Idle_Paused.Add(Stationary_Teacher_Index);
			}
			foreach (int val in Wander_Teachers_Indexes)
				if (val != 0)
					Idle_Paused.Add(val);

			if (m_QuadBehaviour != null)
				m_QuadBehaviour.StopComponent();
			// Lets a running WaitBecauseLazy finish its turn without reporting arrival.
			STOP_WAITING = true;
		}

		private IEnumerator WaitBecauseLazy()
        {
			yield return null;

			yield return StartCoroutine(m_Teach.TurnToLookAt(Lazy_Look, 4f, false));

			if (STOP_WAITING == false)
				m_Teach.ArrivedAtNewNode("LazyNode");

			// Cleared here so the next lazy wait starts unblocked.
			STOP_WAITING = false;
		}

		public override void StartComponent(BasicTeacher basic_teacher)
        {
			Level level = LINKER.m._CAMPAIGN.GetCurrentLevelAndSet(LINKER.m.Current_Level_Index, true);
			// Lazy levels return early, so paused teachers in Idle_Paused are not resumed on them.
			if(level.Lazy_Teacher == "true")
            {
				// Walk to desk
				if (m_Teach.Destination_MovePoint.name != m_Teach.Desk_Move_Point)
					m_Teach.BeginMovement(new string[] { m_Teach.Desk_Move_Point });
				else // idle here
				{
					Debug.Log("STOPWAITING " + STOP_WAITING);
					STOP_WAITING = false;
					StartCoroutine("WaitBecauseLazy");
				}
				return;
            }

			int id = basic_teacher.Teacher_ID;

			// Lists are checked in this order, so an ID found in the wander list and in another
			// list is treated as a wanderer.
			if (Wander_Teachers_Indexes.Contains(id))
			{
				// When should_swim is 1, the next point is any random move point from the
				// teacher's preloaded pathfinding rather than a neighbour.
				if (CFF.m.I("should_swim^" + basic_teacher.Teacher_Name) == 1)
				{
					basic_teacher.Last_Move_Point = basic_teacher.Current_Move_Point;
					basic_teacher.Current_Move_Point = basic_teacher.Next_Move_Point;
					basic_teacher.Next_Move_Point = LINKER.m._GAMELEVEL.Preloaded_Pathfinding[basic_teacher.Teacher_Name].GetRandomMovePoint();
				}
				else
				{
					// if they are at the end, get a new next
					if (basic_teacher.Next_Move_Point == basic_teacher.Current_Move_Point)
					{
						// Recorded before choosing, so the current point is part of the history
						// passed to GetRandomNeighbor.
						basic_teacher.AddToLastPoints(basic_teacher.Current_Move_Point);

						// go to anything but this teacher's last places
						basic_teacher.Next_Move_Point = basic_teacher.Next_Move_Point.GetRandomNeighbor(basic_teacher.Move_Point_History);
					}

					// set last to current
					basic_teacher.Last_Move_Point = basic_teacher.Current_Move_Point;

					// set current to the end
					basic_teacher.Current_Move_Point = basic_teacher.Next_Move_Point;

					// pick a neighbor of current based on the direction we arrive from
					int dict_index = basic_teacher.Last_Move_Point.Transition_Dict[basic_teacher.Current_Move_Point.name];
					// The transition from the last point to the current one is found by name
					// through Transition_Dict, and its End_Direction steers the neighbour choice.
					MoveTransition tran = basic_teacher.Last_Move_Point.Transitions[dict_index];
					basic_teacher.Next_Move_Point = basic_teacher.Next_Move_Point.GetRandomNeighbor(tran.End_Direction, basic_teacher.Move_Point_History);
				}

				// Both wander branches end the same way: pathing flag cleared, walk animation,
				// then one WalkSinglePath coroutine.
				basic_teacher.PATHING_TO_DESTINATION = false;
				basic_teacher.AnimateWalk();
				StartCoroutine(basic_teacher.WalkSinglePath(1f, 2f, false));
			}
			else if (Stationary_Teacher_Index == id)
			{
				Debug.Log("!!! !!! Got stationary idle START");
				if(m_StationaryBehaviour != null)
					m_StationaryBehaviour.MoveToDesk(basic_teacher);
			}
			else if (Quad_Teacher_Indexes.Contains(id))
			{
				if (m_QuadBehaviour != null)
					m_QuadBehaviour.CheckTeacher(basic_teacher);
			}

			if(Idle_Paused.Count != 0)
            {
				// The list is copied and replaced before any teacher resumes, so each stored index
				// resumes once and new pauses go into a fresh list; indexes past the active
				// classroom's teacher array are skipped.
				List<int> old = new List<int>();
				foreach (int idx in Idle_Paused)
					old.Add(idx);
				Idle_Paused = new List<int>();
				foreach (int idx in old)
                {
					if (idx < LINKER.m._GAMELEVEL.Current_Classroom.Active_TC.m_Teachers.Length)
						LINKER.m._GAMELEVEL.Current_Classroom.Active_TC.m_Teachers[idx].ArrivedAtNewNode("Idle_Resume");
                }
			}

		}

		public bool SNAP_RULER;
		public bool FLAG_SALUTE;
		public List<int> Wander_Teachers_Indexes;
		public int Stationary_Teacher_Index;
		public List<int> Quad_Teacher_Indexes;

		public StationaryBehaviour m_StationaryBehaviour;
		public QuadBehaviour m_QuadBehaviour;

		public bool STOP_WAITING;
		public List<int> Idle_Paused;
		public Vector3 Lazy_Look = Vector3.forward;
	}
