/*
 * Sets up the classroom for the current level and passes game events to the active teacher's
 * behaviour components. Awake turns on the desk arrangement and the teacher whose object names
 * match the level data, then registers this classroom with the game level. Start later moves the
 * camera to the matching seat. GetTeacherComponents must fill the five teacher component fields
 * before the quiz, chatter, discipline or pathfinding calls run, because those calls use the
 * fields without null checks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Classroom : MonoBehaviour
{
	public string Audio_Music_Name = "Gameplay";

	public WallClock Clock_Controller;

  public MarkBoxes Mark_Boxes;

	public GameObject Hal_Object;

  /// <summary>
  /// Set only once the chatter coroutine's delay has passed and the loop has started. StopChatter
  /// reads it to skip teardown when chatter never began.
  /// </summary>
  [HideInInspector]
	public bool STUDENTS_ARE_CHATTERING;

	public TeacherController[] ALL_TC;

	public TeacherController Active_TC;

	/// <summary>
	/// Parallel to Desk_Arrangements. The entry at the chosen index goes to DesksSpawned and
	/// supplies the camera offset in Start.
	/// </summary>
	public DolphinStudentUniqueness[] Player_Positions;

  public Transform[] Desk_Arrangements;
  /// <summary>
  /// Stays 0 when no arrangement name matches, so Start then reads the first player position.
  /// </summary>
  int Desk_Arrangement_Index;

  [HideInInspector]
	public string Angry_At_Student_Name = string.Empty;

	[HideInInspector]
	public DolphinStudent Current_Student_Target;

  [HideInInspector]
	public TeacherHelp m_TeacherHelp;

	[HideInInspector]
	public TeacherDiscipline m_TeacherDiscipline;

	[HideInInspector]
	public TeacherIdle m_TeacherIdle;

	[HideInInspector]
	public TeacherSpeech m_TeacherSpeech;

	[HideInInspector]
	public TeacherCalm m_TeacherCalm;

	/// <summary>
	/// Each lookup that finds nothing logs an error and leaves that field null.
	/// </summary>
	public void GetTeacherComponents( GameObject teacher_with_components )
	{
		m_TeacherHelp = teacher_with_components.GetComponent<TeacherHelp>();
		if( m_TeacherHelp == null )
		{
			Debug.LogError( "NO TeacherHelpStudent FOUND ON " + teacher_with_components.name );
		}

		m_TeacherDiscipline = teacher_with_components.GetComponent<TeacherDiscipline>();
		if( m_TeacherDiscipline == null )
		{
			Debug.LogError( "NO TeacherDiscipline FOUND ON " + teacher_with_components.name );
		}

		m_TeacherIdle = teacher_with_components.GetComponent<TeacherIdle>();
		if( m_TeacherIdle == null )
		{
			Debug.LogError( "NO TeacherIdle FOUND ON " + teacher_with_components.name );
		}

		m_TeacherSpeech = teacher_with_components.GetComponent<TeacherSpeech>();
		if( m_TeacherSpeech == null )
		{
			Debug.LogError( "NO TeacherSpeech FOUND ON " + teacher_with_components.name );
		}

		m_TeacherCalm = teacher_with_components.GetComponent<TeacherCalm>();
		if( m_TeacherCalm == null )
		{
			Debug.LogError( "NO TeacherCalm FOUND ON " + teacher_with_components.name );
		}
	}

	public void ResetTeacherComponents()
	{
		m_TeacherHelp.ResetComponent();

		m_TeacherDiscipline.ResetComponent();

		m_TeacherIdle.ResetComponent();

		m_TeacherSpeech.ResetComponent();

		m_TeacherCalm.ResetComponent();
	}

	void Awake()
  {
		int Level_Index = LINKER.m.Current_Level_Index;

		// The arrangement is chosen by comparing the level's Desk_Arrangement text with each
		// transform's name. Every arrangement that does not match is deactivated.
		string Possible_Desk_Arrangement = LINKER.m._CAMPAIGN.GetCurrentLevelAndSet( Level_Index, false ).Desk_Arrangement;

		for( int i = 0; i < Desk_Arrangements.Length; i++ )
		{
			if( Desk_Arrangements[i].name == Possible_Desk_Arrangement )
			{
				Desk_Arrangement_Index = i;

				Desk_Arrangements[i].gameObject.SetActive( true );

				LINKER.m._GAMELEVEL.DesksSpawned( Desk_Arrangements[i], Player_Positions[i] );
			}
			else
        {
				Desk_Arrangements[i].gameObject.SetActive( false );
			}
		}

		Level Session_Level = LINKER.m._CAMPAIGN.GetCurrentLevelAndSet( LINKER.m.Current_Level_Index, true );

    // HAL_Present is a string, so only the exact text "true" turns the object on; nothing here
    // turns it off.
    if( Hal_Object != null && Session_Level.HAL_Present == "true" )
			Hal_Object.SetActive( true );

		string Possible_Teacher = Session_Level.Level_Teachers;

		// Every teacher with a different name is deactivated. If several share the name, the last
		// one becomes Active_TC.
		for( int i = 0; i < ALL_TC.Length; i++ )
		{
			if( ALL_TC[i].name != Possible_Teacher )
			{
				ALL_TC[i].gameObject.SetActive( false );
			}
			else
			{
				ALL_TC[i].gameObject.SetActive( true );

				Active_TC = ALL_TC[i];
			}
		}

		if( Active_TC == null )
		{
			Debug.LogError( "COULD NOT FIND TEACHER WITH NAME " + Possible_Teacher );
		}

		LINKER.m._GAMELEVEL.ClassroomSpawned( this );
  }

	IEnumerator Start()
	{
		// Waits one frame plus two seconds before placing the camera. The seat offset's height is
		// dropped, so only x and z move the camera.
		yield return null;

		yield return new WaitForSeconds( 2 );

		Vector3 player_position = Player_Positions[Desk_Arrangement_Index].GetCameraOffset();

		LINKER.m._CAMERAS.SetCameraOffset( new Vector3( player_position.x, 0, player_position.z ), false );
	}

	/// <summary>
	/// Components are reset and the mark boxes set up before any teacher starts, so each teacher
	/// begins at the StartofGame node with fresh state.
	/// </summary>
	public void Classroom_StartQuiz()
	{
		ResetTeacherComponents();

		Mark_Boxes.Setup();

		foreach( BasicTeacher m_teacher in Active_TC.m_Teachers )
		{
			m_teacher.TeacherStartQuiz();

			m_teacher.ArrivedAtNewNode( "StartofGame" );
		}
	}

	public void EndQuiz()
	{
		foreach( BasicTeacher m_teacher in Active_TC.m_Teachers )
		{
			m_teacher.TeacherEndQuiz();
		}

		StopChatter();
	}

	/// <summary>
	/// GetAngryAtStudent and eraser hits on targets call this before switching teacher behaviour.
	/// </summary>
	public void StopPathfinding()
	{
		m_TeacherHelp.StopComponent();

		m_TeacherDiscipline.StopComponent();

		m_TeacherIdle.StopComponent();

		m_TeacherSpeech.StopComponent();

		m_TeacherCalm.StopComponent();

		foreach( BasicTeacher m_teacher in Active_TC.m_Teachers )
		{
			m_teacher.PATHING_TO_DESTINATION = false;

			m_teacher.StopTurning();

			m_teacher.StopWalking();
		}
	}

	public int NumStudentsNeedHelp
	{
    get { return m_TeacherHelp.Students_That_Need_Help.Count;  }
    set { }
	}

	public void AddStudentNeedsHelp( DolphinStudent dolphin_student )
	{
		m_TeacherHelp.Students_That_Need_Help.Add( dolphin_student );
	}

	public float TimeHelpNextStudent
	{
		get { return m_TeacherHelp.Next_Student_Helped;  }
		set { m_TeacherHelp.Next_Student_Helped = value; }
	}

	public void StartChatter()
	{
		// Started by name so that StopChatter can cancel it with the same name during its
		// quarter-second delay.
		StartCoroutine( "ChatterWait" );
	}

	IEnumerator ChatterWait()
	{
		yield return new WaitForSeconds( 0.25f );

		float chatter_timer = 60f;

		LINKER.m._AUDIOLOOP.StartAudioLoop( "StudentClassChatter" );

		foreach( var student in LINKER.m._GAMELEVEL.Students )
		{
			student.Value.Student_Animation.ChatterStart( chatter_timer );
		}

		STUDENTS_ARE_CHATTERING = true;
	}

	public void StopChatter()
	{
		// A pending ChatterWait is cancelled first. If chatter had not yet begun, the flag is
		// still false and nothing else is undone.
		StopCoroutine( "ChatterWait" );

		if( !STUDENTS_ARE_CHATTERING )
			return;

		STUDENTS_ARE_CHATTERING = false;

		LINKER.m._AUDIOLOOP.StopAudioLoop( "StudentClassChatter" );

		foreach( var student in LINKER.m._GAMELEVEL.Students )
		{
			// Ending chatter lowers each student's anger by 1.
			student.Value.Student_Animation.ReduceAngerLevel( 1 );

			student.Value.Student_Animation.EndChatter();
		}
	}

	public bool TEACHER_DISCIPLINING
	{
		get { return m_TeacherDiscipline.DISCIPLINING_PLAYER; }
		set { }
	}

	public bool CAUGHT_PLAYER_AND_WILL_DISCIPLINE
	{
		get { return m_TeacherDiscipline.CAUGHT_PLAYER_AND_WILL_DISCIPLINE; }
		set { }
	}

	public bool GAME_IN_PROGRESS
	{
		get
		{
			// The loop returns on its first element, so this reports only the first teacher in
			// m_Teachers. An empty list gives false; the two properties below give "CC" and null.
			foreach( BasicTeacher m_teacher in Active_TC.m_Teachers )
			{
				return m_teacher.PLAYING;
			}

			return false;
		}

		set { }
	}

	public string GET_TEACHER_NAME
	{
		get
		{
			foreach( BasicTeacher m_teacher in Active_TC.m_Teachers )
			{
				return m_teacher.Teacher_Name;
			}

			return "CC";
		}

		set { }
	}

	public Transform Move_This_Transform
	{
		get
		{
			foreach( BasicTeacher m_teacher in Active_TC.m_Teachers )
			{
				return m_teacher.Move_This_Transform;
			}

			return null;
		}

		set { }
	}

	/// <summary>
	/// player_position is the hit student's object name. It is compared with the game level's
	/// Player_Position to decide whether the player was caught. Only a catch sets
	/// CAUGHT_PLAYER_AND_WILL_DISCIPLINE, plays "Caught" and increments Times_Caught. The anger
	/// flag, the gasp and the discipline start happen for any student.
	/// </summary>
	public void GetAngryAtStudent( string player_position )
	{
		LINKER.m.TEACHERTEXT( "GetAngryAt |" + player_position + "|" );

		StopPathfinding();

		Angry_At_Student_Name = player_position;

		m_TeacherDiscipline.DISCIPLINING_PLAYER = Angry_At_Student_Name == LINKER.m._GAMELEVEL.Player_Position;

		if( m_TeacherDiscipline.DISCIPLINING_PLAYER )
		{
			m_TeacherDiscipline.CAUGHT_PLAYER_AND_WILL_DISCIPLINE = true;

			LINKER.m._AUDIO.PlayAudioOneShot( "Caught", transform.position );

			LINKER.m._GAMELEVEL.Times_Caught++;
		}

		m_TeacherDiscipline.TEACHER_IS_ANGRY = true;

		LINKER.m._AUDIO.PlayAudioOneShot( "TeacherSurprisedGasp", transform.position );

		m_TeacherDiscipline.StartComponent( m_TeacherDiscipline.m_Teach );
	}
}
