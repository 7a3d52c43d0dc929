using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// This script is intended to store all player saved stats
/// That get saved between plays, such as number of hits
/// on erasure targets or whether or not they recieved a 
/// sticker for a campaign.
/// </summary>
public class UserMetaData : SaveData {

    public UserMetaData(){
    }
    

    //Loads data from persistant storage
    public IEnumerator LoadMetaData ()
    {
        yield return null;
    }

    //Store user data for the last campaign played.
    public void StoreUserLevelData(int current_level)
    {
        //Stage 0 is for campaign ID and is not a "level" so add 1 here:
        int new_level = LINKER.m.Current_Level_Index + 1;
        //Update the highest level reached
        if(new_level > LINKER.m._METADATA.GetLevelID()){
            //Make sure we never go passed the end of the campaign:
            if(new_level > LINKER.m._CAMPAIGN.Current_Campaign.All_Levels.Length - 1){
                new_level = LINKER.m._CAMPAIGN.Current_Campaign.All_Levels.Length - 1;
            }
            LINKER.m._METADATA.SetLevelID(new_level);
        }
        //number of questions correctly answered
        SetNumberCorrect(current_level, LINKER.m._GAMELEVEL.GetNumberCorrectAnswers());
        //best time passed
        SetBestLevelTime(current_level, LINKER.m._GAMELEVEL.time_passed);
        //times caught looking by teacher
        SetNumTimesCaught(current_level, LINKER.m._GAMELEVEL.Times_Caught);
        //hits on eraser targets
        SetNumLevelHits(current_level);
        SetLevelHitObjects(LINKER.m._CAMPAIGN.GetCurrentLevelAndSet(current_level));
        //store the times students became angry
        SetLevelStudentsAngry(current_level, LINKER.m._GAMELEVEL.Angry_Dolphin_Students.Count);

        /**************
         * Stickers
         * *****************/

        //If you could not get at least 60% on the quiz levels then there are no stickers!
        if(LINKER.m._GAMELEVEL.GetNumberCorrectAnswers() < 6){
            return;
        }

        //Was a sticker achieved this session?
        //Caught by student
        Sticker_SetCaughtByStudent(current_level, LINKER.m._GAMELEVEL.Angry_Dolphin_Students.Count);
        //Caught by teacher
        Sticker_SetCaughtByTeacher(current_level, LINKER.m._GAMELEVEL.Times_Caught);
        //Finished before time is called
        Sticker_SetFinishedBeforeTimeCalled(current_level, LINKER.m._GAMELEVEL.time_passed);
    }

    //Store any user data for playing a campaign.
    public void StoreUserCampaignData(int current_level)
    {
    }

    /*SETTERS & GETTERS:*/
    public void SetLevelID(int level_ID){
        SetInt("_level_ID", level_ID);
    }

    public int GetLevelID(){
        return GetInt("_level_ID");
    }

    //Used in testing to start at a specific campaign.
    public void SetCampaignID(int campaign_ID){
        SetInt("_campaign_ID", campaign_ID);
    }
    
    public int GetCampaignID(){
        int campaign_id = GetInt("_campaign_ID");
        if(CFF.m.I("testing_mode") == 0 && campaign_id == 0){
            campaign_id = 1;
            SetCampaignID(campaign_id);
        }
        return campaign_id;
    }

    //Added to player by the saved data
    public void SetNumberCorrect(int current_level, int new_score){
        string level_name = current_level + "_numbercorrect";
        int old_score = GetInt(level_name);
        SetInt(level_name, Mathf.Max(old_score, new_score));
    }

    public string GetNumberCorrect(int current_level){
        string level_name = current_level + "_numbercorrect";
        if(HasKey(level_name)){
            return GetInt(level_name).ToString();
        }
        else{
            return "??";
        }
    }

    //GPA of completed levels
    private const float grade_A = 4.0f;
    private const float grade_A_minus = 3.667f;
    private const float grade_B_plus = 3.333f;
    private const float grade_B = 3.0f;
    private const float grade_B_minus = 2.667f;
    private const float grade_C_plus = 2.333f;
    private const float grade_C = 2.0f;
    private const float grade_C_minus  = 1.667f;
    private const float grade_D_plus  = 1.333f;
    private const float grade_D =  1.0f;
    private const float grade_D_minus = 0.667f;
    private const float grade_F = 0.0f;

    public float GetCampaignGPA(Campaign current_campaign){
        int possible = 0; //Total number of possible points -> 10 * number_of_graded_levels
        int achieved = 0; //Number of points earned thus far.
        foreach(Level level in current_campaign.All_Levels){
            if(HasKey(level.Level_ID + "_numbercorrect")){
                achieved += GetInt(level.Level_ID + "_numbercorrect");
                possible += 10;
            }
        }

        float percent = (float)achieved / possible;

        if(percent >= .93f ){ //Average A
            return grade_A;// "A";
        }else if(percent >= .90f ){ //Average A-
            return grade_A_minus; //"A-";
        }else if(percent >= .87f ){ //Average B+
            return grade_B_plus; //"B+";
        }else if(percent >= .83f ){ //Average B
            return grade_B; //"B";
        }else if(percent >= .80f ){ //Average B-
            return grade_B_minus; //"B-";
        }else if(percent >= .77f ){ //Average C+
            return grade_C_plus; //"C+";
        }else if(percent >= .73f ){ //Average C
            return grade_C; //"C";
        }else if(percent >= .70f ){ //Average C-
            return grade_C_minus; //"C-";
        }else if(percent >= .67f ){ //Average D+
            return grade_D_plus; //"D+";
        }else if(percent >= .63f ){ //Average D
            return grade_D; //"D";
        }else if(percent >= .60f ){ //Average D-
            return grade_D_minus; //"D-";
        }else{ //Average F
            return grade_F; //"F";
        }
    }

    public string GetLevelGrade(int level_id){
        if(HasKey(level_id + "_numbercorrect")){
            int score = GetInt(level_id + "_numbercorrect");
            float percent = (float)score / 10;

            if(percent >= .93f ){ //Average A
                return "A";
            }else if(percent >= .90f ){ //Average A-
                return "A-";
            }else if(percent >= .87f ){ //Average B+
                return "B+";
            }else if(percent >= .83f ){ //Average B
                return "B";
            }else if(percent >= .80f ){ //Average B-
                return "B-";
            }else if(percent >= .77f ){ //Average C+
                return "C+";
            }else if(percent >= .73f ){ //Average C
                return "C";
            }else if(percent >= .70f ){ //Average C-
                return "C-";
            }else if(percent >= .67f ){ //Average D+
                return "D+";
            }else if(percent >= .63f ){ //Average D
                return "D";
            }else if(percent >= .60f ){ //Average D-
                return "D-";
            }else{ //Average F
                return "F";
            }
        }
        return "-";
    }

    public void SetLevelHitObjects(Level current_level){
        //Saved Hit Table:
        bool[] data_hit_array = GetLevelHitObjects(current_level);

        //This game hit table
        bool[] game_hit_array = LINKER.m._GAMELEVEL.Eraser_Target_Hit_Array;

        //Process Hit Data
        for(int i = 0; i < game_hit_array.Length; i++)
        {
            //If it was hit now or in past leave it at true 
            game_hit_array[i] = game_hit_array[i] || data_hit_array[i];
        }

        //Save the data.
        SetBoolArray(current_level.Level_ID + "_levelhitobjects", game_hit_array);
    }

    public bool[] GetLevelHitObjects(Level current_level){
        return GetBoolArray(current_level.Level_ID + "_levelhitobjects");
    }

    //Times Hit Targets
    public void SetNumLevelHits(int current_level){
        bool[] hit_table = LINKER.m._GAMELEVEL.Eraser_Target_Hit_Array;
        int num_hit = 0;
        for(int i = 0; i < hit_table.Length; i++){
            if(hit_table[i] == true){
                num_hit++;
            }
        }

        num_hit += GetInt(current_level + "_numhiterasertargets");
        SetInt(current_level + "_numhiterasertargets", num_hit);
    }

    public string GetNumLevelHits(int current_level){
        if(HasKey(current_level + "_numhiterasertargets")){
            return GetInt(current_level + "_numhiterasertargets").ToString();
        }
        else{
            return "??";
        }
        
    }

    public void SetCampaignHits(Campaign current_campaign){
    }

    //Total Hit Targets
    public int GetCampaignHits(Campaign current_campaign){
        return 0;
        
    }

    //Times the teacher looked at the students
    public int GetCampaignTimesCaughtLooking(Campaign current_campaign){
        int campaign_caught_total = 0;
        foreach(Level level in current_campaign.All_Levels){
            if(HasKey(level.Level_ID + "_caughtlookingevents")){
                string[] events = GetStringArray(level.Level_ID + "_caughtlookingevents");
                campaign_caught_total += events.Length;
            }
        }
        return campaign_caught_total;
    }

    //Number of student's angry
    public void SetLevelStudentsAngry(int current_level, int num_angry){
        if(HasKey(current_level + "_numlevelstudentsangry")){
            SetInt(current_level + "_numlevelstudentsangry", 
                Mathf.Max(num_angry, GetInt(current_level + "_numlevelstudentsangry")));
        }else{
            SetInt(current_level + "_numlevelstudentsangry", num_angry);
        }
    }
    public string GetLevelStudentsAngry(int current_level){
        if(HasKey(current_level + "_numlevelstudentsangry")){
            return GetInt(current_level + "_numlevelstudentsangry").ToString();
        }else{
            return "??";
        }      
    }

    //Best Level Time
    public void SetBestLevelTime(int current_level, float time_passed){
        string level_name = current_level + "_bestleveltime";
        if(HasKey(level_name)){
            //if this was faster reset the record
            if(time_passed < GetFloat(level_name)){
                SetFloat(level_name, time_passed);
            }
        }
        else{
            //Else assume it is a record and set it
            SetFloat(level_name, time_passed);
        }
    }

    public string GetBestLevelTime(int current_level){
        string level_name = current_level + "_bestleveltime";
        if(HasKey(level_name)){
            float time = GetFloat(level_name);
            int minutes = (int)(time / 60);
            int seconds = (int)(time % 60);
            return minutes + ":" + seconds.ToString("D2");
        }
        else{
            return "?:??";
        }
    }

    //Number of times caught looking.
    public void SetNumTimesCaught(int current_level, int new_times_caught_looking){
        string level_name = current_level + "_teachercaughtlooking";
        if(HasKey(level_name)){
            //edge case in the event that a player finishes the level without getting caught.            
            SetInt(level_name, Mathf.Max(GetInt(level_name), new_times_caught_looking));
        }
        else{
            //Else assume it is a record and set it
            SetInt(level_name, new_times_caught_looking);
        }
    }

    public string GetNumTimesCaught(int current_level){
        string level_name = current_level + "_teachercaughtlooking";
        if(HasKey(level_name)){
            return GetInt(level_name).ToString();
        }
        else{
            return "??";
        }
    }

    public float GetAverageLevelScore(int highest_level_reached){
        int total_correct = 0;
        bool score_found = false;
        foreach(Level level in LINKER.m._CAMPAIGN.Current_Campaign.All_Levels){
            if(HasKey(level.Level_ID + "_numbercorrect")){
                total_correct += GetInt(level.Level_ID + "_numbercorrect");
                score_found = true;
            }else{
                //don't add ungraded levels
            }
        }
        float average_score;
        
        if(score_found){
            //Each island has 10 turns * (highest_island - 1) to exempt post-quiz island.
            average_score = (float)total_correct / ( (highest_level_reached - 1) * 10);
        }else{
           average_score = 0; 
        }
        return average_score;
    }

    public string GetAverageCompletionTime(int max_level_index){
        float total_time = 0;
        bool time_found = false;
        int num_times = 0;
        foreach(Level level in LINKER.m._CAMPAIGN.Current_Campaign.All_Levels){
            if(HasKey(level.Level_ID + "_bestleveltime")){
                total_time += GetFloat(level.Level_ID + "_bestleveltime");
                time_found = true;
                num_times++;
            }
        }

        float average_time = total_time / num_times;
        int minutes = (int)(average_time / 60);
        int seconds = (int)(average_time % 60);

        string average_string;
        if(time_found){
            average_string = (minutes + ":" + seconds.ToString("D2"));
        }else{
           average_string = "?:??"; 
        }
        return average_string;
    }

    public string GetTotalNumTimesCaught(int max_level_index){
        int total_num_times = 0;
        bool number_recorded = false;
        foreach(Level level in LINKER.m._CAMPAIGN.Current_Campaign.All_Levels){
            if(HasKey(level.Level_ID + "_teachercaughtlooking")){
                total_num_times += GetInt(level.Level_ID + "_teachercaughtlooking");
                number_recorded = true;
            }
        }
        if(number_recorded){
            return total_num_times.ToString();
        } else {
            return "??";
        }
    }

    public string GetTotalNumErasersThrown(int max_level_index){
        int total_num_hit = 0;
        bool number_recorded = false;
        foreach(Level level in LINKER.m._CAMPAIGN.Current_Campaign.All_Levels){
            if(HasKey(level.Level_ID + "_numhiterasertargets")){
                total_num_hit += GetInt(level.Level_ID + "_numhiterasertargets");
                number_recorded = true;
            }
        }
        if(number_recorded){
            return total_num_hit.ToString();
        } else {
            return "??";
        }
    }

    public string GetTotalNumStudentsAngry(int max_level_index){
        int total_num_angry = 0;
        bool number_recorded = false;
        foreach(Level level in LINKER.m._CAMPAIGN.Current_Campaign.All_Levels){
            if(HasKey(level.Level_ID + "_numlevelstudentsangry")){
                total_num_angry += GetInt(level.Level_ID + "_numlevelstudentsangry");
                number_recorded = true;
            }
        }
        if(number_recorded){
            return total_num_angry.ToString();
        } else {
            return "??";
        }
    }


    //Finished a level before time is called.
    public bool Sticker_GetFinishedBeforeTimeCalled(int current_level){
        if(HasKey(current_level + "_finishedbeforetimecalled")){
            return GetBool(current_level + "_finishedbeforetimecalled");
        }else{
            return false;
        }
    }
    public void Sticker_SetFinishedBeforeTimeCalled(int current_level, float level_time){
        if(HasKey(current_level + "_finishedbeforetimecalled")){
            //Once the sticker is earned, it is kept.
            if(GetBool(current_level + "_finishedbeforetimecalled") == true){
                return;
            }
            SetBool(current_level + "_finishedbeforetimecalled", (level_time < 300f));
        }else{
            SetBool(current_level + "_finishedbeforetimecalled", (level_time < 300f));
        }
    }

    //Not caught by a student -> No sticker.
    public bool Sticker_GetCaughtByStudent(int current_level){
        if(HasKey(current_level + "_sticker_caughtbystudent")){
            return GetBool(current_level + "_sticker_caughtbystudent");
        }else{
            return true;
        }
    }
    public void Sticker_SetCaughtByStudent(int current_level, int num_times_caught){
        if(HasKey(current_level + "_sticker_caughtbystudent")){
            //Once you don't earn the sticker, you never recieve it.
            if(GetBool(current_level + "_sticker_caughtbystudent") == false){
                return;
            }
            SetBool(current_level + "_sticker_caughtbystudent", (num_times_caught > 0));
        }else{
            SetBool(current_level + "_sticker_caughtbystudent", (num_times_caught > 0));
        }
    }

    //Not caught by a teacher -> No sticker.
    public bool Sticker_GetCaughtByTeacher(int current_level){
        if(HasKey(current_level + "_sticker_caughtbyteacher")){
            return GetBool(current_level + "_sticker_caughtbyteacher");
        }else{
            return true;
        }
    }
    public void Sticker_SetCaughtByTeacher(int current_level, int num_times_caught){
        if(HasKey(current_level + "_sticker_caughtbyteacher")){
            //Once you don't earn the sticker, you never recieve it.
            if(GetBool(current_level + "_sticker_caughtbyteacher") == false){
                return;
            }            
            SetBool(current_level + "_sticker_caughtbyteacher", (num_times_caught > 0));
        }else{
            SetBool(current_level + "_sticker_caughtbyteacher", (num_times_caught > 0));
        }
    }
}
