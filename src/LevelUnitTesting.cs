/*
 * Runs a scripted classroom test, started or restarted by holding Space and pressing Q while a
 * game is in progress. In order: a random student raises a hand, another is hit by an eraser and
 * warned, the player hits a stationary object, and the teacher disciplines the player several
 * times. Most steps start a classroom behaviour, then wait for its flag to go true and back to
 * false. The second half overlaps behaviours using short fixed waits instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelUnitTesting : MonoBehaviour
{
	/// <summary>
	/// Holds the student chosen by the current step; each random pick reassigns it.
	/// </summary>
	public DolphinStudent m_DolphinStudent;

	void Awake()
	{
	}
	
	IEnumerator StartUnitTest()
	{
		Debug.Log("+++++++++++++++++++++++++++++++++++++++++++++++");
		Debug.Log("              Starting Unit Test               ");
		Debug.Log("+++++++++++++++++++++++++++++++++++++++++++++++");
		
		//---------
		//-- Randomly select student to help
		//---------

		List<string> key_list = new List<string>(LINKER.m._GAMELEVEL.Students.Keys);
		// The keys are copied once and reused for every later pick. The int Random.Range yields 0
		// to Count - 1, so the same student can come up twice; at least one student is required.
		string random_key = key_list[Random.Range(0, key_list.Count)];
		m_DolphinStudent = LINKER.m._GAMELEVEL.Students[random_key];

		LINKER.m._GAMELEVEL.Current_Classroom.AddStudentNeedsHelp(m_DolphinStudent);

		// After queuing the student by hand, the next-help time is set to Time.time plus
		// RANDOMIZER's value drawn between 15000 and 20000.
		LINKER.m._GAMELEVEL.Current_Classroom.TimeHelpNextStudent = Time.time + RANDOMIZER.m.GetRandomFloat(15000, 20000);
		
		m_DolphinStudent.Student_Animation.HoldHandUp("left");
		Debug.Log("Random student set to help");

		// Waiting for HELPING to turn on and then off covers the whole help visit. The anger, calm
		// and discipline steps below use the same on-then-off pattern.
		while (!LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherHelp.HELPING)
		{
			yield return null;
		}
		Debug.Log("Now helping student.");
		
		while (LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherHelp.HELPING)
		{
			yield return null;
		}
		Debug.Log("No longer helping.");

		//---------
		//-- Randomly select other student to be hit with eraser
		//---------

		yield return new WaitForSeconds(5);
		Debug.Log("--Now student will get hit");
		random_key = key_list[Random.Range(0, key_list.Count)];
		m_DolphinStudent = LINKER.m._GAMELEVEL.Students[random_key];

		if (m_DolphinStudent != null)
		{
			m_DolphinStudent.Student_Animation.HitByEraser();
		}
		Debug.Log("I hit a student " + m_DolphinStudent.transform.gameObject.name);
		

		
		//---------
		//-- Now make teacher warn student
		//---------

		if (LINKER.m._GAMELEVEL != null)
		{
			// The student is passed to the classroom by its GameObject name.
			LINKER.m._GAMELEVEL.Current_Classroom.GetAngryAtStudent(m_DolphinStudent.transform.gameObject.name);
		}
		
		
		while (!LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherDiscipline.TEACHER_IS_ANGRY)
		{
			yield return null;
		}
		Debug.Log("Getting angry at student.");
		
		while (LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherDiscipline.TEACHER_IS_ANGRY)
		{
			yield return null;
		}
		Debug.Log("No longer angry.");

		//---------
		//-- Have player hit object with eraser
		//---------

		yield return new WaitForSeconds(5);

		Debug.Log("Choosing Eraser target");
		// Targets are gathered from the whole scene. The loop below redraws until it finds one
		// that is neither student nor teacher, so at least one such target must exist or it never
		// ends.
		EraserTarget[] Eraser_Targets = FindObjectsOfType<EraserTarget>();
		EraserTarget stationary_object_eraser_target = Eraser_Targets[Random.Range(0, Eraser_Targets.Length)];
		while (stationary_object_eraser_target.IS_STUDENT || stationary_object_eraser_target.IS_TEACHER)
		{
			stationary_object_eraser_target = Eraser_Targets[Random.Range(0, Eraser_Targets.Length)];
		}
		// The hit is reported as coming from the player's current position.
		stationary_object_eraser_target.GotHit(LINKER.m._GAMELEVEL.Player_Character.transform.position);
		Debug.Log("Hit eraser target " + stationary_object_eraser_target.name);
		
		//---------
		//-- It shouldn't matter, but make the teacher calm down first
		//---------
		
		
		while (!LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherCalm.CALMING_DOWN)
		{
			yield return null;
		}
		Debug.Log("Calming down");
		
		while (LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherCalm.CALMING_DOWN)
		{
			yield return null;
		}
		Debug.Log("Done calming down");

		//---------
		//-- See if can player can can discipline position
		//---------
		yield return new WaitForSeconds(5);
		Debug.Log("Teacher getting angry at player.");
		// Each time the teacher is aimed at the player, pathfinding stops first. The test then
		// waits on TEACHER_DISCIPLINING rather than TEACHER_IS_ANGRY.
		LINKER.m._GAMELEVEL.Current_Classroom.StopPathfinding();
		LINKER.m._GAMELEVEL.Current_Classroom.GetAngryAtStudent(LINKER.m._GAMELEVEL.Player_Position);

		while (!LINKER.m._GAMELEVEL.Current_Classroom.TEACHER_DISCIPLINING)
			yield return null;

		while (LINKER.m._GAMELEVEL.Current_Classroom.TEACHER_DISCIPLINING)
			yield return null;

		Debug.Log("Done disciplining player.");
		Debug.Log("Resetting player marks to continue testing.");
		// Mark box 0 is hidden after each discipline of the player; the log calls this resetting
		// the player's marks.
		LINKER.m._GAMELEVEL.Current_Classroom.Mark_Boxes.HideMark(0);
		
		//---------
		//-- Now have student get help
		//---------
		
		yield return new WaitForSeconds(5);
		
		//---------
		//-- Randomly select student to help
		//---------
		
		random_key = key_list[Random.Range(0, key_list.Count)];
		m_DolphinStudent = LINKER.m._GAMELEVEL.Students[random_key];
		
		// Unlike the first help request, this one is not waited on. The teacher is sent at the
		// player two seconds after the hand goes up.
		LINKER.m._GAMELEVEL.Current_Classroom.AddStudentNeedsHelp(m_DolphinStudent);
		
		LINKER.m._GAMELEVEL.Current_Classroom.TimeHelpNextStudent = Time.time + RANDOMIZER.m.GetRandomFloat(15000, 20000);

		m_DolphinStudent.Student_Animation.HoldHandUp("left");
		Debug.Log("Random student set to help");
		
		//---------
		//-- Have teacher discipline player
		//---------
		
		yield return new WaitForSeconds(2);

		Debug.Log("Teacher getting angry at player.");
		LINKER.m._GAMELEVEL.Current_Classroom.StopPathfinding();
		LINKER.m._GAMELEVEL.Current_Classroom.GetAngryAtStudent(LINKER.m._GAMELEVEL.Player_Position);

		while (!LINKER.m._GAMELEVEL.Current_Classroom.TEACHER_DISCIPLINING)
			yield return null;
		
		while (LINKER.m._GAMELEVEL.Current_Classroom.TEACHER_DISCIPLINING)
			yield return null;
		
		Debug.Log("Done disciplining player.");
		Debug.Log("Resetting player marks to continue testing.");
		LINKER.m._GAMELEVEL.Current_Classroom.Mark_Boxes.HideMark(0);


		yield return new WaitForSeconds(5);
		Debug.Log("--Now student will get hit");
		
		//---------
		//-- Randomly select other student to be hit with eraser
		//---------
		
		random_key = key_list[Random.Range(0, key_list.Count)];
		m_DolphinStudent = LINKER.m._GAMELEVEL.Students[random_key];
		
		if (m_DolphinStudent != null)
		{
			m_DolphinStudent.Student_Animation.HitByEraser();
		}
		Debug.Log("I hit a student " + m_DolphinStudent.transform.gameObject.name);
		
		
		
		//---------
		//-- Now make teacher warn student
		//---------
		
		if (LINKER.m._GAMELEVEL != null)
		{
			// This warning is not awaited; two seconds later the player is targeted instead.
			LINKER.m._GAMELEVEL.Current_Classroom.GetAngryAtStudent(m_DolphinStudent.transform.gameObject.name);
		}

		//---------
		//-- Have teacher discipline player
		//---------

		yield return new WaitForSeconds(2);

		Debug.Log("Teacher getting angry at player.");
		LINKER.m._GAMELEVEL.Current_Classroom.StopPathfinding();
		LINKER.m._GAMELEVEL.Current_Classroom.GetAngryAtStudent(LINKER.m._GAMELEVEL.Player_Position);
		
		while (!LINKER.m._GAMELEVEL.Current_Classroom.TEACHER_DISCIPLINING)
			yield return null;
		
		while (LINKER.m._GAMELEVEL.Current_Classroom.TEACHER_DISCIPLINING)
			yield return null;
		
		Debug.Log("Done disciplining player.");
		Debug.Log("Resetting player marks to continue testing.");
		LINKER.m._GAMELEVEL.Current_Classroom.Mark_Boxes.HideMark(0);
		
		//---------
		//-- Now have player hit object with eraser
		//---------
		
		yield return new WaitForSeconds(5);

		Debug.Log("Choosing new Eraser target");
		// The target array found earlier is reused, so targets created since then are never
		// chosen.
		stationary_object_eraser_target = Eraser_Targets[Random.Range(0, Eraser_Targets.Length)];
		while (stationary_object_eraser_target.IS_STUDENT || stationary_object_eraser_target.IS_TEACHER)
		{
			stationary_object_eraser_target = Eraser_Targets[Random.Range(0, Eraser_Targets.Length)];
		}
		stationary_object_eraser_target.GotHit(LINKER.m._GAMELEVEL.Player_Character.transform.position);
		Debug.Log("Hit eraser target " + stationary_object_eraser_target.name);
		
		//---------
		//-- Have teacher discipline player
		//---------
		
		yield return new WaitForSeconds(2);
		
		Debug.Log("Teacher getting angry at player.");
		LINKER.m._GAMELEVEL.Current_Classroom.StopPathfinding();
		LINKER.m._GAMELEVEL.Current_Classroom.GetAngryAtStudent(LINKER.m._GAMELEVEL.Player_Position);
		
		while (!LINKER.m._GAMELEVEL.Current_Classroom.TEACHER_DISCIPLINING)
			yield return null;
		
		while (LINKER.m._GAMELEVEL.Current_Classroom.TEACHER_DISCIPLINING)
			yield return null;

		Debug.Log("Done disciplining player.");
		Debug.Log("Resetting player marks to continue testing.");
		LINKER.m._GAMELEVEL.Current_Classroom.Mark_Boxes.HideMark(0);
		
		yield return new WaitForSeconds(5);
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKey(KeyCode.Space) && Input.GetKeyDown(KeyCode.Q) && LINKER.m._GAMELEVEL.Current_Classroom.GAME_IN_PROGRESS)
		{
			// Stopping by name ends any run still in progress, so Space+Q always restarts the
			// sequence from its beginning.
			StopCoroutine("StartUnitTest");
			StartCoroutine("StartUnitTest");
		}
	}
}
