using System;
using System.Collections.Generic;
using UnityEngine;

#region PathData

public class PathData
{
	public MovePoint Starting_Node;
	public MovePoint Current_Node;

	public PathData(MovePoint starting_node, MovePoint current_node)
	{
		Starting_Node = starting_node;
		Current_Node = current_node;
	}
}

#endregion

public class LoadPathfindingForAllTeachers : MonoBehaviour
{
	public bool BUILT;
	public string Preloaded_Name = string.Empty;
	public Dictionary<string, Dictionary<string, MovePoint>> Preloaded_Paths;
	public List<MovePoint> All_Move_Points;
	public Dictionary<string, MovePoint> Move_Points_By_Name;

	// DEBUG TOOLS
	public bool BUILD_GRID_NOW;
	public bool REMOVE_GRID_NOW;

	public MovePoint GetRandomMovePoint()
	{
		int index = UnityEngine.Random.Range(0, All_Move_Points.Count);
		return All_Move_Points[index];
	}

	private void OnEnable()
	{
		Move_Points_By_Name = new Dictionary<string, MovePoint>();
		All_Move_Points = new List<MovePoint>();
		BUILT = false;

		StartCoroutine("BeginPreload");
	}

	public MovePoint FindNextSwim(string destination)
	{
		if (Move_Points_By_Name.ContainsKey(destination))
		{
			return Move_Points_By_Name[destination];
		}

		return null;
	}

	public MovePoint FindNextPath(string current, string destination)
	{
		if (Preloaded_Paths.ContainsKey(current))
		{
			if (Preloaded_Paths[current].ContainsKey(destination))
			{
				return Preloaded_Paths[current][destination];
			}
			// IF WE FAIL ASSUME DIRECT PATH :(
			else if (Move_Points_By_Name.ContainsKey(destination))
			{
				return Move_Points_By_Name[destination];
			}
		}

		return null;
	}

	private void OnDrawGizmos()
	{
		if (BUILD_GRID_NOW)
		{
			BUILD_GRID_NOW = false;

			foreach (Transform child in base.transform)
			{
				MovePoint start_point = child.GetComponent<MovePoint>();
				start_point.Transitions = new List<MoveTransition>();

				foreach (Transform child_B in base.transform)
				{
					// SAME CHILD AS ABOVE, SKIP
					if (child_B == child)
					{
						continue;
					}

					MovePoint end_point = child_B.GetComponent<MovePoint>();
					MoveTransition point_transition = new MoveTransition();
					start_point.Transitions.Add(point_transition);

					point_transition.End_Point = end_point;
					point_transition.STRAIGHT_PATH = true;
				}
			}
		}

		if (REMOVE_GRID_NOW)
		{
			REMOVE_GRID_NOW = false;

			foreach (Transform child in base.transform)
			{
				MovePoint start_point = child.GetComponent<MovePoint>();
				start_point.Transitions = new List<MoveTransition>();
			}
		}
	}
}
