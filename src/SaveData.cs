/*
 * Wraps PlayerPrefs, storing bools as the ints 1 and 0 and bool arrays as strings of '0' and '1'.
 */
using UnityEngine;

public class SaveData {

    public int GetInt(string key){
        return PlayerPrefs.GetInt(key);
    }

    public void SetInt(string key, int value){
        PlayerPrefs.SetInt(key, value);
    }

    public float GetFloat(string key){
        return PlayerPrefs.GetFloat(key);
    }

    public void SetFloat(string key, float value){
        PlayerPrefs.SetFloat(key, value);
    }

    public bool GetBool(string key){
        // A missing key reads as 0, so it returns false.
        return PlayerPrefs.GetInt(key) == 1;
    }

    public void SetBool(string key, bool value){
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    public bool HasKey(string key){
        return PlayerPrefs.HasKey(key);
    }

    //Stored as one '0'/'1' character per entry, as long as the eraser target hit table, false when absent
    public bool[] GetBoolArray(string key){
        // The length always comes from the current level's hit table, so LINKER.m._GAMELEVEL must
        // already be set.
        bool[] values = new bool[LINKER.m._GAMELEVEL.Eraser_Target_Hit_Array.Length];
        string stored = PlayerPrefs.GetString(key);
        // A shorter stored string leaves the rest false and a longer one is cut off. For example,
        // "101" with length 5 gives true, false, true, false, false.
        for(int i = 0; i < stored.Length && i < values.Length; i++){
            values[i] = stored[i] == '1';
        }
        return values;
    }

    public void SetBoolArray(string key, bool[] values){
        // The string length follows the array given, not the hit table.
        char[] stored = new char[values.Length];
        for(int i = 0; i < values.Length; i++){
            stored[i] = values[i] ? '1' : '0';
        }
        PlayerPrefs.SetString(key, new string(stored));
    }

    public string[] GetStringArray(string key){
        return LINKER.m._UTILITY.STRING_TO_STRING_ARRAY(PlayerPrefs.GetString(key));
    }

    public void DeletePlayerPrefs(){
        // This clears every key, not only the ones this class wrote.
        PlayerPrefs.DeleteAll();
    }
}
