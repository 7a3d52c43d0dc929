/*
 * Loads a campaign and its levels from "key: value" text files into plain objects through
 * reflection. Start builds name-to-FieldInfo maps for Level and Campaign, so it must run before
 * any load. LoadCampaignData reads Campaigns/<id>.txt into Current_Campaign, then loads each
 * Levels/<id>.txt listed in its comma-separated Levels field in order, appending each result to
 * All_Levels. BUSY is set while this runs, and GetCurrentLevelAndSet and NextCampaignLevel then
 * choose and advance levels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Fields are strings because the loader assigns raw text through FieldInfo.SetValue.
/// </summary>
[System.Serializable]
public class Campaign
{
    public string Campaign_ID;
    public string GPA_To_Progress;
    /// <summary>
    /// Comma-separated level ids; "L1,L2" loads Levels/L1.txt and Levels/L2.txt.
    /// </summary>
    public string Levels;

    public Level[] All_Levels;
    /// <summary>
    /// Index of the next free slot that AddLevel fills.
    /// </summary>
    private int Current_Stored_Level_Index;

    public Campaign()
    {
        Campaign_ID = string.Empty;
        GPA_To_Progress = string.Empty;
        Levels = string.Empty;
    }

    public void SetupLevels(int num_levels)
    {
        // Sizes the array once; each AddLevel fills the next slot, and a call past num_levels
        // throws.
        All_Levels = new Level[num_levels];
        Current_Stored_Level_Index = 0;
    }

    public void AddLevel(Level new_level)
    {
        All_Levels[Current_Stored_Level_Index] = new_level;
        Current_Stored_Level_Index++;
    }
}

/// <summary>
/// Each field is expected in every level file; the loader logs any field a file leaves out.
/// </summary>
[System.Serializable]
public class Level
{
    public string Level_ID;
    public string Classroom_Name;
    public string Desk_Arrangement;

    public string Dividers;

    public string Cheater_Dolphin;
    public string Level_Teachers;

    public string HAL_Present;
    public string PP_Ruler_Snap;
    public string Invisible_Ink;
    public string Flag_Salute;
    public string Corkscrew_Swimming;

    public string Lazy_Teacher;
    public string Crazy_Teacher;

    public string Level_Calender_Page;
    public string Level_Calender_Date;
}

public class CampaignSettingsData : MonoBehaviour
{
    /// <summary>
    /// Includes private and static fields, so Campaign's Current_Stored_Level_Index also appears in
    /// Campaign_Field_Infos.
    /// </summary>
    protected const BindingFlags flags = BindingFlags.Instance |
                                     BindingFlags.Static |
                                     BindingFlags.NonPublic |
                                     BindingFlags.Public;
    public Campaign Current_Campaign;
    public Level Current_Level;

    /// <summary>
    /// -1 never matches a real index, so the first GetCurrentLevelAndSet call always loads.
    /// </summary>
    private int Current_Level_Id_Set = -1;

    /// <summary>
    /// Names of fields not yet given a value; a name is removed as each line sets its field.
    /// </summary>
    public List<string> Set_Level_Field_Infos;
    public List<string> Set_Campaign_Field_Infos;
    public Dictionary<string, FieldInfo> Level_Field_Infos;
    public Dictionary<string, FieldInfo> Campaign_Field_Infos;
    public bool BUSY = false;

    void Awake()
    {
        Current_Campaign = new Campaign();
        Current_Level = new Level();
        Current_Level_Id_Set = -1;
        Set_Level_Field_Infos = new List<string>();
        Set_Campaign_Field_Infos = new List<string>();
        Level_Field_Infos = new Dictionary<string, FieldInfo>();
        Campaign_Field_Infos = new Dictionary<string, FieldInfo>();
    }

    void Start()
    {
        foreach (FieldInfo fieldInfo in Current_Level.GetType().GetFields(flags))
        {
            Level_Field_Infos.Add(fieldInfo.Name, fieldInfo);
            Set_Level_Field_Infos.Add(fieldInfo.Name);
        }

        foreach (FieldInfo fieldInfo in Current_Campaign.GetType().GetFields(flags))
        {
            Campaign_Field_Infos.Add(fieldInfo.Name, fieldInfo);
            Set_Campaign_Field_Infos.Add(fieldInfo.Name);
        }
    }

    public void NextCampaignLevel(bool back_to_bathysphere = false)
    {
        // The stored level id only moves up: the next index is recorded only if it exceeds it,
        // clamped to the last level, so with 5 levels and current index 4 it stays 4.
        int next_level_id = LINKER.m.Current_Level_Index + 1;

        if (next_level_id > LINKER.m._METADATA.GetLevelID())
        {
            if (next_level_id > LINKER.m._CAMPAIGN.Current_Campaign.All_Levels.Length - 1)
            {
                next_level_id = LINKER.m._CAMPAIGN.Current_Campaign.All_Levels.Length - 1;
            }

            LINKER.m._METADATA.SetLevelID(next_level_id);
        }

        if (back_to_bathysphere)
        {
            LINKER.m.LoadLevel("2-MENULEVEL", true);
        }
        else
        {
            LINKER.m.LoadLevel(string.Empty, false);
        }
    }

    public Level GetCurrentLevelAndSet(int level_id, bool force_set = false)
    {
        // Reloads only when the id changes or force_set is true; an id at or past the end falls
        // back to 0, so 7 with 5 levels gives level 0.
        if (force_set || Current_Level_Id_Set != level_id)
        {
            if (level_id >= Current_Campaign.All_Levels.Length)
            {
                level_id = 0;
            }

            Current_Level = Current_Campaign.All_Levels[level_id];
            Current_Level_Id_Set = level_id;
        }

        return Current_Level;
    }

    public IEnumerator LoadCampaignData()
    {
        string Campaign_ID = LINKER.m._METADATA.GetCampaignID().ToString();

        BUSY = true;
        string campaign_file_path = "Campaigns/" + Campaign_ID + ".txt";
        // Waits for the read to finish; the lines are then taken from ReadFromFile.m.
        yield return StartCoroutine(ReadFromFile.m.ReadAllLines(campaign_file_path));

        if (ReadFromFile.m.All_Lines_Result == null)
        {
            Debug.LogError(campaign_file_path + " no campaign found");
            yield break;
        }
        else
        {
            string[] all_camp_lines = ReadFromFile.m.GetAllLinesResult();

            foreach (string s in all_camp_lines)
            {
                // Only the first two parts are used, so a value containing ':' is cut off: "Time:
                // 10:30" stores "10".
                string[] data = s.Split(":"[0]);

                if (data.Length < 2)
                {
                    Debug.LogError("Read line length less than 2 " + s);
                    continue;
                }

                string field_name = data[0].Trim();
                string field_value = data[1].Trim();

                if (!Campaign_Field_Infos.ContainsKey(field_name))
                {
                    Debug.LogError("No key fround " + field_name);
                }
                else
                {
                    // With a repeated key, the later line's value overwrites the earlier one.
                    Set_Campaign_Field_Infos.Remove(field_name);
                    Campaign_Field_Infos[field_name].SetValue(Current_Campaign, field_value);
                }
            }

            // An empty Levels string still splits into one empty id.
            string[] splitLevels = Current_Campaign.Levels.Split(","[0]);
            Current_Campaign.SetupLevels(splitLevels.Length);

            foreach (string s in splitLevels)
            {
                // Each level loads in turn, so All_Levels keeps the order of the Levels list.
                yield return StartCoroutine(LoadLevelData(s));
            }
        }

        BUSY = false;

        yield break;
    }

    public IEnumerator LoadLevelData(string level_id)
    {
        Level Level_Data = new Level();
        // The list of missing fields restarts full for each level file.
        Set_Level_Field_Infos = new List<string>(Level_Field_Infos.Keys);

        string level_file_path = "Levels/" + level_id + ".txt";
        yield return StartCoroutine(ReadFromFile.m.ReadAllLines(level_file_path));

        if (ReadFromFile.m.GetAllLinesResult() == null)
        {
            Debug.LogError(level_file_path + " no level options found");
        }
        else
        {
            string[] all_level_lines = ReadFromFile.m.GetAllLinesResult();

            foreach (string s in all_level_lines)
            {
                string[] data = s.Split(":"[0]);

                if (data.Length < 2)
                {
                    Debug.LogError("Read line length less than 2 " + s);
                    continue;
                }

                string field_name = data[0].Trim();
                string field_value = data[1].Trim();

                if (!Level_Field_Infos.ContainsKey(field_name))
                {
                    // Unknown keys are skipped here without a log, unlike in the campaign file.
                    continue;
                }
                else
                {
                    Set_Level_Field_Infos.Remove(field_name);
                    Level_Field_Infos[field_name].SetValue(Level_Data, field_value);
                }
            }

            foreach (string s in Set_Level_Field_Infos)
            {
                Debug.LogError("Field missing from level " + s + " : " + level_id);
            }
        }

        // A level is appended even when its file is missing, which keeps All_Levels indices
        // aligned with the Levels list.
        Current_Campaign.AddLevel(Level_Data);
    }
}
