/*
 * Each frame, activates only the sprite object that matches LINKER's frame index, with indices
 * above 1 lowered by 2 (2 activates sprite 0), unless ENABLED is false.
 */
using UnityEngine;

public class ToggleSprite : MonoBehaviour
{
    public GameObject[] m_Sprites;

    public bool ENABLED = true;

    // Use this for initialization
    void Start()
    {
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
        if (frame_index > 1) {
            frame_index -= 2;
        }

        for (int i = 0; i < m_Sprites.Length; ++i)
        {
            m_Sprites[i].SetActive(i == frame_index);
        }
    }
}
