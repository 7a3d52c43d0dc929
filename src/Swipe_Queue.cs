/*
 * Detects a horizontal swipe over a moving window of touch samples held in a non-generic Queue, so
 * items are cast back to TouchData. FixedUpdate enqueues the first touch's position and time,
 * drops the oldest beyond 100 and replaces the queue when the touch ends. Once more than 10
 * samples exist, Update tests the window every frame. The flags keep their values until a test
 * passes or no touch remains.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class Swipe_Queue : MonoBehaviour {

	public bool swipe_left;
	public bool swipe_right;
  private Queue Stored_Touch_Data = new Queue();

	private bool is_swipe = false;
	private float distance_x_traveled = 0.0f;

	private float min_swipe_velocity = 200.0f;
	private float max_swipe_off_path = 250.0f;

  private int Max_Queued_Data = 100;
  private int Minimum_Queued_Data = 10;

	private void FixedUpdate() {
		if(Input.touchCount > 0) {
			Touch touch = Input.touches[0];

			TouchData td = new TouchData();

			td.time = Time.time;
			td.position = touch.position;

			Enqueue(td);

			if(touch.phase == TouchPhase.Ended) {
				Stored_Touch_Data = new Queue();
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

  private void Enqueue(TouchData td) {
    Stored_Touch_Data.Enqueue(td);
    while(Stored_Touch_Data.Count > Max_Queued_Data) {
      Stored_Touch_Data.Dequeue();
    }
  }

	//Scrap the swipe if it drifts more than max_swipe_off_path vertically.
	//The average velocity across it to see if it's a swipe based upon the distance and time.

	private bool CheckForSwipe() {

		distance_x_traveled = 0f;

		float max_distance_off_path_traveled = 0f;

    // The loop starts from the oldest sample, so its first pass adds zero, and past_data ends on
    // the newest sample, which the time span below relies on.
    TouchData past_data = (TouchData)Stored_Touch_Data.Peek();

    foreach(TouchData data in Stored_Touch_Data ) {
      // The sums equal the oldest sample minus the newest. x falling from 500 to 200 gives 300 and
      // sets swipe_left, while a net y change beyond 250 rejects the window.
      distance_x_traveled += past_data.position.x - data.position.x;
			max_distance_off_path_traveled += past_data.position.y - data.position.y;

      past_data = data;
    }

		//if we're too high or low on the path, scrap it
		if(Mathf.Abs(max_distance_off_path_traveled) > max_swipe_off_path) {
			return false;
		}


    TouchData first_data = (TouchData)Stored_Touch_Data.Peek();
    float total_time_elapsed = past_data.time - first_data.time;

		//calculate the velocity differently because this is a moving window

		float velocity = distance_x_traveled / total_time_elapsed;



		// The value tested is x distance over elapsed time, so 300 pixels in 0.5 s gives 600, which
		// is above 200.
		if(Mathf.Abs(velocity) > min_swipe_velocity) {
			return true;
		} else {
			return false;
		}

	}

}
