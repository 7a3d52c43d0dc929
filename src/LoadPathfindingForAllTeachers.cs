/*
 * Builds, for each child move point, a table of which neighbour to step to first in order to reach
 * every other reachable point, and answers next-hop queries from that table. On enable it
 * registers itself with the level under Preloaded_Name, collects the child MovePoints and then
 * runs one breadth-first search per start point, spread over several frames. BUILT turns true only
 * after every start point has its table. FindNextPath reads the tables, so it returns null for any
 * start point whose search has not finished yet. In the editor, two gizmo toggles either link
 * every child to every other child or clear all links.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#region PathData

/// <summary>
/// One breadth-first queue entry: Starting_Node is the first hop out of the search's start and is
/// copied unchanged into every entry grown from it, while Current_Node is the point this entry has
/// reached.
/// </summary>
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

	/// <summary>
	/// Uniform pick over all points, and it needs at least one: the int overload of Random.Range
	/// excludes its maximum and returns 0 when both bounds are 0.
	/// </summary>
	public MovePoint GetRandomMovePoint()
	{
		int index = UnityEngine.Random.Range(0, All_Move_Points.Count);
		return All_Move_Points[index];
	}

	/// <summary>
	/// The lookups are recreated before the coroutine runs, so re-enabling the component rebuilds
	/// them instead of adding duplicate names.
	/// </summary>
	private void OnEnable()
	{
		Move_Points_By_Name = new Dictionary<string, MovePoint>();
		All_Move_Points = new List<MovePoint>();
		BUILT = false;

		StartCoroutine("BeginPreload");
	}

	private IEnumerator BeginPreload()
	{
		// Registration comes before the search, so other code can find this object while BUILT is
		// still false.
		LINKER.m._GAMELEVEL.Preloaded_Pathfinding[Preloaded_Name] = this;

		foreach (Transform child in base.transform)
		{
			MovePoint move_point = child.GetComponent<MovePoint>();
			All_Move_Points.Add(move_point);
			// Every child must carry a MovePoint, and child names must be unique because
			// Dictionary.Add throws on a repeated key.
			Move_Points_By_Name.Add(move_point.name, move_point);
		}

		Preloaded_Paths = new Dictionary<string, Dictionary<string, MovePoint>>();

		// Example: with A→B and B→C, the search from A queues (B,B), records B→B, then queues
		// (B,C) and records C→B, so Preloaded_Paths[A][C] is B.
		foreach (MovePoint start_point in All_Move_Points)
		{
			// BREADTH FIRST, SO EACH POINT IS FIRST REACHED BY A SHORTEST PATH
			Dictionary<string, MovePoint> next_points = new Dictionary<string, MovePoint>();
			Queue<PathData> open_paths = new Queue<PathData>();

			foreach (MoveTransition transition in start_point.Transitions)
			{
				open_paths.Enqueue(new PathData(transition.End_Point, transition.End_Point));
			}

			while (open_paths.Count > 0)
			{
				// The FIFO queue expands points in hop order, so the first entry to reach a name
				// carries a shortest first hop; later duplicates are dropped by the check below.
				PathData path = open_paths.Dequeue();

				// NULL TRANSITION OR ALREADY REACHED
				if (path.Current_Node == null || path.Current_Node == start_point || next_points.ContainsKey(path.Current_Node.name))
				{
					continue;
				}

				// FIRST STEP TAKEN FROM THE START TO GET HERE
				next_points.Add(path.Current_Node.name, path.Starting_Node);

				foreach (MoveTransition transition in path.Current_Node.Transitions)
				{
					open_paths.Enqueue(new PathData(path.Starting_Node, transition.End_Point));
				}
			}

			Preloaded_Paths.Add(start_point.name, next_points);

			// Yielding once per start point spreads the searches across frames.
			yield return null;
		}

		BUILT = true;
	}

	/// <summary>
	/// Returns the named point itself, or null for an unknown name; no path table is consulted.
	/// </summary>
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
				// The destination is unreachable in the table, so the destination point itself is
				// returned as the next hop.
				return Move_Points_By_Name[destination];
			}
		}

		return null;
	}

	/// <summary>
	/// The toggles act as one-shot editor buttons: each is reset as soon as it is seen, so its
	/// action runs on a single gizmo pass.
	/// </summary>
	private void OnDrawGizmos()
	{
		if (BUILD_GRID_NOW)
		{
			BUILD_GRID_NOW = false;

			foreach (Transform child in base.transform)
			{
				MovePoint start_point = child.GetComponent<MovePoint>();
				// Replacing the list discards any transitions set up by hand before the point is
				// linked straight to every sibling.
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
