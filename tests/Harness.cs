using System;
using System.IO;
using Player;
using UnityStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the player does, in the repo root, with its own saved-progress file.
public static class Harness
{
    public static StringWriter Output;

    public static string Root
    {
        get
        {
            string d = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(d, "Program.slnx"))) d = Path.GetDirectoryName(d);
            return d;
        }
    }

    // A new host on the boot scene; with boot, runs until the calendar is up.
    public static Host Start(bool toMenu = true, int seed = 1)
    {
        Directory.SetCurrentDirectory(Root);
        string prefs = Path.Combine(Path.GetTempPath(), "quiz-prefs-" + Guid.NewGuid().ToString("N") + ".txt");
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", prefs);
        Output = new StringWriter();
        Host host = new Host(seed, Output);
        host.Boot();
        if (toMenu) Assert.True(Engine.RunUntil(() => NewCalenderManager.m != null && MenuLevel.m.READY, 12f), "the calendar did not come up");
        return host;
    }

    // From a level's load until the teacher starts the quiz: a click skips the lecture once allowed.
    public static void ToQuiz(Host host)
    {
        for (int i = 0; i < 60 && !(LINKER.m._GAMELEVEL != null && LINKER.m._GAMELEVEL.Menu_Index == GameStates.PLAYING); i++)
        {
            Engine.RunSeconds(2f);
            if (LINKER.m._GAMELEVEL != null && LINKER.m._GAMELEVEL.Menu_Index == GameStates.WaitForTeacher) host.Execute("click");
        }
        Assert.Equal(GameStates.PLAYING, LINKER.m._GAMELEVEL.Menu_Index);
    }
}
