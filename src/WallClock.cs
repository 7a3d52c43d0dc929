/*
 * Runs a quiz countdown on a clock face. Start_ClockTick sets the length and starts it, and Update
 * adds frame time and turns the minute hand one full turn over End_Time. When time runs out it
 * stops and calls EndQuiz on the game level; Stop_Tick halts it and redraws the hand once.
 */
using UnityEngine;

public class WallClock : WallOldClock
{
	protected float End_Time = 1;


    public override void Start_ClockTick(float time_to_end)
    {
        End_Time = time_to_end;
        Time_Passed = 0;
        TICK = true;
    }

    public override void Stop_Tick()
    {
        TICK = false;
        SetClockAngles();
    }

    protected override void Update()
    {
        if (!TICK)
        {
            return;
        }


        Time_Passed += Time.deltaTime;
        SetClockAngles();

        if (Time_Passed >= End_Time)
        {
            // TICK is cleared before EndQuiz, so the quiz end is triggered once.
            TICK = false;
            Debug.Log("The time has run out on the clock.");
            LINKER.m._GAMELEVEL.EndQuiz();
        }
    }

    // sets the rotation of the minute hand
    public override void SetClockAngles()
    {
        // While Time_To_Normal is under 2, each call adds frame time and puts the hand that many
        // extra turns ahead. At 2 the offset drops to 0, equal to two whole turns, so the hand
        // stays where it was.
        float extra_time = 0;
        if (Time_To_Normal < 2)
        {
            Time_To_Normal += Time.deltaTime;
            extra_time = Time_To_Normal / 1;
        }

        // Example: End_Time 60 with 30 s passed gives 0.5, or -180 degrees.
        float normalized_value = Time_Passed / End_Time;

        if (Minute_Hand != null)
        {
            Minute_Hand.eulerAngles = new Vector3(0, 0, -360 * (normalized_value + extra_time));
        }
    }
	
}
