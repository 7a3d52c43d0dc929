/*
 * Polls a question server for this device every 30 seconds, or sooner when FORCE_CHECK is set.
 * Each round fetches a list of document numbers, requests each document, and appends every usable
 * one to m_Questions as a QuestionData. Server text is parsed by the shared utility's
 * STRING_TO_INT_ARRAY and STRING_TO_STRING_ARRAY. Each round appends again without checking for
 * questions already held.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A question, its four answer texts, and picture bytes that stay empty without a picture.
/// </summary>
public class QuestionData
{
	public string Question_Text;
	
	public string A_Text;
	public string B_Text;
	public string C_Text;
	public string D_Text;
	
	public byte[] PictureBytes;
}

public class LoadQuestionsFromServer : MonoBehaviour
{

	public string URL = "http://www.quiz-server.example/";

	public string UserIDNum;

	public int New_Question_Index;

	public List<QuestionData> m_Questions;

	bool FORCE_CHECK = false;

	void Awake()
	{
		// The device identifier is sent as id on every request.
		UserIDNum = SystemInfo.deviceUniqueIdentifier;
	}
	
	// Use this for initialization
	IEnumerator Start ()
	{
		do // Do Forever
		{
			int[] doc_index = new int[0];

			WWW www_getNums = new WWW(URL + "getnums.php?id=" + UserIDNum);
			yield return www_getNums;
			
			if (www_getNums.error != null)
			{
				Debug.Log(www_getNums.error);
			}
			else
			{
				Debug.Log("got text " + www_getNums.text);
				doc_index = LINKER.m._UTILITY.STRING_TO_INT_ARRAY(www_getNums.text);
				
				for (int i = 0; i < doc_index.Length; i++)
				{
					WWW www_getDocs = new WWW(URL + "getdoc.php?id=" + UserIDNum + "&num=" + doc_index[i]);
					yield return www_getDocs;
					
					if (www_getDocs.error != null)
					{
						Debug.Log(www_getDocs.error);
					}
					else
					{
						Debug.Log("got text " + www_getDocs.text);
						string[] doc_info = LINKER.m._UTILITY.STRING_TO_STRING_ARRAY(www_getDocs.text);

						// Fewer than five fields cannot fill the question and four answers, so the
						// document is skipped.
						if (doc_info.Length < 5)
						{
							continue;
						}

						byte[] picture_bytes = new byte[] {};

						// Exactly six fields triggers a second getdoc request, whose raw bytes
						// become the picture; if that request fails, the question is dropped. Any
						// other count of five or more gives a question without a picture.
						if (doc_info.Length == 6)
						{
							WWW www_getPic = new WWW(URL + "getdoc.php?id=" + UserIDNum + "&num=" + doc_index[i]);
							yield return www_getPic;
							
							if (www_getPic.error != null)
							{
								Debug.Log(www_getPic.error);
								continue;
							}
							else
							{
								picture_bytes = www_getPic.bytes;
							}
						}

						QuestionData question_data = new QuestionData();
						
						question_data.Question_Text = doc_info[0];
						
						question_data.A_Text = doc_info[1];
						question_data.B_Text = doc_info[2];
						question_data.C_Text = doc_info[3];
						question_data.D_Text = doc_info[4];
						
						question_data.PictureBytes = picture_bytes;
						m_Questions.Add(question_data);
					}
				}
			}

			float next_check = Time.time + 30;
			while (Time.time < next_check && !FORCE_CHECK)
			{
				yield return null;
			}

			FORCE_CHECK = false;
		} while (true);
	}

}
