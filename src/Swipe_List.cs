/*
 * Detects a horizontal swipe from a moving window of touch samples. FixedUpdate stores the first
 * touch's position and time, keeps the newest 100 and starts a fresh list when the touch ends.
 * Once more than 10 samples exist, Update tests the whole window every frame and sets swipe_left
 * or swipe_right. The flags keep their values while a touch fails the test, and they clear only
 * when no touch is down.
 */
using System.Collections.Generic;
using UnityEngine;


public class Swipe_List : MonoBehaviour {

	public bool swipe_left;
	public bool swipe_right;

	private List<TouchData> Stored_Touch_Data;

	private bool is_swipe = false;
	private float distance_x_traveled = 0.0f;

	private float min_swipe_velocity = 200.0f;
	private float max_swipe_off_path = 250.0f;

  private int Max_Queued_Data = 100;
  private int Minimum_Queued_Data = 10;

	private void Awake() {
		Stored_Touch_Data = new List<TouchData>(Max_Queued_Data);
	}

	private void FixedUpdate() {
		if(Input.touchCount > 0) {
			Touch touch = Input.touches[0];

			TouchData td = new TouchData();

			td.time = Time.time;
			td.position = touch.position;

			Push(td);

			if(touch.phase == TouchPhase.Ended) {
				Stored_Touch_Data = new List<TouchData>(Max_Queued_Data);
			}
		}
	}

	private void Update() {

		if(Input.touchCount > 0) {
			if(Stored_Touch_Data.Count > Minimum_Queued_Data) {
				is_swipe = CheckForSwipe();

				if(is_swipe) {



					swipe_left = distance_x_traveled > 0f;
					swipe_right = distance_x_traveled < 0f;
				}
			}
		} else {
			swipe_left = false;
			swipe_right = false;
		}
	}

  private void Push(TouchData td) {
    Stored_Touch_Data.Add(td);

    while(Stored_Touch_Data.Count > Max_Queued_Data) {
      Stored_Touch_Data.RemoveAt(0);
    }
  }

	//Scrap the swipe if it drifts more than max_swipe_off_path vertically.
	//The average velocity across it to see if it's a swipe based upon the distance and time.

	private bool CheckForSwipe() {

		distance_x_traveled = 0f;

		float max_distance_off_path_traveled = 0f;

    for(int i = 1; i < Stored_Touch_Data.Count; i++) {
      // The sums collapse to the first sample minus the last, so x going from 500 to 200 gives 300
      // and sets swipe_left.
      distance_x_traveled += Stored_Touch_Data[i - 1].position.x - Stored_Touch_Data[i].position.x;
			max_distance_off_path_traveled += Stored_Touch_Data[i - 1].position.y - Stored_Touch_Data[i].position.y;
    }



		//if we're too high or low on the path, scrap it
		if(Mathf.Abs(max_distance_off_path_traveled) > max_swipe_off_path) {
			return false;
		}

		float total_time_elapsed = Stored_Touch_Data[Stored_Touch_Data.Count - 1].time - Stored_Touch_Data[0].time;

		//calculate the velocity differently because this is a moving window

		float velocity = distance_x_traveled / total_time_elapsed;

		// The value tested is x distance divided by elapsed time, so 300 pixels in 0.5 s gives 600
		// and passes the test against 200.
		if(Mathf.Abs(velocity) > min_swipe_velocity) {
			return true;
		} else {
			return false;
		}

	}
}
