/*
 * Makes an object hittable by a thrown eraser and pulses a glow on it while it is selected.
 * Selection calls set a pending flag that LateUpdate copies. Update then gathers renderers and
 * their materials and drives a repeating fade cycle. GotHit applies a hit once per frame: it
 * records the hit by id_number, fires any attached trigger and hides the mark box. It then makes
 * the teacher angry at a student, calms the teacher, or sends the teacher to the calm-down node.
 */
using System.Collections.Generic;
using UnityEngine;

public class EraserTarget : MonoBehaviour
{
	public int direction;

	public bool IS_STUDENT;

	public bool IS_TEACHER;

	public bool DO_NOT_NEED_RENDERER; // used to make sure that distractions that do no jave renderers can happen.

	public BasicTeacher m_Teach;

	public RespawnEraserTriggers m_TriggerObject;

	public MarkBoxes m_MarkBoxes;

	public int Mark_Box_Index;

	public GameObject Student_Name_Source; //how we match the object to the correct entity for removal

	public bool IS_CLOCK;

	/// <summary>
	/// Cleared at the start of each Update, so further GotHit calls before then return true without
	/// repeating the hit.
	/// </summary>
	[HideInInspector]
	public bool WAS_HIT = false;

	public MeshRenderer[] m_MeshRenderers;
	public SkinnedMeshRenderer[] m_SkinnedMeshRenderers;

	#region Glow Selected stuff

	public int id_number;

	List<Material> Current_Material;

	float Current_Glow;

	bool SET_SELECTED = false;
	bool REAL_SELECTED = false;

	/// <summary>
	/// Set when no renderers are found or a trigger has fired. While set, selection is refused
	/// unless DO_NOT_NEED_RENDERER is true.
	/// </summary>
	public bool DISABLED = false;

	float Hold_Show_Duration = 0.2f;
	float Stay_Off_Duration = 0.2f;
	float Fade_In_Duration = 0.5f;
	float Fade_Out_Duration = 0.5f;

	/// <summary>
	/// Seconds into the glow cycle. The large start value sends the first step straight to the
	/// reset branch, which zeroes both the state and the glow.
	/// </summary>
	float Glow_State = 9999999f;

	#endregion

	public float Distraction_Radius = 1f;

	public string AudioClip_Name = string.Empty;

	public GameObject EraserSubTargetHolder;

	public GameObject collected_object;

	public GameObject uncollected_object;

	public bool EMISSION_FADE;

	void Awake()
	{
		if( EraserSubTargetHolder == null )
		{
			EraserSubTargetHolder = gameObject;
		}

		if (IS_TEACHER)
		{
			// Teachers always collect renderers from the holder. Other targets fill the arrays in
			// Update when both are empty.
			m_MeshRenderers = EraserSubTargetHolder.GetComponentsInChildren<MeshRenderer>();
			m_SkinnedMeshRenderers = EraserSubTargetHolder.GetComponentsInChildren<SkinnedMeshRenderer>();
		}

		foreach (EraserSubTarget curSubTarget in EraserSubTargetHolder.GetComponentsInChildren<EraserSubTarget>())
		{
			curSubTarget.eraser_target = this;
		}
	}

	#region Selected Glow Stuff

	public bool EraserTarget_Selected()
    {
		if( !DISABLED || DO_NOT_NEED_RENDERER )
		{
			// With mark boxes assigned, selection also needs the sprite at Mark_Box_Index to have
			// alpha exactly 1.
			if( m_MarkBoxes == null || m_MarkBoxes.Mark_Sprite[Mark_Box_Index].material.color.a == 1 )
			{
				SET_SELECTED = true;

				return true;
			}
		}

		SET_SELECTED = false;

		return false;
    }

	public bool EraserTarget_Unselected()
	{
		// Always clears the pending selection. The return value only reports whether the target is
		// enabled.
		if( !DISABLED || DO_NOT_NEED_RENDERER )
		 {
			SET_SELECTED = false;

			return true;
		}

		SET_SELECTED = false;

		return false;
	}

	#endregion

	void Update()
	{
		WAS_HIT = false;

		#region Determine Glow Status

		// Renderers on this object are searched only when both arrays are empty, and DISABLED
		// records whether any were found.
		if( m_MeshRenderers == null || m_MeshRenderers.Length == 0 )
		{
			if (m_SkinnedMeshRenderers == null || m_SkinnedMeshRenderers.Length == 0)
			{
				m_MeshRenderers = gameObject.GetComponentsInChildren<MeshRenderer>();
				m_SkinnedMeshRenderers = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();

				if (m_MeshRenderers.Length == 0 && m_SkinnedMeshRenderers.Length == 0)
				{
					DISABLED = true;
				}
				else
				{
					DISABLED = false;
				}
			}
		}

		bool any_null = false;

        if ( !any_null )
		{
			foreach (var renderer in m_MeshRenderers)
			{
				if (renderer == null)
				{
					any_null = true;
					break;
				}
			}

			if (!any_null)
			{
				foreach (var renderer in m_SkinnedMeshRenderers)
				{
					if (renderer == null)
					{
						any_null = true;
						break;
					}
				}
			}
		}

		// If any renderer has been destroyed, both arrays and the material list are emptied, so
		// the next Update searches again.
		if (any_null)
		{
			m_MeshRenderers = new MeshRenderer[0];
			m_SkinnedMeshRenderers = new SkinnedMeshRenderer[0];

			Current_Material = new List<Material>();
		}
		#endregion

		if( DISABLED )
		{
			if( m_TriggerObject != null )
			{
				// With a trigger, the target stays disabled exactly while the trigger is
				// TRIGGERED, so the trigger's Setup re-enables it. Without a trigger, Update stops
				// here and no glow runs.
				DISABLED = m_TriggerObject.TRIGGERED;
			}
			else
				return;
		}

		#region Set All Materials

		// Materials are collected once and reused. renderer.material gives each renderer its own
		// instance, so glow changes leave shared materials alone.
		if( Current_Material == null || Current_Material.Count == 0 ) 
		{
			Current_Material = new List<Material>();

            foreach ( var renderer in m_MeshRenderers )
            {
				var temp_mat = renderer.material;

				if( temp_mat == null )
					continue;

				Current_Material.Add( temp_mat );
			}

			foreach (var renderer in m_SkinnedMeshRenderers)
			{
				var temp_mat = renderer.material;

				if( temp_mat == null )
					continue;

				Current_Material.Add(temp_mat);
			}
		}

		#endregion

		// After deselection the cycle runs on until it wraps to 0, so a pulse finishes rather than
		// freezing.
		if( REAL_SELECTED || Glow_State != 0 )
		{
			CheckGlowLevelForMaterials();
		}
	}

	void CheckGlowLevelForMaterials()
	{
		// With the default durations, glow rises from 0 to 0.5 s, holds at 1 until 0.7 s, falls
		// until 1.2 s, stays at 0 until 1.4 s, then the state resets.
		Glow_State += Time.deltaTime;

		if( Glow_State < Fade_In_Duration )
		{
			Current_Glow += Time.deltaTime * (1 / Fade_In_Duration);
		}
		else if( Glow_State < (Fade_In_Duration + Hold_Show_Duration) )
		{
			Current_Glow = 1;
		}
		else if (Glow_State < (Fade_In_Duration + Hold_Show_Duration + Fade_Out_Duration))
		{
			Current_Glow -= Time.deltaTime * (1 / Fade_In_Duration);
		}
		else if( Glow_State < (Fade_In_Duration + Hold_Show_Duration + Fade_Out_Duration + Stay_Off_Duration))
		{
			Current_Glow = 0;
		}
		else
		{
			Glow_State = 0;

			Current_Glow = 0;
		}

		if( EMISSION_FADE )
		{
			// Emission grey runs from 0.75 at no glow to 1.25 at full glow. The other path writes
			// _Blend from 0 to 0.5.
			float emission = (Current_Glow * 0.5f) + 0.75f;

			foreach (Material m in Current_Material)
			{
				m.SetColor("_EmissionColor", new Color(emission, emission, emission, emission));
			}
		}
		else
        {
			foreach (Material m in Current_Material)
			{
				m.SetFloat("_Blend", (Current_Glow / 2.0f));
			}
		}
	}

	void LateUpdate()
	{
		// REAL_SELECTED takes SET_SELECTED at the end of the frame, so selection changes affect
		// the glow from the next Update.
		if( (SET_SELECTED && !REAL_SELECTED) || (!SET_SELECTED && REAL_SELECTED) )
		{
		}
		else
		{
			return;
		}

		REAL_SELECTED = SET_SELECTED;
	}

	public bool GotHit( Vector3 source )
	{
        if ( WAS_HIT )
		{
			return true;
		}

		// While the teacher is already disciplining, the hit is absorbed: the eraser is granted
		// back and nothing else happens.
		if( LINKER.m._GAMELEVEL != null && LINKER.m._GAMELEVEL.Current_Classroom.TEACHER_DISCIPLINING )
		{
			Debug.Log( "ALREADY ANGRY AT PLAYER!" );

			LINKER.m._GAMELEVEL.Player_Character.Eraser_Manager.GrantEraser();

			return true;
		}

		WAS_HIT = true;

		if( LINKER.m._GAMELEVEL != null )
		{
			LINKER.m._GAMELEVEL.Eraser_Target_Hit_Array[id_number] = true;
		}

		bool activate_trigger = true;

		if (IS_CLOCK)
		{
            if ( LINKER.m._GAMELEVEL != null )
            {
				LINKER.m._GAMELEVEL.Current_Classroom.Clock_Controller.SetClockFaceSpinning();
			}
			else
            {
				Tutorial.m.Clock_Controller.SetClockFaceSpinning();
			}
		}

		if( m_TriggerObject != null )
		{
			activate_trigger = m_TriggerObject.Trigger();

			// When the trigger refuses, the hit is still recorded and WAS_HIT is set, but marks,
			// reactions and audio are skipped.
			if ( !activate_trigger )
			{
				Debug.Log( "FAILED TO TRIGGER physics" );

				return true;
			}

			DISABLED = true;

			SET_SELECTED = false;
		}

		bool has_audio = !string.IsNullOrEmpty( AudioClip_Name );

		if( m_MarkBoxes != null )
		{
			m_MarkBoxes.HideMark( Mark_Box_Index );
		}

		// Student hits pass the student object's name to GetAngryAtStudent. Teacher hits set anger
		// level 2 and send teachers to CalmDownNode, and any other target only sends them there.
		// Without a game level, only the clock and local effects run.
		if( IS_STUDENT )
		{
			DolphinStudent hit_student = Student_Name_Source.GetComponent<DolphinStudent>();

            if ( hit_student != null )
            {
				hit_student.Student_Animation.HitByEraser();
            }

            Debug.Log("I hit a student " + Student_Name_Source.transform.gameObject.name);

            if ( LINKER.m._GAMELEVEL != null )
            {
				LINKER.m._GAMELEVEL.Current_Classroom.GetAngryAtStudent( Student_Name_Source.transform.gameObject.name );
			}
		}
		else if (IS_TEACHER)
		{

            if ( LINKER.m._GAMELEVEL != null )
            {
				LINKER.m._GAMELEVEL.Current_Classroom.StopPathfinding();

				LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherCalm.CALMING_DOWN = true;

				foreach (BasicTeacher m_teacher in LINKER.m._GAMELEVEL.Current_Classroom.Active_TC.m_Teachers)
				{
					m_teacher.SetAngerLevel(2);

					m_teacher.ArrivedAtNewNode("CalmDownNode");
				}
			}
		}
        else if ( LINKER.m._GAMELEVEL != null )
        {
			LINKER.m._GAMELEVEL.Current_Classroom.StopPathfinding();

			LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherCalm.CALMING_DOWN = true;

			foreach( BasicTeacher m_teacher in LINKER.m._GAMELEVEL.Current_Classroom.Active_TC.m_Teachers )
			{
				m_teacher.ArrivedAtNewNode( "CalmDownNode" );
			}
		}

		if( has_audio )
		{
			// Audio plays at the eraser's source position, not at this target.
			LINKER.m._AUDIO.PlayAudioOneShot( AudioClip_Name, source );
		}

		return true;
	}

	public void SetVisibility(bool has_been_hit)
    {
		if ( has_been_hit )
        {
			collected_object.SetActive(true);

			uncollected_object.SetActive(false);
		}
        else
        {
			collected_object.SetActive(false);

			uncollected_object.SetActive(true);
		}
    }
}
