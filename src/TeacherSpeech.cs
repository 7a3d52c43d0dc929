/*
 * Holds speech state flags, a lookup from speech and board keys to AudioLogic entries, a check for
 * lines made only of spaces and line breaks, and default speech and chalkboard directions.
 */
using System.Collections; using System.Collections.Generic; using UnityEngine; 

	public class TeacherSpeech : AIComponent {
		public TeacherSpeaks m_TeacherSpeaks;
		[HideInInspector]
		public bool SPEECH_COMPLETED, CURRENTLY_IN_SPEECH, CONTINUE_SPEECH, CHECK_QUESTIONS_DONE, SKIP_SPEECH, CHECK_SKIP_SPEECH;
		public Dictionary<string, AudioLogic> Audio_Logic;
		private void Start()
        {
			// Built in Start, so the dictionary is null until Unity has run Start on this
			// component; the three fill keys share one entry name.
			Audio_Logic = new Dictionary<string, AudioLogic>();
			Audio_Logic.Add("40_fillX1", new AudioLogic("TeacherWritingBoard", 0));
			Audio_Logic.Add("42_fillX2", new AudioLogic("TeacherWritingBoard", 0));
			Audio_Logic.Add("43_fillX3", new AudioLogic("TeacherWritingBoard", 0));
			Audio_Logic.Add("20_calmClass", new AudioLogic("TeacherCalmDown", 0));

			Audio_Logic.Add("50_speech1", new AudioLogic("50-speech1", 0));
			Audio_Logic.Add("51_speech2", new AudioLogic("51-speech2", 0));
			Audio_Logic.Add("52_speech3", new AudioLogic("52-speech3", 0));
			Audio_Logic.Add("53_speech4", new AudioLogic("53-speech4", 0));
			Audio_Logic.Add("54_speech5", new AudioLogic("54-speech5", 0));
			Audio_Logic.Add("55_speech6", new AudioLogic("55-speech6", 0));
		}
		/// <summary>
		/// Returns true for an empty string and for any string made only of spaces, \n or \r; a tab
		/// or any other character makes it false.
		/// </summary>
		protected bool LineOfWhiteSpaceOrCarriageReturn(string s)
		{
			foreach (char c in s)
			{
				if (c != ' ' && c != '\n' && c != '\r' && c != System.Environment.NewLine[0])
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Defaults face opposite ways: speech toward -Z, the chalkboard toward +Z.
		/// </summary>
		public Vector3 Speech_Direction = -Vector3.forward;
		public Vector3 Chalkboard_Direction = Vector3.forward;
	}
