/*
 * Runs an automated soak test when GameTesting.m.RUN_CRASH_TEST is set. Start creates a session
 * GUID, launches RunCrashTest, and then loops forever, posting queued strings to the server's
 * crashlog page one at a time. RunCrashTest repeatedly loads a random level, waits until play
 * begins, and runs EndQuiz, which feeds scripted presses to the level's input converter.
 * RunCrashTest and PushQuestionToServer both append to Send_Messages, and Start drains that queue
 * in order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CrashTest : MonoBehaviour
{
	/// <summary>
	/// Awake assigns this, so it refers to the most recently awakened instance.
	/// </summary>
	public static CrashTest m        = null;
	public string URL = "http://www.quiz-server.example/";

	private string GUID;
	List<string> Send_Messages;
	private int MAX_LEVELS = 12;

	void Awake()
	{
		m = this;
	}

	// Use this for initialization
	IEnumerator Start ()
	{
		if (GameTesting.m.RUN_CRASH_TEST)
		{
			Send_Messages = new List<string>();
			
			// One GUID per run, sent as the guid parameter with every message.
			GUID = System.Guid.NewGuid().ToString();
			StartCoroutine("RunCrashTest");
			
			do
			{
				if (Send_Messages.Count > 0)
				{
					// The message is removed before the request is awaited, so each one is sent
					// once; a failed request is only logged.
					WWW www_send = new WWW(URL + "crashlog.php?guid=" + GUID + "&message=" + WWW.EscapeURL(Send_Messages[0]));
					Send_Messages.RemoveAt(0);
					yield return www_send;
					Debug.Log(www_send.error + " " + www_send.text);
				}
				else
				{
					yield return null;
				}
			} while (true);
		}
	}

	public IEnumerator RunCrashTest()
	{
		do
		{
			while (LINKER.m.WAIT_FOR_LEVEL)
				yield return null;

			yield return new WaitForSeconds(6);

			// Unity's int Random.Range excludes the upper bound, so with MAX_LEVELS at 12 this
			// picks a level from 1 to 11.
			int random_level = Random.Range(1,MAX_LEVELS);
			Debug.Log(random_level);

			LINKER.m.Current_Level_Index = random_level;

			Send_Messages.Add("level " + LINKER.m.Current_Level_Index);
			LINKER.m.LoadLevel(string.Empty, false);
			
			while (LINKER.m.WAIT_FOR_LEVEL)
				yield return null;
			
			while (LINKER.m._GAMELEVEL.Menu_Index != GameStates.PLAYING)
				yield return null;

			yield return StartCoroutine("EndQuiz");
		} while (true);
	}

	private IEnumerator EndQuiz()
	{
		while (LINKER.m._GAMELEVEL.WAITING_FOR_SWAP)
			yield return null;
		
		yield return new WaitForSeconds(2);

		// Each DEBUG_ flag counts as one press for m_ConvertInput. The one-frame yield and the
		// waits on WAITING_FOR_SWAP let the level react before the next press.
		LINKER.m._GAMELEVEL.m_ConvertInput.DEBUG_PAGE_LEFT = true;
		
		yield return null;

		while (LINKER.m._GAMELEVEL.WAITING_FOR_SWAP)
			yield return null;
		
		yield return new WaitForSeconds(2);
		
		LINKER.m._GAMELEVEL.m_ConvertInput.DEBUG_SUBMIT = true;
		
		yield return null;
		while (LINKER.m._GAMELEVEL.WAITING_FOR_SWAP)
			yield return null;
		
		yield return new WaitForSeconds(2);

		LINKER.m._GAMELEVEL.m_ConvertInput.DEBUG_CURSOR_RIGHT = true;

		yield return null;

		yield return new WaitForSeconds(2);
		
		LINKER.m._GAMELEVEL.m_ConvertInput.DEBUG_SUBMIT = true;

		yield return null;

		while (LINKER.m._GAMELEVEL.WAITING_FOR_SWAP)
			yield return null;

		yield return new WaitForSeconds(3);
		
		LINKER.m._GAMELEVEL.m_ConvertInput.DEBUG_SUBMIT = true;
		
		yield return null;
		
	}

	public void PushQuestionToServer(string question_info)
	{
		// The list is created here as well, because this can be called before Start or while the
		// crash test is off. When the test is off, messages queue up but nothing sends them.
		if (Send_Messages == null)
			Send_Messages = new List<string>();

		Send_Messages.Add(question_info);
	}
}
