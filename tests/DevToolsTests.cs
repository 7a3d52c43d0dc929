/*
 * Drives the game through a Host with text commands (tap, click, spawn, set, hold, key, wait,
 * gizmos) and asserts on the scene that results. It covers three things: the unit-test scenario
 * that Space+Q starts during a quiz, the path replay that moves four markers over named waypoints,
 * and the grid and collider tools that act on flags set in the inspector. Run, Get and At are thin
 * wrappers over Host.Execute and Host.Find. Place builds named children by spawning, positioning
 * and parenting each one. Each test boots its own host through Harness.Start, so the state it
 * reads through LINKER.m and Engine comes from that fresh boot.
 */
using System.Linq;
using Player;
using UnityEngine;
using UnityStandIn;
using Xunit;

// Jobs 21, 23, 25: developer tools attached in the editor, run with the player's spawn/set/key/gizmos.
public class DevToolsTests
{
    /// <summary>
    /// Commands run strictly in order, so a set that names an object must come after the spawn that
    /// creates it.
    /// </summary>
    static void Run(Host host, params string[] lines) { foreach (string l in lines) host.Execute(l); }

    /// <summary>
    /// Resolves by object name, so tests give every spawned object a distinct name; the type
    /// argument then picks the script on that object.
    /// </summary>
    static T Get<T>(string name) where T : Component { return Host.Find(name).GetComponent<T>(); }

    static Vector3 At(string name) { return Host.Find(name).transform.position; }

    // "NAME x,y,z": an object with that script at that place, under the parent.
    static void Place(Host host, string type, string parent, params string[] items)
    {
        // Each item splits on spaces into a name and its x,y,z text, so coordinates must hold no
        // spaces. For example, "P1 3,0,0" under Grid becomes spawn P1 MovePoint, set
        // P1.Transform.position 3,0,0, then set P1.Transform.parent @Grid.
        foreach (string[] w in items.Select(i => i.Split(' ')))
            Run(host, "spawn " + w[0] + " " + type, "set " + w[0] + ".Transform.position " + w[1], "set " + w[0] + ".Transform.parent @" + parent);
    }

    /// <summary>
    /// Read fresh on each access, so it follows whichever classroom the current GameLevel holds.
    /// </summary>
    static Classroom Room { get { return LINKER.m._GAMELEVEL.Current_Classroom; } }

    // Level 1 from the calendar, run until its quiz is under way; the scenario script waits unwired.
    static LevelUnitTesting QuizWithUnitTest(Host host)
    {
        // tap right puts the calendar cursor on level 1, click loads it, and 30 seconds cover the
        // lecture so the quiz is already running.
        Run(host, "tap right", "click", "wait 30");
        Assert.Equal(GameStates.PLAYING, LINKER.m._GAMELEVEL.Menu_Index);
        // The scenario script is spawned only once the quiz plays; the short wait lets it settle
        // before the test reads it.
        Run(host, "spawn UnitTest LevelUnitTesting", "wait 0.1");
        return Get<LevelUnitTesting>("UnitTest");
    }

    [Fact]
    public void Job21_SpaceQInAQuizRunsTheHelpHitCalmAndDisciplineScenarioToItsEnd()
    {
        Host host = Harness.Start();
        LevelUnitTesting test = QuizWithUnitTest(host);
        int caught = LINKER.m._GAMELEVEL.Times_Caught;
        Run(host, "hold Space", "key Q", "release Space");
        Assert.Equal(new[] { "StartUnitTest" }, Engine.Coroutines(test));
        bool helped = false, angry = false, calmed = false;
        // Each flag is ORed into a latch every step because help, anger and calm happen at
        // different times and a single check at the end would miss them. The run ends once the
        // scenario has no coroutines left, with 200 seconds as the limit.
        Assert.True(Engine.RunUntil(() =>
        {
            helped |= Room.m_TeacherHelp.HELPING;
            angry |= Room.m_TeacherDiscipline.TEACHER_IS_ANGRY && !Room.TEACHER_DISCIPLINING;
            calmed |= Room.m_TeacherCalm.CALMING_DOWN;
            return Engine.Coroutines(test).Length == 0;
        }, 200f), "the scenario did not end");
        Assert.True(helped && angry && calmed);
        Assert.True(LINKER.m._GAMELEVEL.Times_Caught >= caught + 3);   // the player disciplined three times (the class may snitch too)
        Assert.False(Room.TEACHER_DISCIPLINING);
        Assert.Equal(GameStates.PLAYING, LINKER.m._GAMELEVEL.Menu_Index);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job21_OnlySpaceAndQTogetherInARunningQuizStartItAndAgainRestartsIt()
    {
        Host host = Harness.Start();
        // Only 4 seconds after loading, the lecture is still on, so Space+Q here must start
        // nothing.
        Run(host, "tap right", "click", "wait 4", "spawn UnitTest LevelUnitTesting", "hold Space", "key Q", "release Space");
        LevelUnitTesting test = Get<LevelUnitTesting>("UnitTest");
        Assert.False(Room.GAME_IN_PROGRESS);                              // the lecture
        Assert.Empty(Engine.Coroutines(test));
        // After 26 more seconds the quiz runs, yet Q alone, without Space held, still starts
        // nothing.
        Run(host, "wait 26", "key Q");
        Assert.True(Room.GAME_IN_PROGRESS);
        Assert.Empty(Engine.Coroutines(test));
        // With Space held, the first Q starts the scenario and the second, three seconds later,
        // restarts it, leaving one StartUnitTest rather than two.
        Run(host, "hold Space", "key Q", "wait 3", "key Q", "release Space");
        Assert.Equal(new[] { "StartUnitTest" }, Engine.Coroutines(test));   // stopped and started again
        Assert.Empty(Engine.Errors);
    }

    // Four markers and waypoints named as the move points the path files name.
    static ShowPathfindingCC Replay(Host host, string folder, int index)
    {
        Run(host, "spawn Replay ShowPathfindingCC");
        // The front row sits at z=6 and the back row at z=-2, four aisles at x=-3..3; Aisle0Row1
        // lies between them on the first aisle at z=4.
        Place(host, "Transform", "Replay", "Front0 -3,0,6", "Front1 -1,0,6", "Front2 1,0,6", "Front3 3,0,6", "Back0 -3,0,-2",
            "Back1 -1,0,-2", "Back2 1,0,-2", "Back3 3,0,-2", "Aisle0Row1 -3,0,4");
        // M1..M4 are passed as Active_Lights, one marker per aisle. Folder, class and index select
        // the path, and RUN_NOW starts the replay.
        Run(host, "spawn M1 Transform", "spawn M2 Transform", "spawn M3 Transform", "spawn M4 Transform",
            "set Replay.ShowPathfindingCC.Active_Lights @M1,@M2,@M3,@M4", "set Replay.ShowPathfindingCC.Folder_Name " + folder,
            "set Replay.ShowPathfindingCC.Class_Name Rows", "set Replay.ShowPathfindingCC.Index " + index, "set Replay.ShowPathfindingCC.RUN_NOW true");
        return Get<ShowPathfindingCC>("Replay");
    }

    /// <summary>
    /// Reads M1..M4 in that order so it lines up element by element with a four-name Points list.
    /// </summary>
    static string[] Markers() { return new[] { "M1", "M2", "M3", "M4" }.Select(m => At(m).ToString()).ToArray(); }

    static string[] Points(params string[] names) { return names.Select(n => At(n).ToString()).ToArray(); }

    [Fact]
    public void Job23_PathReplayMovesTheMarkersStepByStepAndRepeats()
    {
        Host host = Harness.Start();
        Replay(host, "Vertical", 1);                                      // each marker down its aisle, 5 steps
        host.Execute("wait 0.25");
        Assert.Equal(Points("Front0", "Front1", "Front2", "Front3"), Markers());
        host.Execute("wait 0.5");
        // "Aisle0Row1-Row1Student1": the name before the dash; the other aisles' points are not waypoints here.
        Assert.Equal(Points("Aisle0Row1", "Front1", "Front2", "Front3"), Markers());
        // By 2.25 seconds every marker has reached the back row, the last of its five steps.
        host.Execute("wait 1.5");
        Assert.Equal(Points("Back0", "Back1", "Back2", "Back3"), Markers());
        host.Execute("wait 0.5");                                          // all four ran out: back to the start
        Assert.Equal(Points("Back0", "Back1", "Back2", "Back3"), Markers());
        // Half a second after all four ran out, the replay has begun again on the front row.
        host.Execute("wait 0.5");
        Assert.Equal(Points("Front0", "Front1", "Front2", "Front3"), Markers());
        Assert.Empty(Engine.Errors);
    }

    // A loaded level (BeginPreload registers in its GameLevel) with a three-point grid beside its teachers'.
    static LoadPathfindingForAllTeachers Grid(Host host)
    {
        // Preloaded_Name registers this grid under "Grid" in the level's Preloaded_Pathfinding,
        // which the first grid test checks with Assert.Same.
        Run(host, "tap right", "click", "wait 4", "spawn Grid LoadPathfindingForAllTeachers", "set Grid.LoadPathfindingForAllTeachers.Preloaded_Name Grid");
        // P0 at the origin, P1 three units along x, P2 at (3,0,4): P0 to P2 is a 3-4-5 triangle's
        // long side.
        Place(host, "MovePoint", "Grid", "P0 0,0,0", "P1 3,0,0", "P2 3,0,4");
        // Clearing HIDE_ALL_TRANSITIONS on P0 alone makes it the shown point; P1 and P2 keep
        // theirs hidden.
        Run(host, "set P0.MovePoint.HIDE_ALL_TRANSITIONS false", "wait 0.1");
        return Get<LoadPathfindingForAllTeachers>("Grid");
    }

    /// <summary>
    /// Keeps the Transitions order, so the asserts also check the order in which links were built.
    /// </summary>
    static string[] Links(string point) { return Get<MovePoint>(point).Transitions.Select(t => t.End_Point.name).ToArray(); }

    [Fact]
    public void Job25_GizmosOnRebuildTheGridSuckAndSpitSubTargetsAndDraw()
    {
        Host host = Harness.Start();
        LoadPathfindingForAllTeachers grid = Grid(host);
        Assert.Same(grid, LINKER.m._GAMELEVEL.Preloaded_Pathfinding["Grid"]);
        Run(host, "set Grid.LoadPathfindingForAllTeachers.BUILD_GRID_NOW true", "wait 0.1");
        Assert.True(grid.BUILD_GRID_NOW && Links("P0").Length == 0);     // waits for the editor's drawing

        // Turning gizmos on lets the pending build run, and the build clears its own flag.
        Run(host, "gizmos on");
        Assert.False(grid.BUILD_GRID_NOW);
        Assert.Equal(new[] { "P1", "P2" }, Links("P0"));
        Assert.Equal(new[] { "P0", "P1" }, Links("P2"));
        // P2 minus P0 is (3,0,4), length 5, normalised to (0.6,0,0.8); it is P0's second link
        // because P1 is listed first.
        Assert.True(Get<MovePoint>("P0").Transitions[1].Start_Direction == new Vector3(0.6f, 0f, 0.8f));   // straight at P2
        Assert.True(Get<MovePoint>("P1").Transitions[0].Start_Direction == Vector3.zero);   // its transitions hidden: not drawn, not fixed
        // Every desk and move point draws each frame, the shown point its two links too.
        int draws = Gizmos.Draw_Calls;
        host.Execute("wait 0.02");
        // The lower bound is one draw per desk script and per move point, plus 4 for the shown
        // point's links; >= allows other draws in the frame.
        Assert.True(Gizmos.Draw_Calls - draws >= Object.FindObjectsOfType<DolphinStudentUniqueness>().Length + Object.FindObjectsOfType<MovePoint>().Length + 4);

        Run(host, "set Grid.LoadPathfindingForAllTeachers.BUILD_GRID_NOW true");   // a rebuild replaces, adds none
        Assert.Equal(new[] { "P0", "P2" }, Links("P1"));
        Run(host, "set Grid.LoadPathfindingForAllTeachers.REMOVE_GRID_NOW true");
        // Removing empties every point's transitions and resets its own flag.
        Assert.True(Links("P0").Length + Links("P1").Length + Links("P2").Length == 0 && !grid.REMOVE_GRID_NOW);

        // The model and its prefab stand at x=100, away from the grid at the origin; the prefab's
        // radius 0.5 is what a spat collider must carry.
        Run(host, "spawn Model TeacherManageColliders", "spawn Prefab SphereCollider", "set Prefab.SphereCollider.radius 0.5", "set Prefab.Transform.position 100,-10,0",
            "set Model.TeacherManageColliders.ColliderPrefab @Prefab", "set Model.Transform.position 100,0,0");
        Place(host, "Transform", "Model", "LeftFin 101,1,0", "TopFin 100,2,0");
        // Each 0SUBTARGET sits half a unit from its fin, along x for the left fin and y for the
        // top fin; SPIT must restore these places.
        Place(host, "SphereCollider", "LeftFin", "0SUBTARGET 101.5,1,0");
        host.Execute("wait 0.02");
        Place(host, "SphereCollider", "TopFin", "0SUBTARGET 100,2.5,0");
        Run(host, "wait 0.02", "set Model.TeacherManageColliders.SUCK true");
        TeacherManageColliders model = Get<TeacherManageColliders>("Model");
        // After SUCK both fins are empty, and m_Parents names each fin once, in order, for SPIT to
        // rebuild from.
        Assert.Equal(0, Host.Find("LeftFin").transform.childCount + Host.Find("TopFin").transform.childCount);
        Assert.Equal(new[] { "LeftFin", "TopFin" }, model.m_Parents);
        Run(host, "set Model.TeacherManageColliders.SPIT true", "gizmos off");
        Transform fin = Host.Find("LeftFin").transform.GetChild(0), top = Host.Find("TopFin").transform.GetChild(0);
        Assert.Equal("0SUBTARGET", fin.name);
        Assert.True(fin.position == new Vector3(101.5f, 1f, 0f) && top.position == new Vector3(100f, 2.5f, 0f));
        Assert.Equal(0.5f, top.GetComponent<SphereCollider>().radius);   // the prefab's collider
        Assert.Empty(model.m_Parents);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job25_AStraightTransitionFollowsItsPointAFreeOneKeepsItsDirections()
    {
        Host host = Harness.Start();
        Grid(host);
        Run(host, "gizmos on", "set Grid.LoadPathfindingForAllTeachers.BUILD_GRID_NOW true");
        // Transition 0 is made free with both directions set to back; moving P2 then shows that
        // only the straight transition is recomputed.
        MoveTransition free = Get<MovePoint>("P0").Transitions[0];
        free.STRAIGHT_PATH = false;
        free.FREE_PATH = true;
        free.Start_Direction = free.End_Direction = Vector3.back;
        // P2 moves straight behind P0 to (0,0,-4), so the straight link's normalised direction is
        // (0,0,-1), Vector3.back.
        Run(host, "set P2.Transform.position 0,0,-4", "wait 0.1");
        Assert.True(Get<MovePoint>("P0").Transitions[1].Start_Direction == Vector3.back);   // to P2, where it went
        Assert.True(free.Start_Direction == Vector3.back && free.End_Direction == Vector3.back);
    }
}
