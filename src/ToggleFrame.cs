/*
 * Each frame, enables only the mesh renderer that matches LINKER's frame index; indices above 1
 * are lowered by 2, so 3 shows renderer 1.
 */
using UnityEngine;

public class ToggleFrame : MonoBehaviour
{
    public MeshRenderer[] m_MeshRenderers;


    public bool ENABLED = true;

    // Use this for initialization
    void Start()
    {
        FlipFrame();
    }

    // Update is called once per frame
    protected virtual void Update()
    {
        if ( ! ENABLED ) {
            return;
        }

        FlipFrame();
    }

    protected void FlipFrame()
    {

        int frame_index = LINKER.m.Frame_Index;
        if (frame_index > 1) {
            frame_index -= 2;
        }

        for (int i = 0; i < m_MeshRenderers.Length; ++i)
        {
            m_MeshRenderers[i].enabled = i == frame_index;
        }
    }
}
