/*
 * Runs the level-select calendar. Each frame NewCalenderManager reads input and moves a cursor
 * from 0 to 4 across the open spread: the left page holds slots 0–2 and the right page holds 3–4.
 * It writes the chosen block's level index to LINKER.m.Current_Level_Index, and every
 * CalendarBlock polls that shared value to blink or hide its selection frames. A page turn is a
 * coroutine that swaps the month pages and the render cameras in three phases. It waits between
 * phases until DONE_FLIP turns true, and it blocks all input until it finishes.
 */
using UnityEngine;
using System.Collections;

public class CalendarBlock:MonoBehaviour {
	public int Level_Index;
	public GameObject Selected_01,Selected_02,Box_X;
	public QuizStats m_QuizStats;
	/// <summary>
	/// Starts true so the first Update compares against the shared index and hides the frames if
	/// this block is not the current one.
	/// </summary>
	public bool SELECTED = true;
	public void SetSelected(bool selected){
	}
	public int GetLevelIndexMarker(){
		return Level_Index;
	}
	/// <summary>
	/// While this block is selected it blinks every frame. When the shared index moves away, both
	/// frames are hidden once. When the index comes back, SELECTED is set and blinking resumes on
	/// the next frame.
	/// </summary>
	void Update(){
		if(SELECTED){
			if(Level_Index!=LINKER.m.Current_Level_Index){
				SELECTED = false;
				Selected_01.SetActive(false);
				Selected_02.SetActive(false);
			}else{
				FlipFrame();
			}
		}else{
			if(Level_Index == LINKER.m.Current_Level_Index){
				SELECTED = true;
			}
		}
	}
	/// <summary>
	/// Folds Frame_Index into one of the two frames. For example, 2 becomes 0 and shows
	/// Selected_01, and 3 becomes 1 and shows Selected_02; 0 and 1 are left as they are.
	/// </summary>
	protected void FlipFrame(){
		int current_frame = LINKER.m.Frame_Index;
		if(current_frame>1)current_frame-=2;
		Selected_01.SetActive(current_frame==0);
		Selected_02.SetActive(current_frame==1);
	}
	/// <summary>
	/// Runs each time the block or its page becomes active, so stats are refreshed whenever a month
	/// is shown. A level at or beyond GetLevelID hides the X and the stats panel. Only earlier
	/// levels get the X and have their stats filled in.
	/// </summary>
	void OnEnable(){
		if(Level_Index > LINKER.m._METADATA.GetLevelID()){
			Box_X.SetActive(false);
			m_QuizStats.transform.parent.gameObject.SetActive(false);
		}else if(Level_Index == LINKER.m._METADATA.GetLevelID()){
			Box_X.SetActive(false);
			m_QuizStats.transform.parent.gameObject.SetActive(false);
		}else{
			Box_X.SetActive(true);
			m_QuizStats.transform.parent.gameObject.SetActive(true);
			m_QuizStats.DoSetupQuizStats(Level_Index);
		}
	}
}
public class CalendarWeek:MonoBehaviour {
	public CalendarBlock[] Calendar_Blocks;
	public int Current_Block=-1;
	/// <summary>
	/// Returns the level index of the block at the clamped slot. For example, with 3 blocks, index
	/// 5 is clamped to 2. An empty array or a null slot returns the current shared index, so the
	/// selection stays where it was.
	/// </summary>
	public int SelectBlock(int index){
		if(Calendar_Blocks.Length == 0){
			return LINKER.m.Current_Level_Index;
		}else{
			// SELECT BETWEEN 0 and MAX_ARRAY-1
			index = Mathf.Clamp(index,0,Calendar_Blocks.Length-1);
			if(Calendar_Blocks[index]==null){
				return LINKER.m.Current_Level_Index;
			}else{
				// IF NOT NULL, RETURN THE ASSIGNED CTR
				Calendar_Blocks[index].SetSelected(true);
				return Calendar_Blocks[index].Level_Index;
			}
		}
	}
}
public class NewCalenderManager : MonoBehaviour {
	// STATic object
	public static NewCalenderManager m;
	public ConvertInput m_ConvertInput;
	public DoCalendarCameraSwap m_CameraSwap;

	public CalendarWeek Demo_Pages_Left,Demo_Pages_Right;
	public System.Collections.Generic.List<CalendarWeek> Pages_Left;
	public System.Collections.Generic.List<CalendarWeek> Pages_Right;

	public Num0Thru9 GPA_Left,GPA_Right;

	/// <summary>
	/// Update keeps the month index, which indexes the page lists, within 0 and this value.
	/// </summary>
	int Max_Possible_Month = 4;
	/// <summary>
	/// The cursor slot on the spread, from 0 to Max_LevelIndex, and not a level ID; SelectBlock
	/// turns it into a level through the page blocks.
	/// </summary>
	int Current_LevelIndex;
	/// <summary>
	/// The month whose pages are currently active, which DrawMonth hides before it shows the new
	/// month; it is only updated in DoneDrawingMonths.
	/// </summary>
	int previous_month_index;
	int Max_LevelIndex;
	bool IS_DEMO;
	public bool FLIPPING,DONE_FLIP;
	public Animator m_CalenderAnimator;

	void Awake(){
		m = this;
	}
	// Use this for initialization
	void Start () {
		IS_DEMO = CFF.m.I("is_demo")==1;
		// Hides every month page so that only the ones DrawBothMonths turns on are visible.
		for(int ctr=0; ctr<=Max_Possible_Month; ctr++){
			Pages_Right[ctr].gameObject.SetActive(false);
			Pages_Left[ctr].gameObject.SetActive(false);
		}
		ParseGPAOut();
		Max_LevelIndex = 4;
		
		previous_month_index = LINKER.m.Current_Month_Index;
		Current_LevelIndex = 0;

		if(IS_DEMO){
			Current_LevelIndex = 1;
		}
		DrawBothMonths();
	}
	public void ParseGPAOut(){
		// Scales the average score by 4 and splits it into a whole digit and one truncated tenths
		// digit. For example, 0.875 gives 3.5, which shows 3 and 5.
		float GPA_VALUE = LINKER.m._METADATA.GetAverageLevelScore(LINKER.m._METADATA.GetLevelID())*4f;
		Debug.Log(" GOT GPA VALUE "+LINKER.m._METADATA.GetAverageLevelScore(LINKER.m._METADATA.GetLevelID()));
		int left_val = (int)GPA_VALUE;
		int right_val = (int)((GPA_VALUE-left_val)*10);
		GPA_Left.SetNum(left_val);
		GPA_Right.SetNum(right_val);


	}
	/// <summary>
	/// Returns true when nothing is loaded. In demo mode only cursor level 1 loads, and it is
	/// remapped to level 4. Level 0 loads the tutorial scene by name; any other level passes an
	/// empty name.
	/// </summary>
	public bool LoadSelectedLevel(){
		if(IS_DEMO){
			if(LINKER.m.Current_Level_Index!=1)return true;
			Current_LevelIndex = 4;
			LINKER.m.Current_Level_Index = 4;
		}
		LINKER.m._CAMERAS.TurnOffPlayerController();
		if(LINKER.m.Current_Level_Index == 0){
			LINKER.m.LoadLevel("3-TUTORIAL_History",true);
		}else{
			LINKER.m.LoadLevel(string.Empty,false);
		}
		return false;
	}
	// Update is called once per frame
	void Update () {
		// Input is ignored during a flip so the month and cursor can't change while pages animate.
		if(FLIPPING){
			return;
		}
		// Holding Shift and pressing D wipes saved progress, then redraws the grade and the
		// visible pages.
		if(Input.GetKey(KeyCode.LeftShift)){
			if(Input.GetKeyDown(KeyCode.D)){
				Debug.Log("PERFORMING DELETE");
				LINKER.m._METADATA.DeletePlayerPrefs();
				ParseGPAOut();
				DrawBothMonths();
			}
		}
		if(Input.GetKeyDown(KeyCode.LeftBracket)){
			Debug.Log("GOT REDUCE SCORE");
		}else if(Input.GetKeyDown(KeyCode.RightBracket)){
			// Raises the current level's score by one. A value of 10 or more is first capped to 9,
			// so the stored score tops out at 10. A score that isn't a number parses as 0 and is
			// stored as 1. The re-read of level 1 only feeds the log line.
			string score_text = LINKER.m._METADATA.GetNumberCorrect(LINKER.m.Current_Level_Index);
			int got_int = 0;
			bool good_int = int.TryParse(score_text,out got_int);
			Debug.Log("GOT INCREASE SCORE "+got_int);
			if(got_int>=10)got_int=9;
			LINKER.m._METADATA.SetNumberCorrect(LINKER.m.Current_Level_Index,got_int+1);
			score_text = LINKER.m._METADATA.GetNumberCorrect(1);
			good_int = int.TryParse(score_text,out got_int);
			Debug.Log("GOT NEW SCORE "+got_int);
			ParseGPAOut();
			DrawBothMonths();
		}
		// Changes the month before the coroutine starts so DrawMonth shows the new month. Both
		// directions are blocked in demo mode. Each early return also skips cursor handling for
		// this frame.
		if(m_ConvertInput.PAGE_LEFT){
			if(LINKER.m.Current_Month_Index==Max_Possible_Month)return;
			if(IS_DEMO)return;
			LINKER.m.Current_Month_Index = Mathf.Min(Max_Possible_Month,LINKER.m.Current_Month_Index+1);
			StartCoroutine(FlipPage(true));
		}else if(m_ConvertInput.PAGE_RIGHT){
			if(LINKER.m.Current_Month_Index==0)return;
			if(IS_DEMO)return;
			LINKER.m.Current_Month_Index = Mathf.Max(0,LINKER.m.Current_Month_Index-1);
			StartCoroutine(FlipPage(false));
		}

		// Moves the cursor one slot and stops at either edge; the early returns end Update for
		// this frame.
		if(m_ConvertInput.CURSOR_RIGHT){
			if(Current_LevelIndex==Max_LevelIndex)return;
			Current_LevelIndex = Mathf.Min(Max_LevelIndex,Current_LevelIndex+1);
			SelectBlock();
		}else if(m_ConvertInput.CURSOR_LEFT){
			if(Current_LevelIndex==0)return;
			Current_LevelIndex = Mathf.Max(0,Current_LevelIndex-1);
			SelectBlock();
		}

	}
	/// <summary>
	/// Setting the shared index to -1 deselects every block whose Level_Index isn't -1. The
	/// one-frame yield lets their Update hide the frames before the animation starts. After each
	/// wait DONE_FLIP is cleared again, so every phase needs its own signal.
	/// </summary>
	IEnumerator FlipPage(bool LEFT_NOT_RIGHT = false){
		FLIPPING = true;
		LINKER.m.Current_Level_Index = -1;
		yield return null;

		string page_turn_name = "PageTurnR";
		if(LEFT_NOT_RIGHT){
			page_turn_name= "PageTurnL";
		}
		DONE_FLIP = false;
		m_CalenderAnimator.SetTrigger(page_turn_name);
		m_CameraSwap.StartSwap(LEFT_NOT_RIGHT);
		// The side in the turn direction is redrawn first while both cameras still render to the
		// saved textures.
		DrawMonth(LEFT_NOT_RIGHT);
		while(!DONE_FLIP){
			yield return null;
		}
		DONE_FLIP = false;
		m_CameraSwap.UpdateSwap1(LEFT_NOT_RIGHT);
		DrawMonth(!LEFT_NOT_RIGHT);
		while(!DONE_FLIP){
			yield return null;
		}
		DONE_FLIP = false;
		m_CameraSwap.UpdateSwap2(LEFT_NOT_RIGHT);
		
		
		while(!DONE_FLIP){
			yield return null;
		}
		DONE_FLIP = false;
		// Reselects the cursor's block on the new month and records the month, so the next flip
		// hides the right pages.
		DoneDrawingMonths();
		FLIPPING = false;
	}
	/// <summary>
	/// Redraws both pages with no animation, as used at start-up and after the debug keys.
	/// </summary>
	public void DrawBothMonths(){
		DrawMonth(true);
		DrawMonth(false);
		DoneDrawingMonths();
	}
	public void DoneDrawingMonths(){
		SelectBlock();
		previous_month_index = LINKER.m.Current_Month_Index;
	}
	/// <summary>
	/// In demo mode only the demo page is shown. When the previous and current month are the same,
	/// the page is hidden and then shown again, so it ends up active.
	/// </summary>
	public void DrawMonth(bool LEFT_NOT_RIGHT){
		int current_month = LINKER.m.Current_Month_Index;
		if(IS_DEMO){
			if(LEFT_NOT_RIGHT){
				Demo_Pages_Left.gameObject.SetActive(true);
			
			}else{
				Demo_Pages_Right.gameObject.SetActive(true);
			}
			return;
		}
		if(LEFT_NOT_RIGHT){
			Pages_Left[previous_month_index].gameObject.SetActive(false);
			Pages_Left[current_month].gameObject.SetActive(true);
		}else{
			Pages_Right[previous_month_index].gameObject.SetActive(false);
			Pages_Right[current_month].gameObject.SetActive(true);
		}
	}
	public void SelectBlock(string index){
		if(FLIPPING)return;
		Current_LevelIndex = 0;
		// When the string isn't a number, TryParse leaves the cursor at 0.
		int.TryParse(index, out Current_LevelIndex);
		SelectBlock();
	}
	/// <summary>
	/// Slots 3 and 4 become right-page blocks 0 and 1, and slots 0–2 go straight to left-page
	/// blocks, all on the current month.
	/// </summary>
	public void SelectBlock(){
		int curr_month = LINKER.m.Current_Month_Index;
		if(Current_LevelIndex>2){
			LINKER.m.Current_Level_Index = Pages_Right[curr_month].SelectBlock(Current_LevelIndex-3);
		}else{
			LINKER.m.Current_Level_Index = Pages_Left[curr_month].SelectBlock(Current_LevelIndex);
		}
	}
}
