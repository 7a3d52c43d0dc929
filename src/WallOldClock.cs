/*
 * Wall clock that counts up to END_CLOCK_HOUR and then calls LINKER.m._GAMELEVEL.EndQuiz.
 * Start_ClockTick sets the time back so the clock reaches that hour after the given seconds.
 * Update adds one second per second of game time, and SetClockAngles draws the hands.
 */
using UnityEngine;

public class WallOldClock : MonoBehaviour
{
	public Transform Hour_Hand, Minute_Hand, Second_Hand;
	public int Hours = 0;
	public int Minutes = 0;
	public int Seconds = 0;

	protected float second_tick = 0;
	protected bool TICK = false;
	protected float Time_Passed = 0;

	protected float Time_To_Normal = 2;

	protected int END_CLOCK_HOUR = 6;

	// Use this for initialization
	protected void Start ()
	{
		Stop_Tick();
	}

	// Seconds start at 60
	public virtual void Start_ClockTick(float time_to_end)
	{
		// Worked example with time_to_end 90: 0 h 1 min 30 s becomes 30 s, 59 min, 6 h, and the
		// borrows give 5:58:30. That is 90 seconds before 6:00:00.
		Hours = Mathf.FloorToInt(time_to_end / 3600.0f);
		Minutes = Mathf.FloorToInt((time_to_end - (Hours * 3600.0f)) / 60.0f);
		Seconds = Mathf.FloorToInt(time_to_end - Minutes * 60.0f - Hours * 3600.0f);

		Seconds = 60-Seconds;
		Minutes = 60-Minutes;
		Hours = END_CLOCK_HOUR - Hours;

		if (Seconds > 0)
			Minutes--;

		if (Minutes > 0)
			Hours--;

		Time_Passed = 0;

		TICK = true;
	}

	public virtual float GetTimePassed()
	{
		return Time_Passed;
	}

	public virtual void Stop_Tick()
	{
		Hours = END_CLOCK_HOUR;
		Minutes = 0;
		Seconds = 0;

		TICK = false;

		SetClockAngles();
	}

	// Update is called once per frame
	protected virtual void Update ()
	{
		if (!TICK)
			return;

		Time_Passed += Time.deltaTime;

		second_tick += Time.deltaTime;

		if (second_tick > 1)
		{
			second_tick -= 1;
			Seconds += 1;

			if (Seconds >= 60)
			{
				Seconds -= 60;
				Minutes += 1;

				if (Minutes >= 60)
				{
					Minutes -= 60;
					Hours += 1;
				}
			}
		}

		SetClockAngles();

		// Turning TICK off means EndQuiz runs once for each Start_ClockTick.
		if (Hours >= END_CLOCK_HOUR)
		{
			TICK = false;
			Debug.Log("The time has run out on the clock.");
			LINKER.m._GAMELEVEL.EndQuiz();
		}
	}

	public virtual void SetClockFaceSpinning()
	{
		Time_To_Normal = 0.0f;
	}

	public virtual void SetClockAngles()
	{
		float offset_hour = 0.0f, offset_min = 0.0f, offset_sec = 0.0f;

		// For two seconds after SetClockFaceSpinning, the hands gain up to 1, 2 and 4 extra turns.
		// They end near whole turns, so they settle close to their true places.
		if (Time_To_Normal < 2)
		{
			Time_To_Normal += Time.deltaTime;

			offset_hour = Time_To_Normal/2;
			offset_min = Time_To_Normal/1;
			offset_sec = Time_To_Normal/0.5f;
		}

		// Each value is a fraction of a turn; for example, 5:30:00 gives an hour value of 5.5/12
		// and a minute value of 0.5.
		float hour_value = (Hours + ((Minutes/60.0f) + (Seconds/3600.0f)))/12.0f;
		float minute_value = (Minutes + (Seconds/60.0f))/60.0f;
		float second_value = Seconds / 60.0f;

		if (Hour_Hand != null)
			Hour_Hand.eulerAngles = new Vector3(0,0,-360 * (hour_value + offset_hour));
		if (Minute_Hand != null)
			Minute_Hand.eulerAngles = new Vector3(0,0,-360 * (minute_value + offset_min));
		if (Second_Hand != null)
			Second_Hand.eulerAngles = new Vector3(0,0,-360 * (second_value + offset_sec));
	}
}
