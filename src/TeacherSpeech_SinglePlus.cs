/*
 * Runs a scripted classroom speech read from a text file. Teachers register through
 * StartComponent; once as many have arrived as the classroom has teachers, the current teacher is
 * sent to the chalkboard point. Its arrival in CheckDestination starts LoadSpeech, which reads
 * blocks separated by "-" lines and carries out each one as speech, a move, a look, an animation
 * or a command. A move step pauses the script until the next arrival sets CONTINUE_SPEECH. Update
 * arms skipping after questions are ready; after that, Submit sets SKIP_SPEECH, which turns most
 * steps into no-ops while commands such as TeacherStartsQuiz still run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TeacherSpeech_SinglePlus : TeacherSpeech
{
	// AUDIO OPTIONS
	// "50_speech1",
	// "51_speech2",
	// "52_speech3",
	// "53_speech4",

	public List<BasicTeacher> Teachers_Waiting;
	/// <summary>
	/// Optional; every use is null-checked.
	/// </summary>
	public QuadSwimBehaviour m_QuadSwimBehaviour;
	/// <summary>
	/// Holds the speaker of the last processed line. A lookup runs only when the name changes, and
	/// a name with no matching teacher still labels the bubbles while m_Teach stays the same.
	/// </summary>
	private string Last_Teacher_Name = string.Empty;

	/// <summary>
	/// Movement starts when the waiting count reaches the classroom's teacher count, and every call
	/// after that also passes the test.
	/// </summary>
	public override void StartComponent(BasicTeacher basic_teacher)
	{
		Teachers_Waiting.Add(basic_teacher);

		// SPEECH IS READY
		if (Teachers_Waiting.Count >= LINKER.m._GAMELEVEL.Current_Classroom.Active_TC.m_Teachers.Length)
		{
			Debug.Log("Teachers are ready to give the speech! moving " + m_Teach.Teacher_ID);
			m_Teach.BeginMovement(new string[] { m_Teach.Chalkboard_Move_Point });
		}
	}

	public override void ResetComponent()
	{
		SPEECH_COMPLETED = false;
		CHECK_QUESTIONS_DONE = false;
		CHECK_SKIP_SPEECH = false;
		SKIP_SPEECH = false;

		if (m_QuadSwimBehaviour != null)
		{
			m_QuadSwimBehaviour.ResetComponent();
		}
	}

	/// <summary>
	/// Only m_Teach's arrivals count. During a speech an arrival releases a pending move step;
	/// otherwise the first arrival starts the speech, and any arrival after completion returns
	/// false.
	/// </summary>
	public override bool CheckDestination(BasicTeacher basic_teacher)
	{
		if (basic_teacher != m_Teach)
		{
			return false;
		}

		if (CURRENTLY_IN_SPEECH)
		{
			CONTINUE_SPEECH = true;
		}
		else
		{
			if (SPEECH_COMPLETED)
			{
				return false;
			}

			CURRENTLY_IN_SPEECH = true;
			SKIP_SPEECH = false;

			StartCoroutine(LoadSpeech(m_Teach.Teacher_Name, LINKER.m.Current_Level_Index));
		}

		return true;
	}

	public BasicTeacher FindTeacherByName(string teacher_name)
	{
		foreach (BasicTeacher teach in LINKER.m._GAMELEVEL.Current_Classroom.Active_TC.m_Teachers)
		{
			if (teach.Teacher_Name == teacher_name)
			{
				return teach;
			}
		}

		return null;
	}

	/// <summary>
	/// Script format: a single line of the form "Name Type Arg [Arg…]" followed by a line holding
	/// only "-".
	/// </summary>
	private IEnumerator LoadSpeech(string teacher_name, int level_id)
	{
		String speechPath = "Speeches/MainSpeech_" + level_id + ".txt";
		yield return StartCoroutine(ReadFromFile.m.ReadAllLines(speechPath));

		// The result is read only after the read coroutine has finished, and null means the file
		// was not found.
		if (ReadFromFile.m.GetAllLinesResult() == null)
		{
			Debug.LogError(speechPath + " no speech found, checking fallback");

			speechPath = "Speeches/Fallback/MainSpeech_" + teacher_name + ".txt";
			yield return StartCoroutine(ReadFromFile.m.ReadAllLines(speechPath));

			if (ReadFromFile.m.GetAllLinesResult() == null)
			{
				Debug.LogError(speechPath + " no speech found");
				yield break;
			}
		}

		string[] split_data = ReadFromFile.m.GetAllLinesResult();
		List<string> lines_for_finder = new List<string>();
		// Example: "T1 S Hello there" then "-" splits into four tokens, and the bubble shows
		// "Hello there" under T1. A block with any number of lines other than one logs an error,
		// and lines after the last "-" are never run.
		foreach (string line in split_data)
		{
			if (line == "-")
			{
				// PROCESS LINE

				if (lines_for_finder.Count == 1)
				{
					string[] finder_split = lines_for_finder[0].Split(" "[0]);
					if (finder_split.Length >= 3)
					{
						// CHANGE TEACHERS
						if (Last_Teacher_Name != finder_split[0])
						{
							Last_Teacher_Name = finder_split[0];
							BasicTeacher teacher_found = FindTeacherByName(finder_split[0]);
							if (teacher_found != null)
							{
								m_Teach = teacher_found;
							}
						}

						string movement_type = finder_split[1];

						switch (movement_type)
						{
						// SPEECH
						case "S":
							if (!SKIP_SPEECH)
							{
								// IndexOf finds the first " S " in the line, and the offset 3
								// skips past it to the spoken text.
								int first_space_index = lines_for_finder[0].IndexOf(" S ");
								m_TeacherSpeaks.DisplayBubbleText(Last_Teacher_Name, lines_for_finder[0].Substring(first_space_index + 3));
							}
							break;

						// MOVE
						case "M":
							if (!SKIP_SPEECH)
							{
								// No move is made if the teacher is already at the target.
								// Otherwise the script polls each frame until CheckDestination
								// reports the arrival.
								if (m_Teach.Current_Move_Point.name != finder_split[2])
								{
									m_Teach.PATHING_TO_DESTINATION = false;
									m_Teach.BeginMovement(new string[] { finder_split[2] });

									CONTINUE_SPEECH = false;
									while (!CONTINUE_SPEECH)
									{
										yield return null;
									}
								}
							}
							break;

						// LOOK
						case "L":
							if (!SKIP_SPEECH)
							{
								// The argument must be three comma-separated numbers with no
								// spaces, such as "0,0,1"; a part that fails to parse stays 0.
								String[] look_split = finder_split[2].Split(","[0]);
								Vector3 look_vector = Vector3.zero;
								float.TryParse(look_split[0], out look_vector.x);
								float.TryParse(look_split[1], out look_vector.y);
								float.TryParse(look_split[2], out look_vector.z);

								yield return StartCoroutine(m_Teach.TurnToLookAt(look_vector.normalized, 4.0f, false));
							}
							break;

						// LOOP ANIMATION
						case "A":
							if (!SKIP_SPEECH)
							{
								// The number before the first "_" is the animation index, so
								// "52_speech3" becomes 52. The two loops wait while the current
								// clip name starts with "{i}", then until it does again, covering
								// one full change away and back.
								string clip_index = finder_split[2];
								if (clip_index == "RandomSpeech")
								{
									string[] random_speech = { "50_speech1", "51_speech2", "52_speech3", "53_speech4" };
									int random_index = UnityEngine.Random.Range(0, random_speech.Length);
									clip_index = random_speech[random_index];
								}

								if (Audio_Logic.ContainsKey(clip_index))
								{
									LINKER.m._AUDIO.PlayAudioOneShot(Audio_Logic[clip_index].Clip_Name, this.transform.position);
								}

								String[] recheck = clip_index.Split("_"[0]);
								float parse_index = 0;
								bool try_parse = float.TryParse(recheck[0], out parse_index);
								if (!try_parse)
								{
									Debug.LogError("UNABLE TO PARSE ANIMATION INDEX |" + recheck[0] + "|");
								}

								m_Teach.AnimateOnce(parse_index);
								while (m_Teach.m_Animator.GetCurrentAnimatorClipInfo(0)[0].clip.name.StartsWith("{i}") && !SKIP_SPEECH)
								{
									yield return null;
								}
								while (!m_Teach.m_Animator.GetCurrentAnimatorClipInfo(0)[0].clip.name.StartsWith("{i}") && !SKIP_SPEECH)
								{
									yield return null;
								}
							}
							break;

						// ANIMATE ANIMATION
						case "AD":
							if (!SKIP_SPEECH)
							{
								// Same audio and index parsing as "A", but without waiting for the
								// animation.
								string clip_index = finder_split[2];
								if (Audio_Logic.ContainsKey(clip_index))
								{
									LINKER.m._AUDIO.PlayAudioOneShot(Audio_Logic[clip_index].Clip_Name, this.transform.position);
								}

								String[] recheck = clip_index.Split("_"[0]);
								float parse_index = 0;
								bool try_parse = float.TryParse(recheck[0], out parse_index);
								if (!try_parse)
								{
									Debug.LogError("UNABLE TO PARSE ANIMATION INDEX |" + recheck[0] + "|");
								}

								m_Teach.AnimateOnce(parse_index);
							}
							break;

						// COMMANDS
						case "C":
							// Several commands ignore SKIP_SPEECH, so a skipped lecture still
							// reaches chatter changes, the skip flags, hover state and the quiz
							// start.
							String command = finder_split[2];
							switch (command)
							{
							// KEEP CLOSE ATTENTION TO THE CONDITIONS IN THIS BLOCK
							// THEY CURRENTLY WORK W/O THEM, BUT THEY MIGHT CAUSE PROBS
							case "HideText":
								if (!SKIP_SPEECH && !m_TeacherSpeaks.IsTextHidden())
								{
									while (m_TeacherSpeaks.WRITING_TEXT)
									{
										yield return null;
									}
									m_TeacherSpeaks.HideText(false);

									while (m_TeacherSpeaks.CHANGING_TEXT)
									{
										yield return null;
									}
									yield return new WaitForSeconds(0.25f);
								}
								break;

							// WAIT
							case "Wait":
								// Needs a fourth token, so "T1 C Wait 1.5" pauses for 1.5 seconds,
								// and an unparseable value adds no wait.
								if (!SKIP_SPEECH && finder_split.Length >= 4)
								{
									float wait_amount = 0;
									bool try_parse = float.TryParse(finder_split[3], out wait_amount);
									if (try_parse)
									{
										yield return new WaitForSeconds(wait_amount);
									}
								}
								break;

							// MAKE BOXES
							case "MakeBoxes":
								if (!SKIP_SPEECH)
								{
									// Animations 40, 41 and 42 are paired with boxes 0, 1 and 2,
									// each waiting for its clip to cycle; these waits do not check
									// SKIP_SPEECH.
									m_Teach.AnimateOnce(40);
									LINKER.m._GAMELEVEL.Current_Classroom.Mark_Boxes.MakeBox(0);
									while (m_Teach.m_Animator.GetCurrentAnimatorClipInfo(0)[0].clip.name.StartsWith("{i}"))
									{
										yield return null;
									}
									while (!m_Teach.m_Animator.GetCurrentAnimatorClipInfo(0)[0].clip.name.StartsWith("{i}"))
									{
										yield return null;
									}

									m_Teach.AnimateOnce(41);
									LINKER.m._GAMELEVEL.Current_Classroom.Mark_Boxes.MakeBox(1);
									while (m_Teach.m_Animator.GetCurrentAnimatorClipInfo(0)[0].clip.name.StartsWith("{i}"))
									{
										yield return null;
									}
									while (!m_Teach.m_Animator.GetCurrentAnimatorClipInfo(0)[0].clip.name.StartsWith("{i}"))
									{
										yield return null;
									}

									m_Teach.AnimateOnce(42);
									LINKER.m._GAMELEVEL.Current_Classroom.Mark_Boxes.MakeBox(2);
									while (m_Teach.m_Animator.GetCurrentAnimatorClipInfo(0)[0].clip.name.StartsWith("{i}"))
									{
										yield return null;
									}
									while (!m_Teach.m_Animator.GetCurrentAnimatorClipInfo(0)[0].clip.name.StartsWith("{i}"))
									{
										yield return null;
									}
								}
								break;

							case "StartChatter":
								LINKER.m._GAMELEVEL.Current_Classroom.StartChatter();
								break;

							case "StopChatter":
								LINKER.m._GAMELEVEL.Current_Classroom.StopChatter();
								break;

							// Arms CHECK_QUESTIONS_DONE, so Update allows skipping once the
							// questions are ready.
							case "OkToSkipLecture":
								SKIP_SPEECH = false;
								CHECK_SKIP_SPEECH = false;
								CHECK_QUESTIONS_DONE = true;
								m_TeacherSpeaks.TurnOnSkipToggle();
								break;

							case "SkipLecture":
								SKIP_SPEECH = false;
								CHECK_SKIP_SPEECH = false;
								break;

							case "TeacherStartsQuiz":
								CURRENTLY_IN_SPEECH = false;
								CHECK_SKIP_SPEECH = false;
								CHECK_QUESTIONS_DONE = false;
								// With SPEECH_COMPLETED set, CheckDestination returns false
								// afterwards and no second speech starts; every teacher is then
								// released to play from "Node8".
								SPEECH_COMPLETED = true;
								m_Teach.m_Animator.SetBool("Hovering", false);
								m_TeacherSpeaks.HideText(false);
								m_TeacherSpeaks.HideBubble();
								LINKER.m._GAMELEVEL.TeacherStartsQuiz();

								if (m_QuadSwimBehaviour != null)
								{
									m_QuadSwimBehaviour.StartComponent();
								}

								BasicTeacher[] allteach = m_TeacherController.m_Teachers;
								foreach (BasicTeacher teach in allteach)
								{
									teach.PLAYING = true;
									teach.PATHING_TO_DESTINATION = false;
									teach.ArrivedAtNewNode("Node8");
								}
								break;

							// Each hover command yields one frame after setting the animator flag.
							case "Hover":
								m_Teach.m_Animator.SetBool("Hovering", true);
								yield return null;
								break;

							case "Land":
								m_Teach.m_Animator.SetBool("Hovering", false);
								yield return null;
								break;
							}
							break;

						// PLAIN TEXT
						default:
							// An unknown type token displays the whole line, name included.
							if (!SKIP_SPEECH)
							{
								m_TeacherSpeaks.DisplayBubbleText(Last_Teacher_Name, lines_for_finder[0]);
							}
							break;
						}
					}
					else
					{
						Debug.LogError("GOT S 2");
					}
				}
				else
				{
					Debug.LogError("GOT S 3");
				}
				// A fresh buffer starts the next block.
				lines_for_finder = new List<string>();
			}
			else
			{
				lines_for_finder.Add(line);
			}
		}

		// Reached once every line is processed, whether or not the speech was skipped.
		m_TeacherSpeaks.TurnOffSkipToggle();
		yield break;
	}

	/// <summary>
	/// Skipping works in two stages: once questions are ready, skip checking turns on, and a Submit
	/// press then hides the text and sets SKIP_SPEECH.
	/// </summary>
	private void Update()
	{
		// WAIT FOR QUESTION TO BE READY
		if (CHECK_QUESTIONS_DONE && CreateQuestionTexture.m.Current_Questions_Ready)
		{
			CHECK_QUESTIONS_DONE = false;
			SKIP_SPEECH = false;
			CHECK_SKIP_SPEECH = true;
		}

		// PRESSED SKIP
		if (CHECK_SKIP_SPEECH && LINKER.m._GAMELEVEL.m_ConvertInput.SUBMIT)
		{
			m_TeacherSpeaks.TurnOffSkipToggle();
			m_TeacherSpeaks.HideText(true);
			SKIP_SPEECH = true;
			CHECK_SKIP_SPEECH = false;
		}
	}
}
