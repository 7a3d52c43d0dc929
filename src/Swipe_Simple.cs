/*
 * Judges one swipe per touch, from where and when it began to where and when it ended. The flags
 * are set only in the frame the touch ends and are cleared by the first frame with no touch.
 */
using UnityEngine;


public class Swipe_Simple : MonoBehaviour {

	public bool swipe_left;
	public bool swipe_right;



	private Vector2 start_pos;
	private Vector2 end_pos;
	private float timer_start;
	private float timer_end;

	private float min_swipe_velocity = 200.0f;
	private float max_swipe_off_path = 250.0f;


	private void Update() {

		if(Input.touchCount > 0) {
			Touch touch = Input.touches[0];

			//switch based upon the phases of the touch

			switch(touch.phase) {
				case TouchPhase.Began:
					start_pos = touch.position;
					timer_start = Time.time;
				break;

				case TouchPhase.Ended:
					end_pos = touch.position;
					timer_end = Time.time;

					//must be within the max distance off of a straight swipe
					//if the y is too high off of it's starting position, ignore it
					if(Mathf.Abs(start_pos.y - end_pos.y) > max_swipe_off_path) {

					} else {
						//check how fast the swipe is from start to end
						float swipe_horizontal_speed_x = (start_pos.x - end_pos.x) / (timer_end - timer_start);

						// The value tested is x distance over duration, so 400 pixels in 0.2 s gives
						// 2000, which is above 200. A y drift over 250 pixels skips this check and
						// leaves the flags as they were.
						if(Mathf.Abs(swipe_horizontal_speed_x) > min_swipe_velocity) {
							swipe_left = start_pos.x > end_pos.x;
							swipe_right = start_pos.x < end_pos.x;
						} else {
							swipe_left = false;
							swipe_right = false;
						}
					}




				break;
			}
		} else {
			swipe_left = false;
			swipe_right = false;
		}
	}




}
