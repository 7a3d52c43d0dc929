/*
 * Alternates a Text component's font between the even and odd fonts by the parity of LINKER's
 * Frame_Index each frame, unless ENABLED is false.
 */
using UnityEngine.UI;
using UnityEngine;

[RequireComponent(typeof(Text))]
public class ToggleFont : MonoBehaviour
{
    private Text m_text;
    public Font m_evenFont;
    public Font m_oddFont;

    public bool ENABLED = true;

    // Use this for initialization
    void Start()
    {
        m_text = GetComponent<Text>();

        FlipFrame();
    }

    // Update is called once per frame
    void Update()
    {
        if ( ! ENABLED ) {
            return;
        }

        FlipFrame();
    }

    void FlipFrame()
    {

        int frame_index = LINKER.m.Frame_Index;

        // The size is read before the font change and written back after it, so it stays as
        // configured.
        int temp_size = m_text.fontSize;

        if (frame_index % 2 == 0)
        {
            m_text.font  = m_evenFont;
        }
        else
        {
            m_text.font = m_oddFont;
        }

        m_text.fontSize = temp_size;
    }
}
