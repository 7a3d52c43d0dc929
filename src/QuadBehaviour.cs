/*
 * Drives a group of teachers along pre-authored paths while keeping them roughly in step.
 * CheckTeacher creates one TeacherPath child per teacher and loads a path file chosen by
 * RandomizeFolder. Update holds new paths back until four have been created, then starts each
 * ready one. MoveToNextPoint and GetNextPoint consume path nodes, resolve them to move points and
 * start the walk. The shared Current_Lockstep_Node and Lockstep_Waiting counters hold back any
 * path whose Node_Modifier is past the current step. A path's entry is removed and its object
 * destroyed once its last node is consumed.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
public class QuadBehaviour : MonoBehaviour
{
	/// <summary>
	/// Parallel to Folder_Maxes: index i pairs a folder name with the highest file number
	/// RandomizeFolder may pick in it.
	/// </summary>
	private string[] Possible_Folders;

	private int[] Folder_Maxes;

	private int Current_Folder_Index;

	private int Current_Folder_File_Index;

	/// <summary>
	/// Keyed by Teacher_ID, with at most one path per teacher; an entry disappears when its path
	/// runs out of nodes or StopComponent runs.
	/// </summary>
	private Dictionary<int, TeacherPath> Teacher_Paths;

	/// <summary>
	/// Counts MoveToNextPoint calls refused because the path was ahead of Current_Lockstep_Node;
	/// Update releases the next step when it reaches 4.
	/// </summary>
	public int Lockstep_Waiting;

	public TextMeshPro m_Debug_Text;

	/// <summary>
	/// Counts paths created since the last batch; Awake sets it to 4, so the first Update
	/// immediately resets it to 0.
	/// </summary>
	public int Waiting_Nodes = 4;

	public int Run_Nodes_Count = 2;

	public int Current_Lockstep_Node = 9999;

	private void Awake()
	{
		this.Possible_Folders = new string[]
		{
			"Across",
			"Vertical"
		};
		this.Folder_Maxes = new int[]
		{
			3,
			3
		};
		// The level setting is compared as a string, so only the exact text "true" adds the third
		// folder, which holds a single file.
		if (LINKER.m._CAMPAIGN.Current_Level.Crazy_Teacher == "true")
		{
			this.Possible_Folders = new string[]
			{
				"Across",
				"Vertical",
				"Crazy"
			};
			this.Folder_Maxes = new int[]
			{
				3,
				3,
				1
			};
		}
		this.Current_Folder_Index = 0;
		this.Waiting_Nodes = 4;
		this.Run_Nodes_Count = 0;
		this.Lockstep_Waiting = 0;
		this.Current_Lockstep_Node = 0;
		this.Teacher_Paths = new Dictionary<int, TeacherPath>();
		this.RandomizeFolder();
	}

	private void RandomizeFolder()
	{
		// Integer Random.Range excludes its upper bound, hence the +1: a folder max of 3 yields
		// file 1, 2 or 3, and a max of 1 always yields 1.
		this.Current_Folder_Index = UnityEngine.Random.Range(0, this.Possible_Folders.Length);
		this.Current_Folder_File_Index = UnityEngine.Random.Range(1, this.Folder_Maxes[this.Current_Folder_Index] + 1);
	}

	public void StopComponent()
	{
		Debug.LogError("STOPPING QUAD BEHAVIOUR");
		foreach (KeyValuePair<int, TeacherPath> path_entry in this.Teacher_Paths)
		{
			UnityEngine.Object.Destroy(path_entry.Value.gameObject);
		}
		this.Teacher_Paths = new Dictionary<int, TeacherPath>();
	}

	private void Update()
	{
		// Four refused moves release the next step: every path is retried, and those whose
		// Node_Modifier no longer exceeds the raised step move on. Teachers are copied into an
		// array first because MoveToNextPoint can remove entries from Teacher_Paths, which would
		// break a live dictionary enumeration.
		if (this.Lockstep_Waiting == 4)
		{
			this.Lockstep_Waiting = 0;
			this.Current_Lockstep_Node++;
			BasicTeacher[] path_teachers = new BasicTeacher[this.Teacher_Paths.Count];
			int index = 0;
			using (Dictionary<int, TeacherPath>.Enumerator enumerator = this.Teacher_Paths.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					path_teachers[index] = enumerator.Current.Value.Basic_Teacher;
					index++;
				}
			}
			index = 0;
			while (index < path_teachers.Length)
			{
				this.MoveToNextPoint(path_teachers[index]);
				index++;
			}
		}
		// Fires when the fourth path of a batch has been created. Traced from Awake, the first
		// Update takes Run_Nodes_Count to 1 and the next full batch takes it to 2, which
		// re-randomizes, so a new file is chosen every second batch.
		if (this.Waiting_Nodes == 4)
		{
			Debug.Log(string.Concat(new object[]
			{
				"WAITING NODES ",
				this.Waiting_Nodes,
				" ",
				this.Run_Nodes_Count
			}));
			this.Waiting_Nodes = 0;
			this.Run_Nodes_Count++;
			if (this.Run_Nodes_Count == 2)
			{
				this.Run_Nodes_Count = 0;
				Debug.LogError("RANDOMIZED " + this.Current_Folder_Index);
				this.RandomizeFolder();
				Debug.LogError("RANDOMIZED " + this.Current_Folder_Index);
			}
		}
		// Iterates a copy for the same reason as above. Waiting_Nodes is 0 only between batches,
		// so a ready path starts only once its batch is complete; running paths with a student
		// target advance when UpdateEvent reports true.
		using (Dictionary<int, TeacherPath>.Enumerator enumerator2 = new Dictionary<int, TeacherPath>(this.Teacher_Paths).GetEnumerator())
		{
			while (enumerator2.MoveNext())
			{
				TeacherPath teacher_path = enumerator2.Current.Value;
				if (teacher_path.READY)
				{
					if (!teacher_path.RUNNING)
					{
						if (this.Waiting_Nodes == 0)
						{
							teacher_path.RUNNING = true;
							this.CheckTeacher(teacher_path.Basic_Teacher);
						}
					}
					else
					{
						if (teacher_path.Student_Target == string.Empty)
						{
							continue;
						}
						if (teacher_path.UpdateEvent())
						{
							this.MoveToNextPoint(teacher_path.Basic_Teacher);
						}
					}
				}
			}
		}
	}

	public void MoveToNextPoint(BasicTeacher basic_teacher)
	{
		// The teacher must already have an entry, or the indexer throws. With
		// Current_Lockstep_Node 0, a path at Node_Modifier 0 moves and becomes 1; its next call is
		// refused until Update raises the step to 1.
		TeacherPath teacherPath = this.Teacher_Paths[basic_teacher.Teacher_ID];
		if (teacherPath.Node_Modifier > this.Current_Lockstep_Node)
		{
			this.Lockstep_Waiting++;
			return;
		}
		teacherPath.Node_Modifier++;
		// When the next point equals the current one, the current point is recorded and a fresh
		// next point fetched before rotating; that fetch can end the path, which is why the second
		// fetch checks the dictionary first.
		if (basic_teacher.Next_Move_Point == basic_teacher.Current_Move_Point)
		{
			basic_teacher.AddToLastPoints(basic_teacher.Current_Move_Point);
			this.GetNextPoint(basic_teacher);
		}
		basic_teacher.RotateMovePointsForward();
		if (this.Teacher_Paths.ContainsKey(basic_teacher.Teacher_ID))
		{
			this.GetNextPoint(basic_teacher);
		}
		// A transition is played only if the previous point registers one under the current
		// point's name.
		bool skip_transition = !basic_teacher.Last_Move_Point.Transition_Dict.ContainsKey(basic_teacher.Current_Move_Point.name);
		basic_teacher.PATHING_TO_DESTINATION = false;
		basic_teacher.AnimateWalk();
		base.StartCoroutine(basic_teacher.WalkSinglePath(1f, 2f, skip_transition));
	}

	private void GetNextPoint(BasicTeacher basic_teacher)
	{
		TeacherPath teacherPath = this.Teacher_Paths[basic_teacher.Teacher_ID];
		// Only the text before the first Chars.dash separator names the node; a second part, if
		// present, is read later by CheckTeacher.
		string[] node_parts = teacherPath.Path_Nodes[teacherPath.Current_Node].Split(Chars.dash, StringSplitOptions.None);
		basic_teacher.Next_Move_Point = LINKER.m._GAMELEVEL.Preloaded_Pathfinding[basic_teacher.Teacher_Name].FindNextSwim(node_parts[0]);
		teacherPath.Current_Node++;
		// Consuming the last node destroys the path object and removes the entry, so the teacher
		// drops out of the lockstep retries.
		if (teacherPath.Current_Node == teacherPath.Path_Nodes.Length)
		{
			UnityEngine.Object.Destroy(this.Teacher_Paths[basic_teacher.Teacher_ID].gameObject);
			this.Teacher_Paths.Remove(basic_teacher.Teacher_ID);
		}
	}

	public void CheckTeacher(BasicTeacher basic_teacher)
	{
		if (this.Teacher_Paths.ContainsKey(basic_teacher.Teacher_ID))
		{
			TeacherPath teacherPath = this.Teacher_Paths[basic_teacher.Teacher_ID];
			if (!teacherPath.READY)
			{
				return;
			}
			// A path already past its last node is logged and left alone.
			if (teacherPath.Current_Node > teacherPath.Path_Nodes.Length - 1)
			{
				Debug.LogError("OVERFLOW PATH TEACHER " + basic_teacher.Teacher_ID);
				return;
			}
			// Inspects the node two behind Current_Node. For a node like "A-B", "B" goes to
			// VisitStudentEvent, and a true result keeps the teacher in place; a node "A" alone
			// has one part, and the teacher simply moves.
			if (teacherPath.Current_Node > 1)
			{
				string[] node_parts = teacherPath.Path_Nodes[teacherPath.Current_Node - 2].Split(Chars.dash, StringSplitOptions.None);
				if (node_parts.Length == 2)
				{
					teacherPath.SetBasicTeacher(basic_teacher);
					if (teacherPath.VisitStudentEvent(node_parts[1]))
					{
						return;
					}
				}
			}
			this.MoveToNextPoint(basic_teacher);
			return;
		}
		// The first call for a teacher creates its path under this object, resets the step to 0
		// and counts toward the batch. Update ignores the path until READY is set, and the file
		// loaded is whichever folder and number are currently chosen.
		GameObject path_object = new GameObject();
		path_object.transform.parent = base.transform;
		TeacherPath new_path = path_object.AddComponent<TeacherPath>();
		new_path.SetBasicTeacher(basic_teacher);
		this.Current_Lockstep_Node = 0;
		Debug.LogError("CREATING PATH " + basic_teacher.Teacher_ID);
		this.Teacher_Paths.Add(basic_teacher.Teacher_ID, new_path);
		this.Waiting_Nodes++;
		base.StartCoroutine(new_path.LoadPath(basic_teacher.Teacher_ID, this.Possible_Folders[this.Current_Folder_Index], this.Current_Folder_File_Index));
	}
}
