/*
 * Moves an object along randomly picked three-point swim paths and provides a weighted random
 * picker. SWIMMING_NOW repeatedly teleports to a path's start, translates to its midpoint, swings
 * the attached bodies toward the end, translates to the end and pauses for 10 seconds.
 * StartComponent, StopComponent and ResetComponent drive that coroutine through the STOPPING and
 * STOPPED flags. MonteCarlo keeps one weight per option and shifts weight away from each pick, so
 * repeated picks grow less likely.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
[System.Serializable]
public class QuadSwimPath
{
	public Transform Start_Point;

	public Transform Mid_Point;

	public Transform End_Point;
}
public class QuadSwimBehaviour : MonoBehaviour
{
	public List<QuadSwimPath> m_SwimPaths;

	private int Current_Swim_Path;

	public Transform[] Forward_Look;

	public Transform[] Cronie_Bodies;

	public bool STOPPING;

	public bool STOPPED;

	public float SPEED_FACTOR = 2f;

	public void ResetComponent()
	{
		this.STOPPED = true;
		// Stopping by name works only because StartComponent starts the coroutine with the same
		// string.
		base.StopCoroutine("SWIMMING_NOW");
	}

	public void StopComponent()
	{
		Debug.LogError("STOPPING COMPONENT");
		// Only requests a stop: the coroutine checks STOPPING at the top of each cycle, so the
		// current swim and its pause finish before STOPPED becomes true.
		this.STOPPING = true;
	}

	public void StartComponent()
	{
		this.STOPPED = false;
		this.STOPPING = false;
		base.StartCoroutine("SWIMMING_NOW");
	}

	public bool CanCatch()
	{
        foreach (Transform transform in this.Forward_Look)
		{
		}
		return false;
	}

	private IEnumerator SWIMMING_NOW()
	{
		float max_duration = 25f;
		float current_duration = 0f;
		float next_duration = 0f;
		float move_factor = 0f;
		while (!this.STOPPING)
		{
			this.Current_Swim_Path = UnityEngine.Random.Range(0, this.m_SwimPaths.Count);
			base.transform.position = this.m_SwimPaths[this.Current_Swim_Path].Start_Point.position;
			Vector3 move_direction = this.m_SwimPaths[this.Current_Swim_Path].Mid_Point.position - base.transform.position;
			base.transform.LookAt(this.m_SwimPaths[this.Current_Swim_Path].Mid_Point.position);
			current_duration = 0f;
			next_duration = 0f;
			move_factor = 0f;
			// Progress runs from 0 to 25 at deltaTime times SPEED_FACTOR per frame, so with
			// SPEED_FACTOR 2 a leg takes 12.5 seconds. Mathf.Min clamps the last step to exactly
			// 25, which ends the exact-equality loop and makes the per-frame fractions sum to 1,
			// landing the object on the midpoint.
			while (current_duration != max_duration)
			{
				next_duration = Mathf.Min(max_duration, current_duration + Time.deltaTime * this.SPEED_FACTOR);
				move_factor = (next_duration - current_duration) / max_duration;
				base.transform.Translate(move_direction * move_factor, Space.World);
				current_duration = next_duration;
				yield return null;
			}
			// Measured from the actual position, which is the midpoint after the first leg.
			move_direction = this.m_SwimPaths[this.Current_Swim_Path].End_Point.position - base.transform.position;
			Vector3 start_look = base.transform.forward;
			Vector3 end_look = move_direction.normalized;
			float time_passed = 0f;
			// Over 2.5 seconds, each body's look target is lerped from its old forward direction
			// to the new heading, offset by the body's own position so LookAt receives a point
			// rather than a direction.
			while (time_passed != 1f)
			{
				time_passed = Mathf.Min(1f, time_passed + Time.deltaTime / 2.5f);
				foreach (Transform cronie_body in this.Cronie_Bodies)
				{
					cronie_body.LookAt(Vector3.Lerp(start_look + cronie_body.position, end_look + cronie_body.position, time_passed));
				}
				yield return null;
			}
			current_duration = 0f;
			next_duration = 0f;
			move_factor = 0f;
			while (current_duration != max_duration)
			{
				next_duration = Mathf.Min(max_duration, current_duration + Time.deltaTime * this.SPEED_FACTOR);
				move_factor = (next_duration - current_duration) / max_duration;
				base.transform.Translate(move_direction * move_factor, Space.World);
				current_duration = next_duration;
				yield return null;
			}
			yield return new WaitForSeconds(10f);
		}
		this.STOPPED = true;
		yield break;
	}

	private void OnDrawGizmos()
	{
		Vector3 a = this.m_SwimPaths[this.Current_Swim_Path].End_Point.position - this.m_SwimPaths[this.Current_Swim_Path].Start_Point.position;
		Gizmos.DrawLine(this.m_SwimPaths[this.Current_Swim_Path].Start_Point.position, this.m_SwimPaths[this.Current_Swim_Path].End_Point.position);
	}
}
[System.Serializable]
public class MonteCarlo
{
	/// <summary>
	/// Each of the num_nodes options starts with an equal share of 100. The penalty is half a
	/// share, and Split_Weighted_Value spreads it over the other options: with 4 nodes, each weight
	/// is 25, the penalty 12.5 and the split about 4.17.
	/// </summary>
	public MonteCarlo(int num_nodes)
	{
		this.Percent_Of_One_Hundred_Divided_By_Two = 100f / num_nodes;
		this.Visit_Percent = new List<float>();
		for (int i = 0; i < num_nodes; i++)
		{
			this.Visit_Percent.Add(this.Percent_Of_One_Hundred_Divided_By_Two);
		}
		this.Percent_Of_One_Hundred_Divided_By_Two /= 2f;
		this.Split_Weighted_Value = this.Percent_Of_One_Hundred_Divided_By_Two / (num_nodes - 1);
	}

	/// <summary>
	/// Uses the same penalty and split as above, but the starting weights come from
	/// starting_values, which needs at least num_nodes entries.
	/// </summary>
	public MonteCarlo(int num_nodes, float[] starting_values)
	{
		this.Percent_Of_One_Hundred_Divided_By_Two = 100f / num_nodes;
		this.Visit_Percent = new List<float>();
		for (int i = 0; i < num_nodes; i++)
		{
			this.Visit_Percent.Add(starting_values[i]);
		}
		this.Percent_Of_One_Hundred_Divided_By_Two /= 2f;
		this.Split_Weighted_Value = this.Percent_Of_One_Hundred_Divided_By_Two / (num_nodes - 1);
	}

	/// <summary>
	/// A draw between 0 and the sum is matched against the running total, and the first index whose
	/// total exceeds it wins. The winner loses the penalty and every other option gains the split,
	/// so the sum is unchanged: picking index 1 of four 25s gives about 29.17, 12.5, 29.17, 29.17.
	/// Returns -1 if no total exceeds the draw.
	/// </summary>
	public int SelectCarlo()
	{
		float weight_sum = 0f;
		foreach (float weight in this.Visit_Percent)
		{
			weight_sum += weight;
		}
		float draw = UnityEngine.Random.Range(0f, weight_sum);
		weight_sum = 0f;
		int result = -1;
		for (int i = 0; i < this.Visit_Percent.Count; i++)
		{
			weight_sum += this.Visit_Percent[i];
			if (weight_sum > draw && result == -1)
			{
				result = i;
				this.Visit_Percent[i] -= this.Percent_Of_One_Hundred_Divided_By_Two;
			}
			else
			{
				this.Visit_Percent[i] += this.Split_Weighted_Value;
			}
		}
		return result;
	}

	public List<float> Visit_Percent;

	public float Split_Weighted_Value;

	public float Percent_Of_One_Hundred_Divided_By_Two;
}
