/*
 * Manages two question sheets, one shown (Current_Index) and one hidden (Other_Index), and
 * animates swapping them. Swap only sets a flag. The next material call then loads the hidden
 * sheet and starts SwapSheets, which runs three Animate phases and flips the indices. DONE is
 * false while that runs, and material calls made in that time are dropped.
 */
using System.Collections;
using UnityEngine;

public class SheetRenderers : MonoBehaviour {

    public bool DONE = true;

    public bool SWAP;

    public MeshRenderer[] m_MeshRenderers;
    public Transform[]    m_Transforms;

    public AnswerBubbles[] Answer_Bubbles;
    public string[]        Correct_Answer;

    public int  Current_Index;
    public int  Other_Index = 1;

    public bool FORWARD;

    public float Time_To_Complete = 0.5f;

    private Vector3 delta_cur = new Vector3(0f, 1f, 0f);
    private Vector3 delta_oth = new Vector3(1f, 0f, 0f);

    public void SetupSheet() {
        m_MeshRenderers[Current_Index].enabled = false;
        m_MeshRenderers[Other_Index  ].enabled = false;

         Correct_Answer[Current_Index] = string.Empty;
         Correct_Answer[Other_Index  ] = string.Empty;

        Answer_Bubbles[Current_Index].SetAnswerBubble( Correct_Answer[Current_Index] );
        Answer_Bubbles[Other_Index  ].SetAnswerBubble( Correct_Answer[Other_Index  ] );
    }

    public void Swap(bool forward = false) {
        SWAP = true;
        FORWARD = forward;
    }

    public void SetCurrentAnswer(string correct_answer) {
        Answer_Bubbles[Current_Index].SetAnswerBubble(correct_answer);
    }

    /// <summary>
    /// Returns true when the call went to a swap, whether started now or already running, and false
    /// when the material was put straight on the current sheet.
    /// </summary>
    public bool SetSheetRendererMaterial( Material new_material, string correct_answer = "" ) {

        if ( ! DONE ) {
            return true;
        }

        if ( SWAP ) {

            m_MeshRenderers[Other_Index].material = new_material;
            Correct_Answer[Other_Index] = correct_answer;

            SWAP = false;
            DONE = false;

            StartCoroutine("SwapSheets");

            return true;
        }

            m_MeshRenderers[Current_Index].material = new_material;

        return false;
    }

    /// <summary>
    /// Works like SetSheetRendererMaterial but always takes the 1024-resolution material for the
    /// given question index.
    /// </summary>
    public bool SetSheetRendererIndex(int new_material_index, string correct_answer = "") {

        if (!DONE) {
            return true;
        }

        if (SWAP) {
            m_MeshRenderers[Other_Index].material = CreateQuestionTexture.m.Current_Questions[1024][new_material_index];
            Correct_Answer[Other_Index] = correct_answer;

            SWAP = false;
            DONE = false;

            StartCoroutine("SwapSheets");

            return true;
        }

        m_MeshRenderers[Current_Index].material = CreateQuestionTexture.m.Current_Questions[1024][new_material_index];

        return false;
    }

    /// <summary>
    /// Passing false hides the current sheet and shows the other.
    /// </summary>
    public void EnableCurrent(bool enable) {
        m_MeshRenderers[Current_Index].enabled = enable;
        m_MeshRenderers[Other_Index  ].enabled = ! enable;
    }

    private IEnumerator SwapSheets() {

        // The incoming sheet and its answer bubble are shown before it moves in.
        m_MeshRenderers[Other_Index].enabled = true;

        Answer_Bubbles[Other_Index].SetAnswerBubble(Correct_Answer[Other_Index]);

        // The offsets add up to zero, so both sheets end where they began. Going forward, the
        // current sheet moves (-1,0.25)+(1,-0.25) and the other (1,0)+(-1,0.2)+(0,-0.2).
        if (FORWARD) {
            delta_cur = new Vector3(-1f, 0.25f, 0f);
            delta_oth = new Vector3( 1f, 0f   , 0f);
        }
        else {
            delta_cur = new Vector3(1f, 0.25f, 0f);
            delta_oth = new Vector3(-1f,  0f, 0f);
        }

        yield return StartCoroutine("Animate");

        if (FORWARD) {
            delta_cur = new Vector3(1f, -0.25f, 0f);
            delta_oth = new Vector3(-1f, 0.2f, 0f);
        }
        else {
            delta_cur = new Vector3(-1f, -0.25f, 0f);
            delta_oth = new Vector3( 1f, 0.2f, 0f);
        }
        yield return StartCoroutine("Animate");

        // The outgoing sheet is hidden before the last phase, which only settles the new sheet
        // down.
        m_MeshRenderers[Current_Index].enabled = false;
        Answer_Bubbles[Current_Index].SetAnswerBubble(string.Empty);

        delta_cur = new Vector3( 0f, 0f, 0f);
        delta_oth = new Vector3( 0f, -0.2f, 0f);
        yield return StartCoroutine("Animate");

        // The index flip comes after all phases, so every Animate call above treats the outgoing
        // sheet as Current_Index.
        if (Current_Index == 0)
        {
            Current_Index = 1;
            Other_Index = 0;
        }
        else {
            Current_Index = 0;
            Other_Index = 1;
        }
        DONE = true;
    }

    private IEnumerator Animate() {

        float progress = 0;
        float real_passed_time = 0f;
        float percent_change = 0f;

        while (progress < 1f) {

            // Each frame advances by its share of Time_To_Complete, and the last step is trimmed
            // so the shares add up to exactly 1. With 0.5 s and 0.2 s frames the steps are 0.4,
            // 0.4, then 0.2.
            real_passed_time = Time.deltaTime / Time_To_Complete;
            progress += real_passed_time;

            if (progress > 1f) {
                percent_change = real_passed_time - (progress - 1f);
            }
            else {
                percent_change = real_passed_time;
            }

            // Positions move relative to where they are, so each phase applies its full delta
            // exactly once, whatever the frame rate.
            m_Transforms[Current_Index].localPosition = new Vector3(m_Transforms[Current_Index].localPosition.x + (delta_cur.x * percent_change),
                                                                    m_Transforms[Current_Index].localPosition.y + (delta_cur.y * percent_change),
                                                                    m_Transforms[Current_Index].localPosition.z + (delta_cur.z * percent_change));
            m_Transforms[Other_Index  ].localPosition = new Vector3(m_Transforms[Other_Index  ].localPosition.x + (delta_oth.x * percent_change),
                                                                    m_Transforms[Other_Index  ].localPosition.y + (delta_oth.y * percent_change),
                                                                    m_Transforms[Other_Index  ].localPosition.z + (delta_oth.z * percent_change));

            yield return null;

        }
    }
}
