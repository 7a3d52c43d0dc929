using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CFF : MonoBehaviour
{
    public bool TEST_RESET_ALL_PLAYER_PREFS;
    /// <summary>
    /// Set in Awake, so other scripts can reach the loaded values through m only after this object
    /// has woken.
    /// </summary>
    public static CFF m;
    public Dictionary<string, string> Config_Values;
	
    void Awake()
    {
        Debug.Log("====================================================================================================================================================================================================================================================================================================================================");

        m = this;
    }

    void Start()
    {
        if (TEST_RESET_ALL_PLAYER_PREFS)
        {
            PlayerPrefs.DeleteAll();
        }

        StartCoroutine("LoadConfig");
    }

    IEnumerator LoadConfig()
    {
        Config_Values = new Dictionary<string, string>();

        string config_csv_file = "config.txt";
        // ReadFromFile.m must already be set by ReadFromFile's Awake. GetAllLinesResult below
        // clears that reader's busy flag so the next read can start.
        yield return StartCoroutine(ReadFromFile.m.ReadAllLines(config_csv_file));
        if (ReadFromFile.m.All_Lines_Result != null)
        {
            string[] lines = ReadFromFile.m.GetAllLinesResult();
            foreach (string line in lines)
            {
                // Only the first two pieces are used, so "speed:1.5" stores key "speed" with value
                // "1.5" and any text after a second ':' is dropped. The first occurrence of a key
                // wins; a line without a ':' is skipped.
                string[] parsed_cells = line.Split(':');
                if (parsed_cells.Length > 1 && !string.IsNullOrEmpty(parsed_cells[0]) && !Config_Values.ContainsKey(parsed_cells[0]))
                {
                    Config_Values.Add(parsed_cells[0], parsed_cells[1]);
                }
            }

            // Keeps this object alive through the single-mode scene load below, so Config_Values
            // stays reachable through m.
            DontDestroyOnLoad(gameObject);

            yield return new WaitForSeconds(5f);

            SceneManager.LoadSceneAsync("1-LINKER_Cardboard", LoadSceneMode.Single);
            yield break;
        }
        else
        {
            Debug.LogError(" no config file found");
        }

        yield break;
    }

    public bool Write(string name, int value)
    {
        return Write(name, value.ToString());
    }
    public bool Write(string name, float value)
    {
        return Write(name, value.ToString(CultureInfo.InvariantCulture));
    }
    public bool Write(string name, string value)
    {
        Config_Values[name] = value;
        return true;
    }

    /// <summary>
    /// Returns 0 both when the key is absent, which is logged, and when the value does not parse as
    /// an integer.
    /// </summary>
    public int I(string name)
    {
        int ret_val = 0;
        if (Config_Values.ContainsKey(name))
        {
            int.TryParse(Config_Values[name], out ret_val);
        }
        else
        {
            Debug.Log("NO INT FOUND FOR " + name);
        }
        return ret_val;
        
    }
    /// <summary>
    /// Follows the same fallback for floats, and parsing always takes '.' as the decimal separator,
    /// as the config file writes it, whatever the device's culture.
    /// </summary>
    public float F(string name)
    {
        float ret_val = 0f;
        if (Config_Values.ContainsKey(name))
        {
            float.TryParse(Config_Values[name], NumberStyles.Float, CultureInfo.InvariantCulture, out ret_val);
        }
        else
        {
            Debug.Log("NO FLOAT FOUND FOR " + name);
        }
        return ret_val;
        
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            LoadConfig();
        }
    }
}
