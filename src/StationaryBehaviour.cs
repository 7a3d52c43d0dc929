/*
 * Drives a teacher who idles at a standing point. MoveToDesk either sends the teacher walking to
 * the first standing point or, if already there, starts a looping coroutine. The loop sweeps the
 * gaze to one of the two outermost spoke angles, turns to a randomly chosen spoke, and plays a
 * peer animation whose Turn blend moves among 0, 0.5 and 1, sometimes with a glasses-cleaning
 * trigger. The shared IDLE_IN_PROGRESS flag gates all of this: MoveToDesk sets it, StopComponent
 * and ArriveAtEndOfIdle clear it, and the coroutine polls it after each turn and on every frame of
 * its timed waits, resetting the animator and exiting once it is false. ResetComponent has to run
 * before the coroutine, because it builds the spoke angles and the selector the loop indexes with.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StationaryBehaviour : MonoBehaviour
{
    private float[] Look_Times = new float[] { 5f, 2.5f, 1f };

    public Transform DeskRotationPoint;             // DD and FF need to turn to look at their desks

    /// <summary>
    /// Teacher handed in by MoveToDesk; later methods read its animator and transform through it,
    /// and StopComponent does nothing until it is set.
    /// </summary>
    private BasicTeacher m_Teach;

    public List<string> Standing_Points;            // Move points that characters can walk towards and idle
    public int Current_Point;                       // Point within standing points they are walking / idling

    public List<float> Spoked_Angles;               // Which directions can idle characters look around
    public MonteCarlo Spoked_Carlo;                 // Which direction are we looking now and should look next

    public MonteCarlo Peer_Or_Scan;
    public MonteCarlo Scan_Number;
    /// <summary>
    /// Passed to TurnToLookAt for each sweep to an outer spoke; the turn to a chosen spoke passes
    /// twice this value.
    /// </summary>
    private float SCANNING_MOVE_SPEED = 0.5f;
    /// <summary>
    /// Picks the end of the next sweep: true uses the first spoke angle, false the last. The loop
    /// flips it after each completed sweep, so sweeps alternate ends.
    /// </summary>
    public bool SCANNING_RIGHT;

    public void ResetComponent()
    {
        // Angles are generated only when the list is empty, so a list set in the Inspector is
        // kept.
        if (Spoked_Angles.Count == 0)
        {
            Spoked_Angles = new List<float>();

            for(int i = -4; i <= 4; i++)
            {
                // For i from -4 to 4 this gives nine world yaw values in 11.25 degree steps, from
                // -33.75 up to 56.25 (i = -1 gives 0, i = 0 gives 11.25).
                Spoked_Angles.Add(i * 11.25f + 11.25f);
                Debug.Log("Adding " + (i * 11.25f));
            }
        }

        // The selectors are rebuilt on every reset; Spoked_Carlo is sized to the angle count
        // because its result is used as an index into Spoked_Angles.
        Spoked_Carlo = new MonteCarlo(Spoked_Angles.Count);
        Peer_Or_Scan = new MonteCarlo(2, new float[] { 85f, 15f });
        Scan_Number = new MonteCarlo(3, new float[] { 65f, 25f, 10f });
    }

    // Begin walking to this point... TO DESK
    public void MoveToDesk(BasicTeacher basic_teacher)
    {
        m_Teach = basic_teacher;

        // A teacher with no destination, or whose destination is not the current standing point,
        // is sent walking to the first standing point; otherwise the teacher is already in place
        // and idling starts.
        if(basic_teacher.Destination_MovePoint == null || basic_teacher.Destination_MovePoint.name != Standing_Points[Current_Point])
        {
            Current_Point = 0;
            m_Teach.BeginMovement(new string[] { Standing_Points[Current_Point] });
        }
        else
        {
            Debug.LogWarning("!!! !!! We are cool to stand here and idle! " + Time.time);

            // Must be true before the coroutine starts, since the coroutine exits at its first
            // check if this is false.
            IDLE_IN_PROGRESS = true;
            GameTesting.m.DD_CAN_CATCH_LEANING = true;
            m_Teach.m_Animator.SetBool("AtDesk", true);
            StartCoroutine("LookAtRandomStudent");
        }
    }

    public void StopComponent()
    {
        // Nothing to undo if MoveToDesk never ran.
        if (m_Teach == null || m_Teach.m_Animator == null)
            return;

        GameTesting.m.DD_CAN_CATCH_LEANING = false;

        m_Teach.m_Animator.SetBool("AtDesk", false);

        Debug.LogWarning("STOP STOP STOP stationarybehavior");

        // This does not stop the coroutine directly; the coroutine sees the cleared flag at its
        // next check and ends itself.
        IDLE_IN_PROGRESS = false;
    }

    // Figure out when to look to the left, right, or peer across the room
    // ie do a spoked pattern like a clock... go into Coroutine
    private IEnumerator LookAtRandomStudent()
    {
        m_Teach.AnimateIdle();

        m_Teach.DisconnectDeskPosition();
        m_Teach.SetDeskPosition();
        m_Teach.ReconnectDeskPosition();

        // Rotating forward by (target yaw minus current yaw) gives the world direction whose yaw
        // is the target, here 191.25 degrees. For example, at yaw 180 the forward vector is turned
        // by 11.25 degrees.
        Vector3 fix_dir = RotateY(m_Teach.Move_This_Transform.forward, 191.25f - m_Teach.Move_This_Transform.eulerAngles.y);
        yield return StartCoroutine(m_Teach.TurnToLookAt(fix_dir.normalized, 2f, false));

        // turn to left
        while (true)
        {
            {
                Vector3 scan_dir = Vector3.zero;
                float scan_angle = 0f;

                // Spoked_Angles are absolute yaws, so subtracting the current yaw turns the
                // teacher to that exact world direction whatever it faced before.
                if (SCANNING_RIGHT)
                {
                    scan_angle = Spoked_Angles[0] - m_Teach.Move_This_Transform.eulerAngles.y;
                    scan_dir = RotateY(m_Teach.Move_This_Transform.forward, scan_angle);
                }
                else
                {
                    scan_angle = Spoked_Angles[Spoked_Angles.Count - 1] - m_Teach.Move_This_Transform.eulerAngles.y;
                    scan_dir = RotateY(m_Teach.Move_This_Transform.forward, scan_angle);
                }

                Debug.Log("SCANNING " + SCANNING_RIGHT + " " + scan_angle);
                yield return StartCoroutine(m_Teach.TurnToLookAt(scan_dir.normalized, SCANNING_MOVE_SPEED, true));
            }


            // The flag is checked only after the turn returns, so a stop during a turn takes
            // effect afterwards; this exit resets the animator itself and does not call
            // ArriveAtEndOfIdle.
            if (IDLE_IN_PROGRESS == false)
            {
                m_Teach.m_Animator.SetBool("Peer", false);
                m_Teach.m_Animator.ResetTrigger("CleanGlasses");
                Debug.LogWarning("WE GOT CAUGHT TURNING! " + Time.time);
                yield break;
            }

            SCANNING_RIGHT = !SCANNING_RIGHT;

            // turn to some point they like to look at
            Peer_Or_Scan.SelectCarlo();
            // Random spoke index; the same yaw subtraction turns the teacher to that spoke's
            // absolute angle.
            int carlo_selection = Spoked_Carlo.SelectCarlo();
            Debug.LogWarning("LOOK AND PEER " + carlo_selection);
            Vector3 look_dir = RotateY(m_Teach.Move_This_Transform.forward, Spoked_Angles[carlo_selection] - m_Teach.Move_This_Transform.eulerAngles.y);
            yield return StartCoroutine(m_Teach.TurnToLookAt(look_dir.normalized, SCANNING_MOVE_SPEED * 2f, true));

            if (IDLE_IN_PROGRESS == false)
            {
                m_Teach.m_Animator.SetBool("Peer", false);
                m_Teach.m_Animator.ResetTrigger("CleanGlasses");
                Debug.LogWarning("WE GOT CAUGHT TURNING! " + Time.time);
                yield break;
            }

            // in CIDLE2, turn 0.0-1.0 blend of looking
            float which_peer = UnityEngine.Random.Range(0, 3) * 0.5f;
            which_peer = 0.5f;
            m_Teach.m_Animator.SetBool("Peer", true);
            LINKER.m._AUDIO.PlayAudioOneShot("60-peerforward", transform.position);
            float PEER_SPEED = 2f;

            // With PEER_SPEED at 2 this blend lasts about 0.5 s, and the flag is polled on every
            // frame.
            float peer_time = 0f;
            while (peer_time < 1f)
            {
                m_Teach.m_Animator.SetFloat("Turn", Mathf.Lerp(0.5f, which_peer, peer_time));
                peer_time += Time.deltaTime * PEER_SPEED;

                if (IDLE_IN_PROGRESS == false)
                {
                    ArriveAtEndOfIdle();
                    yield break;
                }

                yield return null;
            }

            bool CAN_CLEAN_GLASSES = true;

            // should look back and forth 4 times
            int num_total_peers = 4;
            while(num_total_peers > 0)
            {
                // Random.Range with int arguments excludes the upper bound, so range is 0 to 9,
                // and only 6 to 9 (four in ten) can take the glasses branch.
                int range= UnityEngine.Random.Range(0, 10);


                // clean glasses only if we start at looking forward
                if (which_peer == 0.5f && range > 5 && CAN_CLEAN_GLASSES)
                {
                    // Cleared so glasses are cleaned at most once per peer sequence.
                    CAN_CLEAN_GLASSES = false;
                    m_Teach.m_Animator.SetTrigger("CleanGlasses");
                    LINKER.m._AUDIO.PlayAudioOneShot("70-wipeglasses", transform.position);

                    float wait_for = 0f; // about 4/1.5
                    // Holds for about 2.66 s of frame time while the cleaning animation plays,
                    // still checking the flag each frame.
                    while(wait_for < 2.66f)
                    {
                        // if we caught it...
                        if (IDLE_IN_PROGRESS == false)
                        {
                            ArriveAtEndOfIdle();
                            yield break;
                        }

                        wait_for += Time.deltaTime;
                        yield return null;
                    }
                }
                else
                {
                    // turn
                    float next_peer = UnityEngine.Random.Range(0, 3) * 0.5f;

                    if (which_peer != next_peer)
                    {
                        LINKER.m._AUDIO.PlayAudioOneShot("61-back", transform.position);
                    }

                    peer_time = 0f;
                    // Mathf.Lerp clamps its t to 0..1, so the blend reaches next_peer after one
                    // second and holds it for the remaining two.
                    while (peer_time < 3f)
                    {
                        m_Teach.m_Animator.SetFloat("Turn", Mathf.Lerp(which_peer, next_peer, peer_time));
                        peer_time += Time.deltaTime;

                        if (IDLE_IN_PROGRESS == false)
                        {
                            ArriveAtEndOfIdle();
                            yield break;
                        }

                        yield return null;
                    }

                    which_peer = next_peer;
                }

                // Each pass counts toward the four, whether it cleaned glasses or turned.
                num_total_peers--;
            }

            // fix things back to idle
            // Audio back
            if(which_peer != 0.5f)
                LINKER.m._AUDIO.PlayAudioOneShot("61-back", transform.position);

            peer_time = 0f;
            // Brings the Turn blend back to the centre value 0.5 over about 0.5 s before Peer is
            // switched off.
            while (peer_time < 1f)
            {
                m_Teach.m_Animator.SetFloat("Turn", Mathf.Lerp(which_peer, 0.5f, peer_time));
                peer_time += Time.deltaTime * PEER_SPEED;

                if (IDLE_IN_PROGRESS == false)
                {
                    ArriveAtEndOfIdle();
                    yield break;
                }

                yield return null;
            }

            m_Teach.m_Animator.SetBool("Peer", false);
            LINKER.m._AUDIO.PlayAudioOneShot("61-back", transform.position);

            peer_time = 0f;
            // Half-second pause before the next sweep, still watching the flag.
            while (peer_time < 0.5f)
            {
                peer_time += Time.deltaTime;

                if (IDLE_IN_PROGRESS == false)
                {
                    ArriveAtEndOfIdle();
                    yield break;
                }

                yield return null;
            }

            yield return null;
        }
    }

    private void ArriveAtEndOfIdle()
    {
        LINKER.m.TEACHERTEXT("!!! !!! Stationary + ArriveAtEndOfIdle !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
        m_Teach.m_Animator.SetBool("Peer", false);
        m_Teach.m_Animator.ResetTrigger("CleanGlasses");

        // The hand-off to Node61 runs only while the flag is still set. The flag is cleared before
        // ArrivedAtNewNode, so a repeated call only resets the animator.
        if (IDLE_IN_PROGRESS)
        {
            m_Teach.PATHING_TO_DESTINATION = false;
            IDLE_IN_PROGRESS = false;
            m_Teach.ArrivedAtNewNode("Node61");
        }
    }

    // rotate V about Y by 'angle' - return v prime (vprime)
    public Vector3 RotateY(Vector3 v, float angle)
    {
        // Converts degrees to radians, then rotates in the XZ plane and keeps Y. For example, v =
        // (0,0,1) with angle 90 gives (1,0,0), so positive angles turn toward +X, the way Unity's
        // yaw increases.
        angle = (Mathf.PI / 180.0f) * angle;
        var sina = Mathf.Sin(angle);
        var cosa = Mathf.Cos(angle);
        var vprime = v;
        vprime.x = cosa * v.x + sina * v.z;
        vprime.z = cosa * v.z - sina * v.x;
        return vprime;
    }

    /// <summary>
    /// Shared idle flag: MoveToDesk sets it, StopComponent and ArriveAtEndOfIdle clear it, and
    /// LookAtRandomStudent polls it to know when to stop.
    /// </summary>
    public bool IDLE_IN_PROGRESS;
}
