/*
 * Moves the seated student, and the camera with it, toward a lean offset taken from the input's
 * CHARACTER_LEAN while the quiz runs, and snaps back to the origin otherwise. Start records the
 * forward axis, hands the view managers to the camera system and then raises I_AM_READY, which
 * GameLevel waits on before loading the classroom. Creak and squeak sounds play as the lean
 * crosses configured thresholds.
 */
using System.Collections;
using UnityEngine;

public class StudentMoves: WAITFORME
{
    public BubbleManager m_BubbleManager;
    public Transform View_Managers;

    /// <summary>
    /// Lean basis: z input moves along it, x input along -Cross(forward, up), its right-hand side.
    /// </summary>
    Vector3 Forward_Direction;

    bool READY;
    /// <summary>
    /// Last frame's lean, so the creak fires only on the frame the threshold is crossed upward.
    /// </summary>
    public float Previous_Lean;

    float smooth = 2f;

    /// <summary>
    /// Rearmed only once lean falls back below the squeak threshold, giving one squeak per
    /// excursion.
    /// </summary>
    bool Squeak_OK = true;

    public void SetForwardDirection(Vector3 forward)
    {
        LINKER.m._CAMERAS.SetForwardDirection(forward);
        Forward_Direction = forward;
    }

    void Awake()
    {
        
    }
    IEnumerator Start()
    {
        yield return null;
        Forward_Direction = transform.forward;
        LINKER.m._CAMERAS.SetViewManagers(View_Managers);

        I_AM_READY = true;
    }
    // Update is called once per frame
    void Update()
    {
        if (!READY)
        {
            // Waits for GameLevel; the first ready frame clears LINKER's WAIT_FOR_LEVEL once.
            if (!LINKER.m._GAMELEVEL.GAMELEVEL_READY) return;
            READY = true;
            LINKER.m.WAIT_FOR_LEVEL = false;
        }

        float lerp_time = 1f;
        if (LINKER.m._GAMELEVEL.HIDE_SPHERE)
        {
            float leanStrength = 10;
            if (LINKER.m._GAMELEVEL.Current_Classroom.CAUGHT_PLAYER_AND_WILL_DISCIPLINE)
            {
                // While caught, input is clamped to ±0.1 instead of ±10, holding the student
                // almost upright.
                leanStrength = 0.1f;
                lerp_time = Mathf.Min(1, lerp_time * 4);

                // ONCE WE GO BACK DOWN AGAIN, THEN WE CAN ALLOW SQUEAKS
                if (LINKER.m._GAMELEVEL.Lean_Magnitude < CFF.m.F("maximum_lean_value_before_squeak"))
                {
                    Squeak_OK = true;
                }

                // TRIGGER CHAIR SQUEAK
                if ( LINKER.m._GAMELEVEL.Lean_Magnitude > CFF.m.F("maximum_lean_value_before_squeak") && Squeak_OK)
                {
                    LINKER.m._AUDIO.PlayAudioOneShot("ChairSqueak", Vector3.zero);
                    Squeak_OK = false;
                }
            }

            Vector3 lean_target = new Vector3();
            lean_target +=
                Mathf.Clamp(LINKER.m._GAMELEVEL.m_ConvertInput.CHARACTER_LEAN.x, -leanStrength, leanStrength) * -Vector3.Cross(Forward_Direction, Vector3.up)
                + Mathf.Clamp(LINKER.m._GAMELEVEL.m_ConvertInput.CHARACTER_LEAN.z, -leanStrength, leanStrength) * Forward_Direction;

            // Closes deltaTime*2 of the gap each frame, about 3% at 60 fps.
            transform.position = Vector3.Lerp(transform.position, lean_target, Time.deltaTime * smooth);

            LINKER.m._GAMELEVEL.Lean_Magnitude = transform.position.magnitude;

            if(Previous_Lean <= CFF.m.F("maximum_lean_value_before_creak") && LINKER.m._GAMELEVEL.Lean_Magnitude> CFF.m.F("maximum_lean_value_before_creak"))
            {
                LINKER.m._AUDIO.PlayAudioOneShot("ChairCreak", Vector3.zero);
            }
            Previous_Lean = LINKER.m._GAMELEVEL.Lean_Magnitude;
        }
        else
        {
            // lerp_time is 1 outside the quiz, so this snaps straight to the origin.
            transform.position = Vector3.Lerp(transform.position, Vector3.zero, lerp_time);
        }


        // #### THIS WILL LERP THE CAMERA
        LINKER.m._CAMERAS.SetCameraPosition(transform.position);
    }

    void LateUpdate()
    {
    }
}
