/*
 * Defines the graph of movement points: each MovePoint owns a list of MoveTransition edges that
 * lead to other points, and the edges carry direction vectors and flags. Awake indexes the edges
 * by end-point name. The two GetRandomNeighbor overloads pick a next point while skipping flagged
 * and recently visited ones, and the second overload prefers edges whose start direction matches
 * the current heading. Gizmo drawing shows the edges in colour and calls CheckDirectionValues on
 * each edge, so the editor's redraws keep the direction vectors in sync.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MoveTransition
{
	/// <summary>
	/// Edges with this flag are left out of random picks, except in the fallback used when no other
	/// choice remains, and are drawn red.
	/// </summary>
	public bool IGNORE_FOR_RANDOM;

	// IF TRUE WILL ONLY USE START DIRECTION
	public bool STRAIGHT_PATH;

	// IF TRUE WILL USE BOTH DIRECTIONS FREELY
	public bool FREE_PATH;

	// HIDE FROM INSPECT UNLESS NEEDED
	public bool HIDE_PATH;

	public MovePoint End_Point;

	public Vector3 Start_Direction;
	public Vector3 End_Direction;

	/// <summary>
	/// Drawn blue above 0.5 and yellow below -0.5.
	/// </summary>
	public float Head_Look_Turn;

	// HELPER VARIABLES
	private Vector3 Old_Start_Direction = Vector3.zero;
	/// <summary>
	/// These hold the component values seen on the previous call, so CheckDirectionValues can tell
	/// which vector was edited and let that one drive the other.
	/// </summary>
	private Vector3 Old_End_Direction = Vector3.zero;

	/// <summary>
	/// Example for a linked edge (neither STRAIGHT_PATH nor FREE_PATH): starting from zeros, Start
	/// becomes (1,0,0) and End becomes (0,0,1), and End.z then copies Start.x; if Start.z is later
	/// set to 1, End.x becomes -1, giving End (-1,0,1).
	/// </summary>
	public void CheckDirectionValues(Vector3 current_position)
	{
		if (Start_Direction == Vector3.zero)
		{
			Start_Direction = new Vector3(1, 0, 0);
		}
		if (End_Direction == Vector3.zero)
		{
			End_Direction = new Vector3(0, 0, 1);
		}

		if (STRAIGHT_PATH)
		{
			// This needs a non-null End_Point, and it rewrites both vectors on every call, so
			// edits made by hand are lost.
			Start_Direction = (End_Point.transform.position - current_position).normalized;
			End_Direction = Start_Direction;
			return;
		}

		if (FREE_PATH)
		{
			return;
		}

		// MAKE SURE INWARD/OUTWARD DIRECTIONS ARE FLIPPED CORRECTLY
		if (Old_Start_Direction.x != Start_Direction.x)
		{
			// Both the live value and its remembered copy on the other vector are updated, so the
			// next check does not see a change and feed it back.
			Old_Start_Direction.x = Start_Direction.x;
			End_Direction.z = Start_Direction.x;
			Old_End_Direction.z = Start_Direction.x;
		}
		if (Old_End_Direction.z != End_Direction.z)
		{
			Old_End_Direction.z = End_Direction.z;
			Start_Direction.x = End_Direction.z;
			Old_Start_Direction.x = End_Direction.z;
		}
		if (Old_Start_Direction.z != Start_Direction.z)
		{
			Old_Start_Direction.z = Start_Direction.z;
			End_Direction.x = -Start_Direction.z;
			Old_End_Direction.x = -Start_Direction.z;
		}
		if (Old_End_Direction.x != End_Direction.x)
		{
			Old_End_Direction.x = End_Direction.x;
			Start_Direction.z = -End_Direction.x;
			Old_Start_Direction.z = -End_Direction.x;
		}
	}
}

public class MovePoint : MonoBehaviour
{
	/// <summary>
	/// While true, the point draws only its own sphere, with no edge lines.
	/// </summary>
	public bool HIDE_ALL_TRANSITIONS = true;

	public float Chance_Ponder = 1;
	public float Chance_Random_Visit = 1;

	public List<MoveTransition> Transitions;

	/// <summary>
	/// This maps an end-point name to its index in Transitions; it is built once in Awake, so later
	/// edits to the list are not reflected.
	/// </summary>
	public Dictionary<string, int> Transition_Dict;

	private void Awake()
	{
		Transition_Dict = new Dictionary<string, int>();

		for (int i = 0; i < Transitions.Count; i++)
		{
			if (Transitions[i].End_Point == null)
			{
				Debug.LogError(gameObject.name + " had null transition");
				continue;
			}

			// Two edges to points with the same name would make Add throw.
			Transition_Dict.Add(Transitions[i].End_Point.name, i);
		}
	}

	public MovePoint GetRandomNeighbor(List<MovePoint> recent_move_points)
	{
		List<MovePoint> possible_destinations = new List<MovePoint>();

		foreach (MoveTransition transition in Transitions)
		{
			// IGNORE IF SET
			if (transition.IGNORE_FOR_RANDOM)
			{
				continue;
			}

			// DON'T VISIT RECENT NODES
			if (recent_move_points.Contains(transition.End_Point))
			{
				continue;
			}

			possible_destinations.Add(transition.End_Point);
		}

		// The fallback takes every edge, including ignored, recent and null-ended ones; a point
		// with no transitions at all would index an empty list.
		if (possible_destinations.Count == 0)
		{
			Debug.Log("NO IDEA WHERE TO GO!");
			foreach (MoveTransition transition in Transitions)
			{
				possible_destinations.Add(transition.End_Point);
			}
		}

		int choice = UnityEngine.Random.Range(0, possible_destinations.Count);
		return possible_destinations[choice];
	}

	/// <summary>
	/// Edges are split by whether their Start_Direction is within one degree of current_direction.
	/// A random aligned edge is returned if there is one, then a random turning edge, and as a last
	/// resort any edge.
	/// </summary>
	public MovePoint GetRandomNeighbor(Vector3 current_direction, List<MovePoint> recent_move_points)
	{
		List<MovePoint> possible_straight_destinations = new List<MovePoint>();
		List<MovePoint> possible_angle_destinations = new List<MovePoint>();

		foreach (MoveTransition transition in Transitions)
		{
			// IGNORE IF SET
			if (transition.IGNORE_FOR_RANDOM)
			{
				continue;
			}

			// DON'T VISIT RECENT NODES
			if (recent_move_points.Contains(transition.End_Point))
			{
				continue;
			}

			// GET ANGLE BETWEEN CURRENT DIRECTION AND OUTGOING
			if (AngleIsLarge(current_direction, transition.Start_Direction))
			{
				possible_angle_destinations.Add(transition.End_Point);
			}
			else
			{
				possible_straight_destinations.Add(transition.End_Point);
			}
		}

		// GIVE STRAIGHT DESTINATIONS PREFERENCE
		int choice = 0;
		if (possible_straight_destinations.Count != 0)
		{
			choice = UnityEngine.Random.Range(0, possible_straight_destinations.Count);
			return possible_straight_destinations[choice];
		}

		// MAY BE STUCK IN INCLINE/DECLINE IF WE GOT HERE, CHOOSE BEST OPTION
		if (possible_angle_destinations.Count != 0)
		{
			choice = UnityEngine.Random.Range(0, possible_angle_destinations.Count);
			return possible_angle_destinations[choice];
		}

		// NO IDEA WHERE TO GO :( TRY TO GO SOMEWHERE RANDOMLY
		foreach (MoveTransition transition in Transitions)
		{
			possible_straight_destinations.Add(transition.End_Point);
		}
		// At this point both filtered lists are empty, so this picks from all transitions.
		choice = UnityEngine.Random.Range(0, possible_straight_destinations.Count);
		return possible_straight_destinations[choice];
	}

	public bool AngleIsLarge(Vector3 in_dir, Vector3 out_dir)
	{
		float inbetween_angle = Vector3.Angle(in_dir, out_dir);
		// Vector3.Angle returns an unsigned angle between 0 and 180 degrees, so only the first
		// test can be true.
		return (inbetween_angle > 1.0f || inbetween_angle < -1.0f);
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.white;

		// Radius 0.5 for the point itself; each end point gets a 0.1 sphere below.
		Gizmos.DrawSphere(transform.position, 0.5f);

		// USED TO SHOW PLAYER PATH
		if (HIDE_ALL_TRANSITIONS)
		{
			return;
		}

		Vector3 v_up = Vector3.zero;

		foreach (MoveTransition transition in Transitions)
		{
			if (transition.End_Point == null)
			{
				continue;
			}

			Transform end_point = transition.End_Point.transform;

			Gizmos.color = Color.green;
			if (transition.HIDE_PATH)
			{
				continue;
			}
			// Multiplying by zero leaves the line unraised.
			v_up = Vector3.up * 0;

			if (transition.IGNORE_FOR_RANDOM)
			{
				Gizmos.color = Color.red;
			}
			else if (transition.Head_Look_Turn > 0.5f)
			{
				Gizmos.color = Color.blue;
			}
			else if (transition.Head_Look_Turn < -0.5f)
			{
				Gizmos.color = Color.yellow;
			}
			// The line runs only to the midpoint, so a two-way link shows each direction's colour
			// on its own half.
			Gizmos.DrawLine(transform.position + v_up, ((end_point.position - transform.position) / 2) + transform.position + v_up);
			Gizmos.DrawSphere(transition.End_Point.transform.position, 0.1f);

			Vector3 go_direction = (transition.End_Point.transform.position - transform.position);
			// Direction syncing runs here, on each gizmo draw.
			transition.CheckDirectionValues(transform.position);
			continue;
		}
	}
}
