using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Player;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The scripts' own logic under the stand-in engine: saved stats, campaign and config loading,
// conversions, MonteCarlo selection and the pathfinding preload.
public class BuildTests
{
    // Decimals written "1,5" and thousands "1.000", as on many devices.
    static CultureInfo Comma()
    {
        // InvariantCulture is read-only, so its separators can only be changed on a clone.
        CultureInfo c = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        c.NumberFormat.NumberDecimalSeparator = ",";
        c.NumberFormat.NumberGroupSeparator = ".";
        return c;
    }

    [Fact]
    public void SavedStatsKeepTheBestAndSurviveARestart()
    {
        Harness.Start();
        UserMetaData data = LINKER.m._METADATA;
        data.SetNumberCorrect(2, 7);
        data.SetNumberCorrect(2, 5);         // a worse score keeps the best
        data.SetBestLevelTime(2, 130.5f);
        data.SetBestLevelTime(2, 95.25f);    // faster replaces
        data.SetBestLevelTime(2, 200f);      // slower doesn't
        // The expected readback is "3", so the lower count set second does not replace the first.
        data.SetNumTimesCaught(2, 3);
        data.SetNumTimesCaught(2, 1);
        data.Sticker_SetFinishedBeforeTimeCalled(2, 120f);
        data.Sticker_SetFinishedBeforeTimeCalled(2, 400f);   // once earned, kept
        data.Sticker_SetCaughtByTeacher(2, 0);
        data.Sticker_SetCaughtByTeacher(2, 2);               // once missed, never earned

        Engine.Reset(1);   // reloads PlayerPrefs from its file, as a new run would
        UserMetaData read = new UserMetaData();
        Assert.Equal("7", read.GetNumberCorrect(2));
        // The best time, 95.25 s, shows as minutes and whole seconds: 95 s is 1:35, and the
        // quarter second is dropped.
        Assert.Equal("1:35", read.GetBestLevelTime(2));
        Assert.Equal("3", read.GetNumTimesCaught(2));
        Assert.True(read.Sticker_GetFinishedBeforeTimeCalled(2));
        Assert.False(read.Sticker_GetCaughtByTeacher(2));
        // Nothing was saved for level 3, so its scores read as placeholders, while the
        // caught-by-student sticker reads as earned.
        Assert.Equal("??", read.GetNumberCorrect(3));
        Assert.Equal("?:??", read.GetBestLevelTime(3));
        Assert.True(read.Sticker_GetCaughtByStudent(3));
    }

    [Fact]
    public void AMissingCampaignLeavesItEmpty()
    {
        Harness.Start(false);
        Assert.True(Engine.RunUntil(() => GameTesting.m != null, 8f));
        GameTesting.m.FORCE_CAMPAIGN_ID = 99;   // no Campaigns/99.txt
        // Three seconds of engine time let the campaign load look for the missing file before the
        // check.
        Engine.RunSeconds(3);
        // A missing campaign file leaves All_Levels null rather than an empty array.
        Assert.Null(LINKER.m._CAMPAIGN.Current_Campaign.All_Levels);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AMissingLevelFileLeavesTheLaterLevelsInTheirSlots()
    {
        // A fresh folder named with a hyphen-free GUID, so each run gets its own game data tree.
        string dir = Path.Combine(Path.GetTempPath(), "quiz-levels-" + System.Guid.NewGuid().ToString("N"));
        string data = Path.Combine(dir, "Assets", "StreamingAssets"), real = Path.Combine(Harness.Root, "Assets", "StreamingAssets");
        Directory.CreateDirectory(Path.Combine(data, "Levels"));
        Directory.CreateDirectory(Path.Combine(data, "Campaigns"));
        File.Copy(Path.Combine(real, "config.txt"), Path.Combine(data, "config.txt"));
        // Only levels 0 and 2 exist, so the middle entry of the campaign has no file.
        foreach (string id in new[] { "0", "2" }) File.Copy(Path.Combine(real, "Levels", id + ".txt"), Path.Combine(data, "Levels", id + ".txt"));
        File.WriteAllLines(Path.Combine(data, "Campaigns", "1.txt"), new[] { "Campaign_ID:1", "Levels:0,9,2" });   // no Levels/9.txt
        // PlayerPrefs are pointed inside the temporary folder, so they are deleted along with it.
        System.Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(dir, "prefs.txt"));
        // The Host is made with the repository as the working directory and is booted only after
        // the switch below, so the files that boot reads come from the temporary tree.
        Directory.SetCurrentDirectory(Harness.Root);
        Host host = new Host(1, new StringWriter());
        Directory.SetCurrentDirectory(dir);
        try
        {
            host.Boot();
            // BUSY must also be false, so that all three slots have been filled before they are
            // read.
            Assert.True(Engine.RunUntil(() => LINKER.m != null && LINKER.m._CAMPAIGN.Current_Campaign.All_Levels != null && !LINKER.m._CAMPAIGN.BUSY, 10f));
            Level[] levels = LINKER.m._CAMPAIGN.Current_Campaign.All_Levels;
            // ConvertAll reads Level_ID from each slot, so the middle slot holds a Level whose ID
            // is null, and level 2 keeps index 2 rather than moving up.
            Assert.Equal(new[] { "0", null, "2" }, System.Array.ConvertAll(levels, l => l.Level_ID));
        }
        finally { Directory.SetCurrentDirectory(Harness.Root); Directory.Delete(dir, true); }
    }

    [Fact]
    public void ConfigFirstKeyWinsMissingKeyIsZeroAndWritesReadBack()
    {
        string dir = Path.Combine(Path.GetTempPath(), "quiz-config-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(dir, "Assets", "StreamingAssets"));
        // The file has a duplicate key, a line with no colon and a fractional value.
        File.WriteAllLines(Path.Combine(dir, "Assets", "StreamingAssets", "config.txt"),
            new[] { "max_erasers:3", "max_erasers:9", "a line without a colon", "swim_height:1.5" });
        Host host = new Host(1, new StringWriter());
        CultureInfo culture = CultureInfo.CurrentCulture;
        Directory.SetCurrentDirectory(dir);
        try
        {
            host.Boot();
            Engine.RunFrames(5);
            // The first "max_erasers" line wins: 3, not 9.
            Assert.Equal(3, CFF.m.I("max_erasers"));
            Assert.Equal(0, CFF.m.I("no_such_key"));
            Assert.Equal(0, CFF.m.I("swim_height"));   // not an integer
            Assert.Equal(1.5f, CFF.m.F("swim_height"));
            CFF.m.Write("max_erasers", 5);
            CFF.m.Write("mouse_sensitivity", 2.5f);
            Assert.Equal(5, CFF.m.I("max_erasers"));
            Assert.Equal(2.5f, CFF.m.F("mouse_sensitivity"));
            CultureInfo.CurrentCulture = Comma();   // a device writing "1,5"
            // The file's "1.5" still reads as 1.5 here, although a default float.Parse under this
            // culture would take '.' as a group separator and give 15.
            Assert.Equal(1.5f, CFF.m.F("swim_height"));
            // A value written under the comma culture reads back unchanged, so the written and
            // parsed forms agree.
            CFF.m.Write("mouse_sensitivity", 0.5f);
            Assert.Equal(0.5f, CFF.m.F("mouse_sensitivity"));
        }
        finally { Directory.SetCurrentDirectory(Harness.Root); CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void UtilityConversionsRoundTripAndBadNumbersGiveZeroOrEmpty()
    {
        Harness.Start(false);
        UTILITY u = new GameObject("UTILITY").AddComponent<UTILITY>();
        Assert.Equal(12, u.STRING_TO_INT("12"));
        // A trailing letter gives 0, not the 12 before it.
        Assert.Equal(0, u.STRING_TO_INT("12a"));
        Assert.Equal(0f, u.STRING_TO_FLOAT("x"));
        Assert.False(u.STRING_TO_BOOL("false"));
        // Only the text "false" is checked as false; "no" still reads true.
        Assert.True(u.STRING_TO_BOOL("no"));
        Vector3 v = new Vector3(1.5f, -2f, 3f);
        Assert.Equal(v, u.STRING_TO_VECTOR3(u.VECTOR3_TO_STRING(v)));
        // A vector with two components gives Vector3.zero.
        Assert.Equal(Vector3.zero, u.STRING_TO_VECTOR3("(1,2)"));
        // "~~" separates the vectors in the array string.
        Assert.Equal(new[] { v, Vector3.one }, u.STRING_TO_VECTOR3_ARRAY("(1.5,-2,3)~~(1,1,1)"));
        Assert.Equal(new[] { 4, -1, 7 }, u.STRING_TO_INT_ARRAY(u.INT_ARRAY_TO_STRING(new[] { 4, -1, 7 })));
        // One bad element empties the whole array instead of being skipped.
        Assert.Empty(u.STRING_TO_INT_ARRAY("1~x~3"));
        Assert.Empty(u.STRING_TO_FLOAT_ARRAY("1.5~?"));
        Assert.Equal(new Rect(1, 2, 3, 4), u.STRING_TO_RECT(u.RECT_TO_STRING(new Rect(1, 2, 3, 4))));

        // Running on a task lets a loop that never ends fail the test after two seconds, since
        // Wait(2000) returns false, instead of hanging it.
        Task<float> root = Task.Run(() => u.SquareRootFloat(1e13f));   // past where +0.1 stops counting
        Assert.True(root.Wait(2000), "SquareRootFloat did not return");
        // Compared to whole units: the square root of 1e13 is about 3162277.66, so both values
        // must round to 3162278.
        Assert.Equal(3162277.66f, root.Result, 0);
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = Comma();
        try
        {
            Assert.Equal(v, u.STRING_TO_VECTOR3(u.VECTOR3_TO_STRING(v)));
            // 0.5 and 3.25 carry fractional parts, which would be lost if writing and parsing used
            // different separators.
            Assert.Equal(new Rect(0.5f, 2, 3.25f, 4), u.STRING_TO_RECT(u.RECT_TO_STRING(new Rect(0.5f, 2, 3.25f, 4))));
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void MonteCarloPicksByWeightAndShiftsWeightAwayFromThePick()
    {
        Engine.Reset(3);
        // Only index 1 has weight, so it is the only possible pick.
        MonteCarlo carlo = new MonteCarlo(3, new[] { 0f, 100f, 0f });
        Assert.Equal(1, carlo.SelectCarlo());
        // The pick loses a sixth of its weight, 100/6 ≈ 16.667, leaving 83.333, and the loss is
        // split between the other two, 100/12 ≈ 8.333 each.
        Assert.Equal(100f - 100f / 6f, carlo.Visit_Percent[1], 3);
        Assert.Equal(100f / 12f, carlo.Visit_Percent[0], 3);

        MonteCarlo fair = new MonteCarlo(4);
        int[] picks = new int[4];
        // In 400 draws over 4 equal choices, each index is expected about 100 times, and shifting
        // weight away from each pick keeps every count within 80 to 120.
        for (int i = 0; i < 400; i++) picks[fair.SelectCarlo()]++;
        float total = 0f;
        foreach (float w in fair.Visit_Percent) total += w;
        // The shifts move weight between entries without changing the total of 100.
        Assert.Equal(100f, total, 2);
        Assert.All(picks, n => Assert.InRange(n, 80, 120));
    }

    [Fact]
    public void PreloadFindsTheFirstStepOfEachShortestPath()
    {
        Harness.Start(false);
        Engine.RunUntil(() => LINKER.m != null, 10f);
        GameObject level = new GameObject("GameLevel");
        // The level and the path root are built while inactive; setting the root active below
        // starts the build that BUILT reports.
        level.SetActive(false);
        LINKER.m._GAMELEVEL = level.AddComponent<GameLevel>();
        LINKER.m._GAMELEVEL.Preloaded_Pathfinding = new Dictionary<string, LoadPathfindingForAllTeachers>();

        // A-B-C-D the long way, A-E-D the short way; D leads nowhere.
        GameObject root = new GameObject("Paths");
        root.SetActive(false);
        LoadPathfindingForAllTeachers paths = root.AddComponent<LoadPathfindingForAllTeachers>();
        paths.Preloaded_Name = "Teacher";
        Dictionary<string, MovePoint> p = new Dictionary<string, MovePoint>();
        foreach (string n in new[] { "A", "B", "C", "D", "E" }) p[n] = Scenes.Add<MovePoint>(n, root.transform);
        // Each pair is a one-way link from its first letter to its second; "BA" lets B reach A,
        // and D has no way out.
        foreach (string link in new[] { "AB", "BC", "CD", "AE", "ED", "BA" })
            p[link.Substring(0, 1)].Transitions.Add(new MoveTransition { End_Point = p[link.Substring(1)] });
        root.SetActive(true);
        Assert.True(Engine.RunUntil(() => paths.BUILT, 2f));

        // A-E-D takes two steps and A-B-C-D takes three, so the first step is E.
        Assert.Same(p["E"], paths.FindNextPath("A", "D"));
        Assert.Same(p["B"], paths.FindNextPath("A", "C"));
        // B reaches E only through A (B-A-E), so the first step is A.
        Assert.Same(p["A"], paths.FindNextPath("B", "E"));
        Assert.Same(p["A"], paths.FindNextPath("D", "A"));   // unreachable: straight there
        // An unknown start point gives null.
        Assert.Null(paths.FindNextPath("Z", "A"));
    }
}
