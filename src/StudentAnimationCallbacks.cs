/*
 * Each frame, reads the clip playing on animator layer 0. When the clip name changes, the student
 * can be caught looking only if the new name ends in "{c}". When no clip is playing, it cannot be
 * caught at all. It is skipped for the player's dolphin.
 */
using UnityEngine;

public class StudentAnimationCallbacks : MonoBehaviour
{
    public Animator m_Animator;
    public TestVisualCheck m_Test_Visual_Check;
    public bool BLOCKED_BECAUSE_PLAYER = false;
    string Old_Clip_Name = string.Empty;
    string New_Clip_Name = string.Empty;

    private void Update()
    {
        if(BLOCKED_BECAUSE_PLAYER == true)
        {
            return;
        }

        AnimatorClipInfo[] animator_clips = m_Animator.GetCurrentAnimatorClipInfo(0);
        if (animator_clips.Length > 0)
        {
            New_Clip_Name = animator_clips[0].clip.name;
            // Only a change of clip name rewrites the flag, so a clip that keeps playing leaves it
            // untouched.
            if (Old_Clip_Name != New_Clip_Name)
            {
                Old_Clip_Name = New_Clip_Name;

                m_Test_Visual_Check.CAN_BE_CAUGHT_LOOKING = Old_Clip_Name.EndsWith("{c}");
            }
        }
        else
        {
            m_Test_Visual_Check.CAN_BE_CAUGHT_LOOKING = false;
        }
        
    }
}
