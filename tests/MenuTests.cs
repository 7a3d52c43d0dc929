using System.Linq;
using Player;
using UnityEngine;
using UnityStandIn;
using Xunit;

// Jobs 1-3: boot to the calendar, the level-select calendar, the menu's debug keys.
public class MenuTests
{
    // Boots to the linker, saves progress up to level 5 (scores 10, 9, 8, 8 on levels 1-4 and
    // level 1's other stats), then lets the menu come up.
    static Host StartWithProgress(int last_level = 0)
    {
        Host host = Harness.Start(false);
        UserMetaData data = new UserMetaData();
        data.SetLevelID(5);
        int[] scores = { 0, 10, 9, 8, 8 };
        for (int i = 1; i <= 4; i++) data.SetNumberCorrect(i, scores[i]);
        data.SetBestLevelTime(1, 125.5f);
        data.SetNumTimesCaught(1, 2);
        data.SetLevelStudentsAngry(1, 1);
        PlayerPrefs.SetInt("1_numhiterasertargets", 3);
        Assert.True(Engine.RunUntil(() => LINKER.m != null, 8f));
        LINKER.m.Current_Level_Index = last_level;
        Assert.True(Engine.RunUntil(() => NewCalenderManager.m != null && MenuLevel.m.READY, 12f));
        host.Execute("state");
        return host;
    }

    static CalendarBlock Block(string slot)
    {
        return Object.FindObjectsOfType<CalendarBlock>().First(b => b.name == slot && b.gameObject.activeInHierarchy);
    }

    static bool Blinking(CalendarBlock b) { return b.Selected_01.activeSelf || b.Selected_02.activeSelf; }

    [Fact]
    public void Job1_BootReachesTheCalendarWithTheCampaignLoaded()
    {
        Host host = Harness.Start(false);
        host.Execute("wait 8");
        host.Execute("state");
        string o = Harness.Output.ToString();
        Assert.Contains("scenes: [2-MENULEVEL]", o);
        Assert.Contains("campaign: 1 (8 levels)", o);
        Assert.Contains("block 0: level 0 selected", o);
        Assert.True(MenuLevel.m.READY);
        Assert.Equal(3, CFF.m.I("max_erasers"));   // the config outlived the boot scene
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job2_CalendarTurnsMonthsMovesTheCursorShowsStatsAndLoadsTheLevel()
    {
        Host host = StartWithProgress(1);
        string o = Harness.Output.ToString();
        Assert.Contains("gpa: 3.5", o);   // 35 of 40 points, times 4
        Assert.Contains("block 1: level 1 X score 10 time 2:05 caught 2 erasers 3 angry 1", o);
        Assert.Contains("player stats: [level_GPA 10/10, level_average_time 2:05, level_num_caught 2, level_erasers_thrown 3, level_students_angry 1, total_GPA 3.33, total_avg_time 2:05, total_erasers_thrown 3, total_num_students_angry 1, total_num_times_caught 2]", o);

        host.Execute("tap right");
        Assert.Equal(1, LINKER.m.Current_Level_Index);
        Assert.True(Blinking(Block("1")));
        Assert.False(Blinking(Block("0")));

        host.Execute("swipe left");
        DoCalendarCameraSwap swap = NewCalenderManager.m.m_CameraSwap;
        Assert.Same(swap.CalendarLeftSaved, swap.CameraLeft.targetTexture);
        Assert.Same(swap.CalendarRightSaved, swap.PageMiddleRight.GetTexture("_MainTex"));
        host.Execute("wait 2");
        Assert.Equal(1, LINKER.m.Current_Month_Index);
        Assert.Same(swap.CalendarLeft, swap.CameraLeft.targetTexture);
        Assert.Same(swap.CalendarRight, swap.CameraRight.targetTexture);
        Assert.Contains("pages: [Month1_Left, Month1_Right]", Harness.Output.ToString());
        Assert.Equal(6, LINKER.m.Current_Level_Index);

        host.Execute("point 3");
        Assert.Equal(8, LINKER.m.Current_Level_Index);
        host.Execute("swipe right");
        host.Execute("wait 2");
        host.Execute("point 2");
        Assert.Equal(2, LINKER.m.Current_Level_Index);
        host.Execute("click");
        Assert.Contains("2-GAMELEVEL", Engine.LoadedScenes);
        Assert.Equal(2, LINKER.m.Current_Level_Index);
    }

    [Fact]
    public void Job3_ShiftDWipesProgressAndRightBracketRaisesTheScore()
    {
        Host host = StartWithProgress();
        host.Execute("point 2");
        host.Execute("key RightBracket");
        Assert.Equal("10", LINKER.m._METADATA.GetNumberCorrect(2));
        Assert.Contains("block 2: level 2 selected X score 10", Harness.Output.ToString());

        host.Execute("key D");   // without Shift nothing happens
        Assert.Equal(5, LINKER.m._METADATA.GetLevelID());
        host.Execute("hold LeftShift");
        host.Execute("key D");
        host.Execute("release LeftShift");
        Assert.Equal("??", LINKER.m._METADATA.GetNumberCorrect(2));
        Assert.Contains("gpa: 0.0", Harness.Output.ToString());
        Assert.All(new[] { "0", "1", "2", "3", "4" }, s => Assert.False(Block(s).Box_X.activeSelf));
    }

    [Fact]
    public void CursorAndMonthStopAtTheCalendarsEdges()
    {
        Host host = Harness.Start();
        host.Execute("tap left");
        Assert.Equal(0, LINKER.m.Current_Level_Index);
        for (int i = 0; i < 5; i++) host.Execute("tap right");
        Assert.Equal(4, LINKER.m.Current_Level_Index);

        host.Execute("swipe right");
        Assert.Equal(0, LINKER.m.Current_Month_Index);
        Assert.False(NewCalenderManager.m.FLIPPING);
        for (int i = 0; i < 5; i++) { host.Execute("swipe left"); host.Execute("wait 2"); }
        Assert.Equal(4, LINKER.m.Current_Month_Index);
        Assert.Equal(24, LINKER.m.Current_Level_Index);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RightBracketCapsAtTenAndStartsAnUnscoredLevelAtOne()
    {
        Host host = StartWithProgress();
        host.Execute("point 1");
        host.Execute("key RightBracket");
        Assert.Equal("10", LINKER.m._METADATA.GetNumberCorrect(1));
        host.Execute("point 0");
        host.Execute("key RightBracket");
        Assert.Equal("1", LINKER.m._METADATA.GetNumberCorrect(0));
    }

    [Fact]
    public void ClickLoadsTheTutorialForLevelZeroAndDemoModeOnlyLoadsItsLevel()
    {
        const string tutorial = "3-TUTORIAL_History";
        Host host = Harness.Start();
        host.Execute("click");
        Assert.Equal(new[] { tutorial }, Engine.LoadedScenes);

        host = Harness.Start(false);
        Assert.True(Engine.RunUntil(() => CFF.m != null && CFF.m.Config_Values != null, 2f));
        CFF.m.Write("is_demo", 1);
        Assert.True(Engine.RunUntil(() => NewCalenderManager.m != null && MenuLevel.m.READY, 12f));
        Assert.Equal(1, LINKER.m.Current_Level_Index);
        host.Execute("state");
        Assert.Contains("pages: [Demo_Left, Demo_Right]", Harness.Output.ToString());
        host.Execute("swipe left");
        host.Execute("wait 2");
        Assert.Equal(0, LINKER.m.Current_Month_Index);
        host.Execute("tap right");
        host.Execute("click");
        Assert.Equal(new[] { "2-MENULEVEL" }, Engine.LoadedScenes);
        host.Execute("tap left");
        host.Execute("click");
        Assert.Equal(4, LINKER.m.Current_Level_Index);
        Assert.Contains("2-GAMELEVEL", Engine.LoadedScenes);
    }
}
