/*
 * Compares each frame's first touch with the previous frame's. Movement toward smaller x sets
 * swipe_left and movement toward larger x sets swipe_right. A slow move clears both flags, and so
 * does lifting every finger, while a fast move that drifts off path leaves them unchanged.
 */
using UnityEngine;



public class Swipe_Middle : MonoBehaviour {

	public bool swipe_left;
	public bool swipe_right;

	/// <summary>
	/// (-1, -1) means no sample exists yet. Nothing sets it back, so a new touch compares against
	/// where the previous touch ended.
	/// </summary>
	private Vector2 last_touch_position = new Vector2(-1f, -1f);
	private Vector2 current_touch_position;

	private float timer_start;
	private float last_timer_number;


	private float min_swipe_velocity = 200.0f;
	private float max_swipe_off_path = 250.0f;

	private void Update() {

		if(Input.touchCount > 0) {
			Touch touch = Input.touches[0];

			current_touch_position = touch.position;
			timer_start = Time.time;

			if(last_touch_position == new Vector2(-1f, -1f)) {
				//if it equals -1, then we don't have any data to base this off yet
				last_touch_position = current_touch_position;
				last_timer_number = timer_start;
			} else {

				float swipe_horizontal_speed_x = (current_touch_position.x - last_touch_position.x) / (last_timer_number - timer_start);

				if(Mathf.Abs(swipe_horizontal_speed_x) > min_swipe_velocity) {

					//if it is a nice swiping, is it holding off path?

					float velocity_over_space = (current_touch_position.y - last_touch_position.y) / (last_timer_number - timer_start);

					if(Mathf.Abs(velocity_over_space) < max_swipe_off_path) {
						swipe_left = current_touch_position.x < last_touch_position.x;
						swipe_right = current_touch_position.x > last_touch_position.x;
					}
				} else {
					//too slow
					swipe_left = false;
					swipe_right = false;
				}

				last_touch_position = current_touch_position;
				last_timer_number = timer_start;
			}




		} else {
			swipe_left = false;
			swipe_right = false;
		}
	}
}
