/*
 * Pulses the glow of the renderer's material while a menu item is being selected. Each frame a
 * timer steps through fade in, hold, fade out and stay off, and the resulting glow of 0 to 1 is
 * written to every material in the list as emission or blend.
 */
using UnityEngine;

public class HighlightClassPlanner : MonoBehaviour {
	// PUBLIC OBJECTS
	public System.Collections.Generic.List<Material> Current_Material;
	public bool EMISSION_FADE;
	public MeshRenderer m_MeshRenderer;

	// PRIVATE VARIABLES
	float Current_Glow;
	/// <summary>
	/// Starts far past the 1.4-second cycle, so the first update falls into the reset branch and
	/// zeroes both timer and glow.
	/// </summary>
	float Glow_State = 9999999f;

	// GLOW FADE PARAMS
	float Fade_In_Duration = 0.5f;
	float Hold_Show_Duration = 0.2f;
	float Fade_Out_Duration = 0.5f;
	float Stay_Off_Duration = 0.2f;

	void Awake()
	{
		Current_Material = new System.Collections.Generic.List<Material>();
		Current_Material.Add(m_MeshRenderer.material);
	}
	void Update()
	{
		// Only a finished cycle leaves the timer at exactly zero, so after selection stops the
		// pulse completes its cycle before halting.
		if (!LINKER.m._GAMELEVEL.SELECTING_MENU_ITEM && Glow_State == 0) return;
		CheckGlowLevelForMaterials();
	}

	void CheckGlowLevelForMaterials()
	{
		Glow_State += Time.deltaTime;

		// FADE IN
		if (Glow_State < Fade_In_Duration)
		{
			Current_Glow += Time.deltaTime * (1 / Fade_In_Duration);
		}
		// SHOW ON
		else if (Glow_State < (Fade_In_Duration + Hold_Show_Duration))
		{
			Current_Glow = 1;
		}
		// FADE OFF
		else if (Glow_State < (Fade_In_Duration + Hold_Show_Duration + Fade_Out_Duration))
		{
			Current_Glow -= Time.deltaTime * (1 / Fade_In_Duration);
		}
		// STAY OFF
		else if (Glow_State < (Fade_In_Duration + Hold_Show_Duration + Fade_Out_Duration + Stay_Off_Duration))
		{
			Current_Glow = 0;
		}
		else
		{
			Glow_State = 0;
			Current_Glow = 0;
		}



		if (EMISSION_FADE)
		{
			// Maps glow 0..1 to emission 0.75..1.25.
			float emission_level = Current_Glow * 0.5f + 0.75f;
			foreach (Material m in Current_Material)
			{
				m.SetColor("_EmissionColor", new Color(emission_level, emission_level, emission_level, emission_level));
			}
		}
		else
		{
			foreach (Material m in Current_Material)
			{
				m.SetFloat("_Blend", Current_Glow/2f);
			}
		}
	}
}
