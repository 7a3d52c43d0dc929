/*
 * Runs a scripted tutorial level. Start is one long coroutine that steps through a fixed series of
 * quiz pages, teacher walks and speeches, desk layouts and student animations. At each step it
 * waits on a condition set elsewhere: the sheet's DONE flag, the answer stored in
 * Sheet_Renderer.Correct_Answer, CREAKED_CHAIR or HIT_ERASER_TARGET. NormalControls is started and
 * stopped around each question; it turns directional input into an a–d pencil choice and writes or
 * erases the answer. LateUpdate raycasts for answer objects and eraser targets, and Update throws
 * an eraser at the selected target when the aim input is released. LeanControls runs for the whole
 * level, moving the camera while CAN_LEAN is set and setting CREAKED_CHAIR when the lean crosses a
 * configured threshold.
 */
using UnityEngine;
using System.Collections;
public class Tutorial : MonoBehaviour
{
	/// <summary>
	/// Set to the running instance in Awake, so other scripts can reach the tutorial without a
	/// reference; a later instance would overwrite it.
	/// </summary>
	public static Tutorial m;
	/// <summary>
	/// Its position is the lean offset. LeanControls moves it and copies that position to the
	/// camera every frame, and its forward vector at coroutine start fixes the lean axes.
	/// </summary>
	public Transform Faux_Camera_Transform;
	[Header("Reference Variables")]
	public WallClock Clock_Controller;
	/// <summary>
	/// Stays inactive until the seventh page and is hidden again once that stage ends.
	/// </summary>
	public EraserTarget m_ClockTarget;
	/// <summary>
	/// Only the first four entries are toggled through DISABLED, so the array needs at least four.
	/// </summary>
	public EraserTarget[] m_StudentTargets;
	/// <summary>
	/// Start and ChangeDeskArrangements address indices 0–4 directly: 0–3 are the compass
	/// neighbours and 4 is the close desk, so at least five entries are required.
	/// </summary>
	public DolphinStudent[] m_StudentDesks;
	public BasicTeacher m_Teacher;
    /// <summary>
    /// Seconds one teacher walk takes, because each frame adds deltaTime/Teacher_Speed to a 0–1
    /// lerp parameter. At 2 and 60 fps that is about 0.0083 per frame, or roughly 120 frames.
    /// </summary>
    public float Teacher_Speed = 2f;
	/// <summary>
	/// Start indexes pages 0 through 8, so at least nine materials are needed.
	/// </summary>
	public Material[] TestQuestions;
	/// <summary>
	/// The player's own sheet. Start reads its DONE, Current_Index and Correct_Answer to know when
	/// a page swap is finished and which answer is written.
	/// </summary>
	public SheetRenderers Sheet_Renderer;
	public EraserManager Eraser_Manager;
	/// <summary>
	/// Rear_Move_Point and Forward_Move_Point are the endpoints for the teacher entering and
	/// leaving at the front; the From_Back pair is used for the walk from behind.
	/// </summary>
	public Transform Rear_Move_Point;
	public Transform Forward_Move_Point;
	public Transform From_Back_Rear;
	public Transform From_Back_Front;
	public TeacherSpeaks m_TeacherSpeaks;
	public ConvertInput m_ConvertInput;
	public Pencils m_Pencils;
	/// <summary>
	/// The letter the current question expects. NormalControls only writes an answer when the
	/// selection equals it, and Start only moves on once the stored answer equals it.
	/// </summary>
	private string CurrentAnswer = string.Empty;
	public Transform View_Managers;
	/// <summary>
	/// Range used by both the answer raycast and the eraser-target raycast.
	/// </summary>
	private float Max_View_Distance = 500.0f;
	public GameObject Shot_Eraser;
	public GameObject Aim_Eraser;
	public MeshRenderer Aim_Eraser_Renderer;
	/// <summary>
	/// True from a successful UseEraser until the aim input is released, so holding aim never takes
	/// a second eraser.
	/// </summary>
	private bool AIMING_ERASER = false;

	/// <summary>
	/// Start clears this before each eraser stage and then waits for it to become true; this class
	/// never sets it to true.
	/// </summary>
	public bool HIT_ERASER_TARGET = false;
	/// <summary>
	/// Starts true, so it only blocks after Start clears it; LeanControls sets it again on a creak.
	/// </summary>
	public bool CREAKED_CHAIR = true;
	
	void Awake(){
		m = this; // Easy-access variable.
		Aim_Eraser_Renderer.enabled = false;
		// Looking at neighbours cannot be caught during the tutorial; the last step of Start turns
		// this back on before the next level loads.
		GameTesting.m.CAN_BE_CAUGHT_LOOKING = false;
		// Cached player controller. Its ForwardRay drives answer picking, and its laser pointer
		// and movement vector place thrown erasers.
		this.m_Pointer = LINKER.m._PlayerControllerParent;
	}
	void Update(){
		// Determine if the player is aiming
		if(m_ConvertInput.AIMING && !this.AIMING_ERASER){
			// Entering aim uses up an eraser. If none is available it returns before setting
			// AIMING_ERASER, so the attempt repeats every frame while aim is held.
			bool COULD_USE_ERASER = this.Eraser_Manager.UseEraser();
			if(!COULD_USE_ERASER){Debug.LogWarning("No available eraser");return;}
			this.AIMING_ERASER = true;
			Aim_Eraser_Renderer.enabled = true;
		}
		else if(!m_ConvertInput.AIMING && this.AIMING_ERASER){
			Debug.LogWarning("BAM SHOOT!");
			if(m_ConvertInput.SHOOT){
				// Update runs before LateUpdate, so this target comes from the previous frame's
				// raycast, which ran because aim was still held.
				if(Current_Selected_Target != null){
					// The thrown eraser spawns at the laser pointer, faces the pointer's movement
					// vector and is parented under Aim_Eraser.
					GameObject shot_eraser = Instantiate(this.Shot_Eraser, this.m_Pointer.m_LaserPointer.transform.position, this.m_Pointer.transform.rotation);
					shot_eraser.transform.forward = this.m_Pointer.Movement_Forward_Vector;
					shot_eraser.transform.parent = this.Aim_Eraser.transform;
					LINKER.m._AUDIO.PlayAudioOneShot("EraserThrow", Vector3.zero);
				}else{Eraser_Manager.GrantEraser();}
			}
			else this.Eraser_Manager.GrantEraser();
			this.AIMING_ERASER = false;
			Aim_Eraser_Renderer.enabled = false;
		}
		Debug.Log(this.AIMING_ERASER);
	}
	/// <summary>
	/// Read every frame by LeanControls; Start switches it on and off around the questions that
	/// allow leaning.
	/// </summary>
	public bool CAN_LEAN = false;
	/// <summary>
	/// Set by the eraser raycast in LateUpdate and read by Update when the eraser is released.
	/// </summary>
	public EraserSubTarget Current_Selected_Target;
	/// <summary>
	/// Current pencil letter. The cursor logic in NormalControls treats it as a 2×2 grid: a b on
	/// top, c d below.
	/// </summary>
	private string selection = "a";
	/// <summary>
	/// NormalControls sets this on its first frame and nothing here clears it, so answer raycasting
	/// stays on from the first question onward.
	/// </summary>
	private bool CanUsePencils;
	PlayerControllerParent m_Pointer;

	void LateUpdate(){
		
		// Every frame the previous target is deselected before raycasting, so a target no longer
		// under the view loses its selection; one still hit is selected again below.
		if(this.Current_Selected_Target != null){this.Current_Selected_Target.EraserSubTarget_Unselected();}
		RaycastHit HIT; HIT = new RaycastHit();
		Ray ray = m_Pointer.ForwardRay;
		if(CanUsePencils){
			LayerMask ANSWERMASK = 1 << LayerMask.NameToLayer("AnswerTargets");
			if(Physics.Raycast(ray,out HIT,this.Max_View_Distance,ANSWERMASK)){
				Debug.Log("--Hit."); // --Hit
				// The hit object's name becomes the selection, so answer objects must be named a–d
				// to match CurrentAnswer. The pencil only updates when that name changes.
				if(this.selection != HIT.transform.name){
					this.selection = HIT.transform.name;
					this.m_Pencils.SetPencil(selection);
				}
			}	
		}
		// Without aim or shoot input no eraser target is tracked, so Update cannot throw.
		if(!m_ConvertInput.AIMING && !m_ConvertInput.SHOOT){
			Current_Selected_Target = null;
			return;
		}
		// Eraser targeting casts from View_Managers, not from the player controller's ray used for
		// answers.
		ray = new Ray(View_Managers.position, View_Managers.forward);
		LayerMask ERASERMASK = 1 << LayerMask.NameToLayer("EraserTargets");
		if(Physics.Raycast(ray,out HIT,this.Max_View_Distance,ERASERMASK)){
			Debug.LogWarning("HIT " + HIT.transform.gameObject.name);
			Current_Selected_Target = HIT.transform.gameObject.GetComponent<EraserSubTarget>();
			// A collider may sit on a child of the object that holds EraserSubTarget, so the
			// parent is checked, but only one level up.
			if(Current_Selected_Target == null){if(HIT.transform.parent != null){Current_Selected_Target = HIT.transform.parent.gameObject.GetComponent<EraserSubTarget>();}}
			if(Current_Selected_Target != null){
				// A target can refuse selection; it is then treated as no target, and releasing
				// aim returns the eraser.
				bool can_select = Current_Selected_Target.EraserSubTarget_Selected();
				if(!can_select){Debug.LogWarning("GOT UNSELECTED");Current_Selected_Target = null;}
			}
		}else{
			Current_Selected_Target = null;
		}
	}

	// Use this for initialization
	IEnumerator Start(){
		// Setup Level
		LINKER.m._CAMERAS.SetViewManagers(this.View_Managers);
		LINKER.m._CAMERAS.SetPlayerControllerPosition(
			new Vector3(0.0f,0.0f,0.0f));
		LINKER.m._CAMERAS.TurnOnPlayerController();
		this.Eraser_Manager.Used_Erasers = 6;
		// LeanControls is started by name and never stopped in this class, so it updates the
		// camera for the whole level.
		StartCoroutine("LeanControls");
		this.m_ClockTarget.gameObject.SetActive(false);
		ChangeDeskArrangements("SoloDesk");
		this.Sheet_Renderer.SetupSheet();
		this.Sheet_Renderer.EnableCurrent(true);
		// WaitForTeacher overwrites the player's sheet every frame with an animated frame. It is
		// stopped before the first ChangePages so it cannot cover the question.
		StartCoroutine("WaitForTeacher");
		yield return StartCoroutine("TeacherWalksForward");
		// FINAL is false, so the speech bubble stays up for the next speech.
		yield return StartCoroutine(TeacherTalks("50-speech1", 50,"Welcome, human student...", false));
		yield return StartCoroutine(TeacherTalks("51-speech2", 51,"Your first quiz... Begin."));
		yield return StartCoroutine("TeacherWalksAway");
		this.StopCoroutine("WaitForTeacher");
		m_Pencils.SetPencil("a");//Resets pencil to A value to avoid confusing students (or players).
		// The correct answer passed is empty, so the new page starts unanswered.
		ChangePages(TestQuestions[0], string.Empty);
		// Input is only accepted once the page swap has finished.
		while(!Sheet_Renderer.DONE){yield return null;}
		CurrentAnswer = "a"; // Correct answer for this question.
		StartCoroutine("NormalControls");
		// Each question follows this pattern: start NormalControls, wait until the answer stored
		// at Current_Index equals CurrentAnswer, stop the controls, then pause half a second. Only
		// NormalControls writes that answer, and only the matching letter, so a wrong selection
		// never moves the level on.
		while(Sheet_Renderer.Correct_Answer[Sheet_Renderer.Current_Index] != CurrentAnswer){yield return null;}
		StopCoroutine("NormalControls");
		yield return new WaitForSeconds(0.5f);
		ChangePages(TestQuestions[1], string.Empty);
		while(!Sheet_Renderer.DONE){yield return null;}
		CurrentAnswer = "d";
		StartCoroutine("NormalControls");
		while(Sheet_Renderer.Correct_Answer[Sheet_Renderer.Current_Index] != CurrentAnswer){yield return null;}
		StopCoroutine("NormalControls");
		yield return new WaitForSeconds(0.5f);
		ChangeDeskArrangements("UncomfortablyClose");
		// Desk 4 shows the same page with answer d, so the player can copy it.
		this.m_StudentDesks[4].Sheet_Renderer.Swap(false);
		this.m_StudentDesks[4].Sheet_Renderer.SetSheetRendererMaterial(TestQuestions[2], "d");
		ChangePages(TestQuestions[2], string.Empty);
		while(!Sheet_Renderer.DONE){yield return null;}
		CurrentAnswer = "d";
		StartCoroutine("NormalControls");
		while(Sheet_Renderer.Correct_Answer[Sheet_Renderer.Current_Index] != CurrentAnswer){yield return null;}
		StopCoroutine("NormalControls");
		yield return new WaitForSeconds(0.5f);
		CAN_LEAN = true; // Player can lean.
		ChangeDeskArrangements("LeanTraining");
		ChangePages(TestQuestions[3],string.Empty);
		while(!Sheet_Renderer.DONE){yield return null;}
		m_StudentDesks[1].Sheet_Renderer.Swap(false);
		m_StudentDesks[1].Sheet_Renderer.SetSheetRendererMaterial(TestQuestions[3], "a");
		// Clearing CREAKED_CHAIR makes this question wait until LeanControls reports the lean
		// crossing the creak threshold.
		this.CREAKED_CHAIR = false;
		while(!CREAKED_CHAIR){yield return null;}
		CurrentAnswer = "a";
		StartCoroutine("NormalControls");
		while(Sheet_Renderer.Correct_Answer[Sheet_Renderer.Current_Index] != CurrentAnswer){yield return null;}
		StopCoroutine("NormalControls");
		yield return new WaitForSeconds(0.5f);
		// Each of the four neighbours shows a different page; only desk 0 has TestQuestions[4],
		// with answer b.
		ChangeDeskArrangements("CompassArrangement");
		m_StudentDesks[0].Sheet_Renderer.Swap(false);
		m_StudentDesks[0].Sheet_Renderer.SetSheetRendererMaterial(TestQuestions[4], "b");
		m_StudentDesks[1].Sheet_Renderer.Swap(false);
		m_StudentDesks[1].Sheet_Renderer.SetSheetRendererMaterial(TestQuestions[2], "d");
		m_StudentDesks[2].Sheet_Renderer.Swap(false);
		m_StudentDesks[2].Sheet_Renderer.SetSheetRendererMaterial(TestQuestions[3], "a");
		m_StudentDesks[3].Sheet_Renderer.Swap(false);
		m_StudentDesks[3].Sheet_Renderer.SetSheetRendererMaterial(TestQuestions[1], "d");

		ChangePages(TestQuestions[4], string.Empty);
		while(!Sheet_Renderer.DONE){yield return null;}
		CurrentAnswer = "b";
		StartCoroutine("NormalControls");
		while(Sheet_Renderer.Correct_Answer[Sheet_Renderer.Current_Index] != CurrentAnswer){yield return null;}
		StopCoroutine("NormalControls");
		yield return new WaitForSeconds(0.5f);
		CAN_LEAN = false; // Player cannot move anymore.
		yield return StartCoroutine("TeacherWalksFromBack");
		yield return StartCoroutine(TeacherTalks("52-speech3", 52, "I sense a cheater..."));

		// All students will appear annoyed.
		for (int i=0; i<this.m_StudentDesks.Length-1; i++){
			// Desks are skipped by GameObject name, not by index.
			if(this.m_StudentDesks[i].name == "BehindStudent" || this.m_StudentDesks[i].name == "UncomfortablyClose"){continue;}
			this.m_StudentDesks[i].Student_Animation.m_Animator.SetBool("Idle",false);
			this.m_StudentDesks[i].Student_Animation.m_Animator.SetBool("Annoyed", true);
			LINKER.m._AUDIO.PlayAudioOneShot("StudentAngry",this.transform.position);
		}
		yield return StartCoroutine("TeacherWalksAway");


		m_StudentDesks[2].Sheet_Renderer.Swap(false);
		m_StudentDesks[2].Sheet_Renderer.SetSheetRendererMaterial(TestQuestions[5], "b");
		ChangePages(TestQuestions[5], string.Empty);
		while(!Sheet_Renderer.DONE){yield return null;}
		Debug.Log("Turn to question 6.");
		CurrentAnswer = "b";
		CAN_LEAN = true;
		StartCoroutine("NormalControls");
		while(Sheet_Renderer.Correct_Answer[Sheet_Renderer.Current_Index] != CurrentAnswer){yield return null;}
		StopCoroutine("NormalControls");
		Debug.Log("Question 6 answered correctly.");
		CAN_LEAN = false;
		yield return new WaitForSeconds(0.5f);
		for(int i = 0; i<this.m_StudentDesks.Length-1; i++){
			this.m_StudentDesks[i].Student_Animation.m_Animator.SetBool("Annoyed",false);
			this.m_StudentDesks[i].Student_Animation.m_Animator.SetBool("Angry", true);
			LINKER.m._AUDIO.PlayAudioOneShot("StudentAngry",this.transform.position);
		}
		Debug.Log("All students switch test pages.");
		this.m_StudentDesks[0].Sheet_Renderer.Swap(false);
		this.m_StudentDesks[0].Sheet_Renderer.SetSheetRendererMaterial(TestQuestions[6], "c");
		this.m_StudentDesks[1].Sheet_Renderer.Swap(false);
		this.m_StudentDesks[1].Sheet_Renderer.SetSheetRendererMaterial(TestQuestions[6], "c");
		this.m_StudentDesks[2].Sheet_Renderer.Swap(false);
		this.m_StudentDesks[2].Sheet_Renderer.SetSheetRendererMaterial(TestQuestions[6], "c");
		this.m_StudentDesks[3].Sheet_Renderer.Swap(false);
		this.m_StudentDesks[3].Sheet_Renderer.SetSheetRendererMaterial(TestQuestions[6], "c");
		ChangePages(TestQuestions[6], string.Empty);
		while(!Sheet_Renderer.DONE){yield return null;}
		// The clock target is shown and the first four student targets are enabled before the wait
		// on HIT_ERASER_TARGET.
		this.m_ClockTarget.gameObject.SetActive(true);
		for(int i=0; i<4; i++){this.m_StudentTargets[i].DISABLED = false;}
		// Enable Eraser Targets for students and allow for player to throw eraser.
		// Target the clock first.
		this.HIT_ERASER_TARGET = false;
		// Gives the player one eraser for this stage.
		Eraser_Manager.GrantEraser();
		EraserTarget[] m_Targets = FindObjectsOfType<EraserTarget>();
		// Ends only when HIT_ERASER_TARGET is set to true by other code.
		while(!this.HIT_ERASER_TARGET){
			foreach(EraserTarget T in m_Targets){
				if(T.WAS_HIT){break;}
			}
			yield return null;
		}

		// The chatter loop runs until the teacher's QUIET speech has finished.
		LINKER.m._AUDIOLOOP.StartAudioLoop("StudentClassChatter");
		for(int i = 0; i<this.m_StudentDesks.Length-1; i++){
			this.m_StudentDesks[i].Student_Animation.m_Animator.SetTrigger("IdleExit");
			this.m_StudentDesks[i].Student_Animation.m_Animator.SetBool("Chatter",true);
		}
		CurrentAnswer = "c"; // Student answer for this question.
		CAN_LEAN = true;
		StartCoroutine("NormalControls");
		while(Sheet_Renderer.Correct_Answer[Sheet_Renderer.Current_Index] != CurrentAnswer){yield return null;}
		StopCoroutine("NormalControls");
		CAN_LEAN = false;
		yield return StartCoroutine("TeacherWalksFromBack");
		yield return StartCoroutine(TeacherTalks("52-speech3", 52, "QUIET!!!"));
		yield return StartCoroutine("TeacherWalksAway");
		LINKER.m._AUDIOLOOP.StopAudioLoop("StudentClassChatter");
		for(int i=0; i<this.m_StudentDesks.Length-1; i++){
			this.m_StudentDesks[i].Student_Animation.m_Animator.SetBool("Idle",true);
			this.m_StudentDesks[i].Student_Animation.m_Animator.SetBool("Annoyed", false);
			this.m_StudentDesks[i].Student_Animation.m_Animator.SetBool("Angry", false);
			this.m_StudentDesks[i].Student_Animation.m_Animator.ResetTrigger("IdleExit");
			this.m_StudentDesks[i].Student_Animation.m_Animator.SetBool("Chatter",false);
		}
		// After the chatter stage the clock is hidden, the student targets are disabled and every
		// neighbour switches to page 7 with answer d.
		this.m_ClockTarget.gameObject.SetActive(false);
		for(int i=0; i<4; i++){this.m_StudentTargets[i].DISABLED = true;}
		this.m_StudentDesks[0].Sheet_Renderer.Swap(false);
		this.m_StudentDesks[0].Sheet_Renderer.SetSheetRendererMaterial(TestQuestions[7], "d");
		this.m_StudentDesks[1].Sheet_Renderer.Swap(false);
		this.m_StudentDesks[1].Sheet_Renderer.SetSheetRendererMaterial(TestQuestions[7], "d");
		this.m_StudentDesks[2].Sheet_Renderer.Swap(false);
		this.m_StudentDesks[2].Sheet_Renderer.SetSheetRendererMaterial(TestQuestions[7], "d");
		this.m_StudentDesks[3].Sheet_Renderer.Swap(false);
		this.m_StudentDesks[3].Sheet_Renderer.SetSheetRendererMaterial(TestQuestions[7], "d");
		// This loop covers every desk, index 4 included.
		for(int i=0; i<this.m_StudentDesks.Length; i++){
			this.m_StudentDesks[i].Student_Animation.m_Animator.SetBool("Idle",false);
			this.m_StudentDesks[i].Student_Animation.m_Animator.SetBool("Annoyed", true);
			LINKER.m._AUDIO.PlayAudioOneShot("StudentAnnoyed",this.transform.position);
		}
		ChangePages(TestQuestions[7], string.Empty);
		while(!Sheet_Renderer.DONE){yield return null;}
		this.HIT_ERASER_TARGET = false;
		for(int i=0; i<4; i++){this.m_StudentTargets[i].DISABLED = false;}
		Eraser_Manager.GrantEraser();
		m_Targets = FindObjectsOfType<EraserTarget>();
		while(!this.HIT_ERASER_TARGET){
			foreach(EraserTarget T in m_Targets){
				if(T.WAS_HIT){break;}
			}
			yield return null;
		}
		yield return StartCoroutine("TeacherWalksFromBack");
		yield return StartCoroutine(TeacherTalks("52-speech3", 52, "QUIET!!!"));
		yield return StartCoroutine("TeacherWalksAway");
		CurrentAnswer = "d"; // Student answer for this question.
		CAN_LEAN = true;
		StartCoroutine("NormalControls");
		while(Sheet_Renderer.Correct_Answer[Sheet_Renderer.Current_Index] != CurrentAnswer){yield return null;}
		StopCoroutine("NormalControls");
		CAN_LEAN = false;
		yield return new WaitForSeconds(0.5f);
		ChangeDeskArrangements("SoloDesk");
		ChangePages(TestQuestions[8], string.Empty);
		while(!Sheet_Renderer.DONE){yield return null;}
		// Final page: the teacher stands at the front, and the stage ends on the first creak or
		// eraser hit.
		yield return StartCoroutine("TeacherWalksForward");
		StartCoroutine("NormalControls");
		CAN_LEAN = true;
		CREAKED_CHAIR = false;
		HIT_ERASER_TARGET = false;
		while(!this.CREAKED_CHAIR && !this.HIT_ERASER_TARGET){yield return null;}
		CAN_LEAN = false;
		StopCoroutine("NormalControls");
		yield return StartCoroutine(TeacherTalks("53-speech4", 53, "How...DARE...you!!!")); // "53-speech4" is being used here because it sounds angrier than the "52-speech3"!
		// Catching is restored before the campaign moves to the next level.
		GameTesting.m.CAN_BE_CAUGHT_LOOKING = true;
		LINKER.m._CAMPAIGN.NextCampaignLevel(true);
	}
	/// <summary>
	/// Turns on a fixed subset of desks: SoloDesk turns all off, UncomfortablyClose only 4,
	/// LeanTraining only 1, and CompassArrangement 0–3 with 4 off. Any other name changes nothing.
	/// </summary>
	private void ChangeDeskArrangements(string new_desk_arrangement){
		switch(new_desk_arrangement){
			case "SoloDesk":
				for (int i=0; i< this.m_StudentDesks.Length; i++){
					TurnOffStudentDesk(i);
				}
				break;
			case "UncomfortablyClose":
				for( int i=0; i<4; i++){
					TurnOffStudentDesk(i);
				}
				TurnOnStudentDesk(4);
				break;
			case "LeanTraining":
				for (int i=0; i< this.m_StudentDesks.Length; i++){
					if(i==1){continue;}
					TurnOffStudentDesk(i);
				}
				TurnOnStudentDesk(1);
				break;
			case "CompassArrangement":
				TurnOffStudentDesk(4);
				for( int i=0; i<4; i++){
					TurnOnStudentDesk(i);
				}
				break;
		}
	}
	private void TurnOffStudentDesk(int index){
		this.m_StudentDesks[index].gameObject.SetActive(false);
	}
	private void TurnOnStudentDesk(int index){
		this.m_StudentDesks[index].gameObject.SetActive(true);
		// A desk turned back on has its student animation reset to idle.
		this.m_StudentDesks[index].Student_Animation.ResetToIdle(0.0f);
	}

	IEnumerator TeacherWalksForward(){
		string[] move_points = new string[1] {"ForwardMovePoint"};
		m_Teacher.AnimateWalk();
		Vector3 start_position = this.Rear_Move_Point.position;
		Vector3 end_position = this.Forward_Move_Point.position;
		float movement_time = 0.0f;
		// Mathf.Min clamps the parameter to exactly 1.0, so this equality test does end the loop.
		while(movement_time!=1.0f){
			m_Teacher.Move_This_Transform.position = Vector3.Lerp(start_position, end_position, movement_time);   
			movement_time = Mathf.Min(1.0f,movement_time+Time.deltaTime/Teacher_Speed);
			yield return null;
		}
	}
	/// <summary>
	/// Reverse of TeacherWalksForward, with the same timing.
	/// </summary>
	IEnumerator TeacherWalksAway(){
		string[] move_points = new string[1] {"RearMovePoint"};
		m_Teacher.AnimateWalk();
		Vector3 start_position = this.Forward_Move_Point.position;
		Vector3 end_position = this.Rear_Move_Point.position;
		float movement_time = 0.0f;
		while(movement_time!=1.0){
			m_Teacher.Move_This_Transform.position = Vector3.Lerp(start_position, end_position, movement_time);   
			movement_time = Mathf.Min(1.0f,movement_time+Time.deltaTime/Teacher_Speed);
			yield return null;
		}
	}
	IEnumerator TeacherWalksFromBack(){
		string[] move_points = new string[1] {"ForwardMovePoint"};
		m_Teacher.AnimateWalk();
		Vector3 start_position = this.From_Back_Rear.position;
		Vector3 end_position   = this.From_Back_Front.position;
		// Turns are started without waiting on them. The first runs during the walk, and the final
		// one is still running when this coroutine returns.
		StartCoroutine(m_Teacher.TurnToLookAt(Vector3.forward, 10.0f, false));
		float movement_time = 0.0f;
		while(movement_time != 1.0f){
			m_Teacher.Move_This_Transform.position = Vector3.Lerp(start_position, end_position, movement_time);   
			movement_time = Mathf.Min(1.0f,movement_time+Time.deltaTime/Teacher_Speed);
			yield return null;	
		}
		StartCoroutine(m_Teacher.TurnToLookAt(Vector3.back, 4.0f, false));	
	}
	/// <summary>
	/// Shows the bubble text, plays the audio clip named animation_name and triggers animation
	/// animation_index on the teacher.
	/// </summary>
	IEnumerator TeacherTalks(string animation_name, int animation_index, string display_text, bool FINAL=true){
		m_TeacherSpeaks.DisplayBubbleText(string.Empty, display_text);
		LINKER.m._AUDIO.PlayAudioOneShot(animation_name, this.transform.position);
		m_Teacher.AnimateOnce(animation_index);
		// Waits while layer 0's clip name starts with "{i}", then until it starts with it again,
		// so exactly one pass of the triggered clip is covered. Layer 0 must always report at
		// least one clip, or the [0] index fails.
		while(m_Teacher.m_Animator.GetCurrentAnimatorClipInfo(0)[0].clip.name.StartsWith("{i}")){yield return null;}
		while(!m_Teacher.m_Animator.GetCurrentAnimatorClipInfo(0)[0].clip.name.StartsWith("{i}")){yield return null;}
		// Once the text has finished changing, the bubble is hidden, but only when FINAL is true.
		m_TeacherSpeaks.HideText(false);
		while(m_TeacherSpeaks.CHANGING_TEXT){yield return null;}
		if(FINAL){m_TeacherSpeaks.HideBubble();}
	}
	private void ChangePages(Material new_material, string correct_answer){
		Sheet_Renderer.Swap(false); //false for not flipping pages.
		Sheet_Renderer.SetSheetRendererMaterial(new_material, correct_answer);
		// The answer is stored in the Other_Index slot, while Start later reads the Current_Index
		// slot once DONE is set.
		Sheet_Renderer.Correct_Answer[Sheet_Renderer.Other_Index] = correct_answer;
	}

	/// <summary>
	/// Handles at most one input per frame, with priority SUBMIT, then right, left, up, down.
	/// </summary>
	IEnumerator NormalControls(){
		while(true){
			CanUsePencils = true;
			if(m_ConvertInput.SUBMIT){
				// Submitting the expected letter toggles the answer: if it is already stored it is
				// erased, otherwise it is written. Any other letter does nothing.
				if(CurrentAnswer == selection && m_ConvertInput.SUBMIT){
					if(Sheet_Renderer.Correct_Answer[Sheet_Renderer.Current_Index] == CurrentAnswer){
						Sheet_Renderer.SetCurrentAnswer(string.Empty);
						Sheet_Renderer.Correct_Answer[Sheet_Renderer.Current_Index] = string.Empty;
						LINKER.m._AUDIO.PlayAudioOneShot("PencilSelfErase",this.transform.position);
					}else{
						Sheet_Renderer.SetCurrentAnswer(CurrentAnswer);
						Sheet_Renderer.Correct_Answer[Sheet_Renderer.Current_Index] = CurrentAnswer;
						LINKER.m._AUDIO.PlayAudioOneShot("PencilSelfScribble",this.transform.position);
					}
				}
			}else if(m_ConvertInput.CURSOR_RIGHT){
				if(selection == "a"){
					selection = "b";
				}else if(selection == "c"){
					selection = "d";
				}
				m_Pencils.SetPencil(selection);
			}else if(m_ConvertInput.CURSOR_LEFT){
				if(selection == "b"){
					selection = "a";
				}else if(selection == "d"){
					selection = "c";
				}
				m_Pencils.SetPencil(selection);
			}else if(m_ConvertInput.CURSOR_UP){
				if(selection == "c"){
					selection = "a";
				}else if(selection == "d"){
					selection = "b";
				}
				m_Pencils.SetPencil(selection);
			}else if(m_ConvertInput.CURSOR_DOWN){
				if(selection == "a"){
					selection = "c";
				}else if(selection == "b"){
					selection = "d";
				}
				m_Pencils.SetPencil(selection);
			}
			yield return null;
		}
	}
	/// <summary>
	/// Lean input x pushes along -Cross(forward, up), which is the right-hand side: forward (0,0,1)
	/// gives (1,0,0). Input z pushes along forward, and each is clamped to ±10.
	/// </summary>
	IEnumerator LeanControls(){
		Vector3 Forward_Direction = this.Faux_Camera_Transform.forward;
		float Lean_Magnitude = 0.0f;
		float Previous_Lean = 0.0f;
		float smooth = 2.0f;
		while(true){
			if(CAN_LEAN){
				float max_smash = 10.0f;
				// A variable to apply our Normal/direction of away from center to the camera.
				Vector3 Push_Direction = Vector3.zero;
				Push_Direction += Mathf.Clamp(m_ConvertInput.CHARACTER_LEAN.x, -max_smash, max_smash) *
					( - Vector3.Cross(Forward_Direction, Vector3.up))
				 + Mathf.Clamp(m_ConvertInput.CHARACTER_LEAN.z, -max_smash, max_smash) * Forward_Direction;
				// Eases toward the target by deltaTime×2 per frame; at 60 fps the offset covers a
				// thirtieth of the gap in one frame.
				Faux_Camera_Transform.position = Vector3.Lerp(Faux_Camera_Transform.position, Push_Direction, Time.deltaTime * smooth);
				Lean_Magnitude = Faux_Camera_Transform.position.magnitude;
				// The creak fires only when the offset's distance from the origin crosses the
				// configured threshold upward, because the previous value must be at or below it.
				if(Previous_Lean <= CFF.m.F("maximum_lean_value_before_creak") && 
					Lean_Magnitude > CFF.m.F("maximum_lean_value_before_creak")){
						LINKER.m._AUDIO.PlayAudioOneShot("ChairCreak", Vector3.zero);
						this.CREAKED_CHAIR = true;
					}
				Previous_Lean = Lean_Magnitude;
			}else{
				// Lerp with t 1 returns the end value, so while leaning is off the offset snaps
				// straight to zero.
				Faux_Camera_Transform.position = Vector3.Lerp(this.transform.position, Vector3.zero, 1.0f);
			}
			// The camera takes the offset every frame, whether or not leaning is allowed.
			LINKER.m._CAMERAS.SetCameraPosition(Faux_Camera_Transform.position);
			yield return null;
		}
	}
	/// <summary>
	/// Repeats the LeanControls logic with an added empty SUBMIT check, so a change to one needs to
	/// be copied to the other.
	/// </summary>
	IEnumerator LeanControlsWithEraser(){
		Vector3 Forward_Direction = this.Faux_Camera_Transform.forward;
		float Lean_Magnitude = 0.0f;
		float Previous_Lean = 0.0f;
		float smooth = 2.0f;
		while(true){
			if(CAN_LEAN){
				float max_smash = 10.0f;
				// A variable to apply our Normal/direction of away from center to the camera.
				Vector3 Push_Direction = Vector3.zero;
				Push_Direction += Mathf.Clamp(m_ConvertInput.CHARACTER_LEAN.x, -max_smash, max_smash) *
					( - Vector3.Cross(Forward_Direction, Vector3.up))
				 + Mathf.Clamp(m_ConvertInput.CHARACTER_LEAN.z, -max_smash, max_smash) * Forward_Direction;
				Faux_Camera_Transform.position = Vector3.Lerp(Faux_Camera_Transform.position, Push_Direction, Time.deltaTime * smooth);
				Lean_Magnitude = Faux_Camera_Transform.position.magnitude;
				if(Previous_Lean <= CFF.m.F("maximum_lean_value_before_creak") && 
					Lean_Magnitude > CFF.m.F("maximum_lean_value_before_creak")){
						LINKER.m._AUDIO.PlayAudioOneShot("ChairCreak", Vector3.zero);
						this.CREAKED_CHAIR = true;
					}
				Previous_Lean = Lean_Magnitude;
			}else{
				Faux_Camera_Transform.position = Vector3.Lerp(this.transform.position, Vector3.zero, 1.0f);
			}
			LINKER.m._CAMERAS.SetCameraPosition(Faux_Camera_Transform.position);
			if(m_ConvertInput.SUBMIT){
				
			}
			yield return null;
		}
	}
	IEnumerator WaitForTeacher(){
		while(true){
			// Every frame the sheet shows the WaitForTeacher material at the shared Frame_Index,
			// which animates the sheet until the coroutine is stopped by name.
			Sheet_Renderer.SetSheetRendererMaterial(LINKER.m._MATERIALS.WaitForTeacher[LINKER.m.Frame_Index], string.Empty);
			yield return null;
		}
	}
}
