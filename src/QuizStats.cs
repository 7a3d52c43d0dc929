/*
 * Fills one calendar block's stat digits from the saved strings for one level. Each value is
 * parsed to an int, and a failed parse leaves the default 0.
 */
using UnityEngine;

public class QuizStats : MonoBehaviour {
	public Num0Thru9 Score_Tens,Score_Ones;
	public Num0Thru9 Time_Min_Tens,Time_Min_Ones;
	public Num0Thru9 Time_Sec_Tens,Time_Sec_Ones;
	public Num0Thru9 Caught_Ones,Erasers_Ones,AngryStudents_Ones;

	public void DoSetupQuizStats(int level_index){
		int number_correct=0;
		bool good_int = int.TryParse(LINKER.m._METADATA.GetNumberCorrect(level_index),out number_correct);
		if(!good_int){
			Score_Tens.SetNum(0);
			Score_Ones.SetNum(0);
		}else{
			// A full score of 10 is shown as "10"; any other value goes to the ones digit with a
			// tens digit of 0.
			if(number_correct == 10){
				Score_Tens.SetNum(1);
				Score_Ones.SetNum(0);
			}else{
				Score_Tens.SetNum(0);
				Score_Ones.SetNum(number_correct);
			}
		}
		int min=0,sec=0,sec_tens,sec_ones;
		// Reads the best time as minutes and seconds split at the colon. For example, "3:47" shows
		// 0, 3, 4 and 7, because the tens-of-minutes digit is always 0.
		string[] best_time = LINKER.m._METADATA.GetBestLevelTime(level_index).Split(new char[]{':'});
		good_int = int.TryParse(best_time[0],out min);
		good_int = int.TryParse(best_time[1],out sec);
		Time_Min_Tens.SetNum(0);
		Time_Min_Ones.SetNum(min);
		sec_tens = sec/10;
		sec_ones = sec-(sec_tens*10);
		Time_Sec_Tens.SetNum(sec_tens);
		Time_Sec_Ones.SetNum(sec_ones);
		int times_caught=0;
		// Times caught, erasers hit and angry students each show only a ones digit.
		good_int = int.TryParse(LINKER.m._METADATA.GetNumTimesCaught(level_index),out times_caught);
		Caught_Ones.SetNum(times_caught);
		int erasers_hit=0;
		good_int = int.TryParse(LINKER.m._METADATA.GetNumLevelHits(level_index),out erasers_hit);
		Erasers_Ones.SetNum(erasers_hit);
		int students_angry=0;
		good_int = int.TryParse(LINKER.m._METADATA.GetLevelStudentsAngry(level_index),out students_angry);
		AngryStudents_Ones.SetNum(students_angry);
	}
}
