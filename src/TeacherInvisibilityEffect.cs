/*
 * Fades a teacher model out while the classroom's teacher discipline reports anger and back in
 * when it calms, by driving dissolve and refraction shader values. ChangeVisibility picks a random
 * dissolve texture and restarts Resolve_Time at 0. Update then advances it to 1 over one second
 * and writes the blended values to every material each frame until it arrives.
 */
using UnityEngine;

public class TeacherInvisibilityEffect : MonoBehaviour
{
    public Material[] Refraction_Material;
    public Material[] Dissolve_Material;
    public Texture[] Dissolve_Maps;

    private Classroom m_Classroom = null;
    public SkinnedMeshRenderer Dissolve_Renderer;
    public SkinnedMeshRenderer Refraction_Renderer;
    public bool Is_Visible = true;
    private float Resolve_Time = 1;

	void Start ()
    {
        Refraction_Material = Refraction_Renderer.materials;
        Dissolve_Material = Dissolve_Renderer.materials;
        m_Classroom = LINKER.m._GAMELEVEL.Current_Classroom;
	}

	void Update ()
    {
		// ChangeVisibility runs only when the flag disagrees with the anger state, so the
		// transition is not restarted every frame.
		if(m_Classroom != null && m_Classroom.GAME_IN_PROGRESS)
        {
            if (m_Classroom.m_TeacherDiscipline.TEACHER_IS_ANGRY && Is_Visible)
            {
                ChangeVisibility(false);
            }
            else if (!m_Classroom.m_TeacherDiscipline.TEACHER_IS_ANGRY && !Is_Visible)
            {
                ChangeVisibility(true);
            }
        }



        // The f key toggles by hand; during a game, the check above undoes a toggle that disagrees
        // with the anger state on the next frame.
        if (Input.GetKeyDown("f"))
        {
            ChangeVisibility(!Is_Visible);
        }

        if(Resolve_Time != 1)
        {
            Resolve_Time = Mathf.Min(1, Resolve_Time + Time.deltaTime);

            float hidden = 0;
            float dana = 1;
            float refraction = -0.3f;
            // Showing blends _SliceAmount from 1 to 0 and hiding from 0 to 1; at Resolve_Time 0.5
            // both sit at 0.5.
            if(Is_Visible)
            {
                hidden = 1;
                dana = 0;
                refraction = 0.3f;
            }

            foreach(Material mat in Dissolve_Material)
            {
                mat.SetFloat("_SliceAmount", Mathf.Lerp(hidden, dana, Resolve_Time));
            }

            foreach(Material mat in Refraction_Material)
            {
                
                // Refraction shifts the lerp factor by 0.3, which Mathf.Lerp clamps to 0–1.
                // Showing reaches 0 at Resolve_Time 0.7, while hiding ends at Resolve_Time 1 with
                // factor 0.7, leaving _BumpAmt at 49 of 70.
                mat.SetFloat("_BumpAmt", Mathf.Lerp(hidden * 70, dana * 70, Resolve_Time + refraction));
            }
            
        }
	}

    private void ChangeVisibility(bool is_visible)
    {
        // One random entry of Dissolve_Maps is shared by all dissolve materials; the int
        // Random.Range excludes Length.
        int random_map = Random.Range(0, Dissolve_Maps.Length);
        foreach (Material mat in Dissolve_Material)
        {
            mat.SetTexture("_SliceGuide", Dissolve_Maps[random_map]);
        }

        Is_Visible = is_visible;
        // Resetting to 0 starts the one-second blend in Update; Resolve_Time starts at 1, so
        // nothing blends before the first change.
        Resolve_Time = 0;
    }
}
