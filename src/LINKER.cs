/*
 * Scene-wide singleton, set in Awake, that links the game's managers and drives startup. Start
 * waits for user metadata, applies any forced campaign id, waits for campaign data, applies any
 * forced level id, waits for audio to be ready, and then replaces the scene with the menu. Update
 * advances a shared four-step frame counter. LoadLevel and ReplaceLevel load scenes and raise
 * WAIT_FOR_LEVEL while one is loading.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class LINKER : MonoBehaviour
{
    public static LINKER m;

    public GameLevel _GAMELEVEL;
    public DOLPHINPOOL _DOLPHINPOOL;
    public CampaignSettingsData _CAMPAIGN;
    public AUDIO _AUDIO;
    public AUDIO_LOOP _AUDIOLOOP;
    public MATERIALS _MATERIALS;
    public CAMERAS _CAMERAS;
    public UserMetaData _METADATA;
    public HOLDER _HOLDER;
    public UTILITY _UTILITY;
    public PlayerControllerParent _PlayerControllerParent;

    public int Current_Level_Index;
    public int Current_Month_Index;
    public int Frame_Index;

    public bool WAIT_FOR_LEVEL = true;

    // GAMEPLAY SCENE, THE CLASSROOM IS ADDED INTO IT
    private string GAME_LEVEL_SCENE = "2-GAMELEVEL";

    // HAND DRAWN FLICKER
    private float FRAME_TIME = 0.1f;
    float Next_Frame_Time;

    void Awake()
    {
        m = this;

        // Metadata is created here so that Start can load into it.
        _METADATA = new UserMetaData();
    }

    IEnumerator Start()
    {
        yield return StartCoroutine(_METADATA.LoadMetaData());

        if (GameTesting.m.FORCE_CAMPAIGN_ID >= 0)
        {
            _METADATA.SetCampaignID(GameTesting.m.FORCE_CAMPAIGN_ID);
        }

        StartCoroutine(_CAMPAIGN.LoadCampaignData());
        // Campaign loading is polled through BUSY rather than awaited.
        while (_CAMPAIGN.BUSY) { yield return null; }

        if (GameTesting.m.FORCE_LEVEL_ID >= 0)
        {
            _METADATA.SetLevelID(GameTesting.m.FORCE_LEVEL_ID);
            // A forced level id is stored both in the metadata and as the current index.
            Current_Level_Index = GameTesting.m.FORCE_LEVEL_ID;
        }

        while (!_AUDIO.I_AM_READY) { yield return null; }

        LoadLevel("2-MENULEVEL", true);
    }

    void Update()
    {
        if (Time.time >= Next_Frame_Time)
        {
            Next_Frame_Time = Time.time + FRAME_TIME;
            // The counter steps every 0.1 s through 0, 1, 2, 3 and back to 0, matching four-frame
            // material sets.
            Frame_Index = (Frame_Index + 1) % 4;
        }
    }

    public void TEACHERTEXT(string text)
    {
        if (GameTesting.m.DEBUG_TEACHER_INFO)
        {
            // Output appears only when teacher debugging is switched on.
            System.Console.WriteLine(text);
        }
    }

    // EMPTY NAME: GAMEPLAY SCENE FOR Current_Level_Index
    // NAME + true: REPLACE WHAT IS LOADED, NAME + false: ADD TO WHAT IS LOADED
    public void LoadLevel(string level_name = "", bool replace = false)
    {
        if (string.IsNullOrEmpty(level_name))
        {
            // CLEARED BY StudentMoves ONCE THE LEVEL IS READY
            WAIT_FOR_LEVEL = true;
            SceneManager.LoadSceneAsync(GAME_LEVEL_SCENE, LoadSceneMode.Single);
        }
        else if (replace)
        {
            StartCoroutine(ReplaceLevel(level_name));
        }
        else
        {
            SceneManager.LoadSceneAsync(level_name, LoadSceneMode.Additive);
        }
    }

    IEnumerator ReplaceLevel(string level_name)
    {
        WAIT_FOR_LEVEL = true;
        // The flag stays true until the single-mode load finishes, and is then cleared here.
        yield return SceneManager.LoadSceneAsync(level_name, LoadSceneMode.Single);
        WAIT_FOR_LEVEL = false;
    }
}
