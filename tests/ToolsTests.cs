/*
 * Exercises developer scripts one at a time: objects are spawned with the host, their fields are
 * wired with set, and they are driven with call, key, touch, hold and wait. Run and Set batch host
 * commands. Get and Active look spawned objects up by name through Host.Find, and Blocks checks
 * and reads the four colour blocks of a texture. The settings test reads results back through
 * CFF's integer config keys. The swipe tests share one set of four detectors built by
 * SwipeDetectors. The render, spin and level tests check transforms, materials, render queues and
 * shader floats after the scripts have run for a stretch of engine time.
 */
using System;
using System.IO;
using System.Linq;
using Player;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using Object = UnityEngine.Object;

// Jobs 17, 18, 22, 24, 26, 27: scripts a developer attaches in the editor, run on the calendar
// with the player's spawn/set/call/key/touch/wait.
public class ToolsTests
{
    /// <summary>
    /// Executes the lines in the order given, all through the same host.
    /// </summary>
    static void Run(Host host, params string[] lines) { foreach (string l in lines) host.Execute(l); }

    // "set Script.Field value" for each pair, on one spawned object's script.
    static void Set(Host host, string target, params string[] fields) { foreach (string f in fields) host.Execute("set " + target + "." + f); }

    /// <summary>
    /// Host.Find looks up by object name, and the Throws&lt;HostError&gt; assert below shows that
    /// it throws when no object has that name.
    /// </summary>
    static T Get<T>(string name) where T : Component { return Host.Find(name).GetComponent<T>(); }

    static bool Active(string name) { return Host.Find(name).activeSelf; }

    [Fact]
    public void Job17_SettingsTogglesAndResolutionWriteThroughConfig()
    {
        Host host = Harness.Start();
        // Every object is spawned before any set refers to it with @Name, because those references
        // are resolved by name.
        Run(host, "spawn Monitor Transform", "spawn Oculus Transform", "spawn DK2Off Transform", "spawn DK2On Transform",
            "spawn Settings Settings_Controller", "spawn Display ToggleTwo", "spawn DK2 SpecialDK2", "spawn DK2Toggle ToggleTwo");
        Set(host, "Display.ToggleTwo", "Button_1 Button_MONITOR", "Button_2 Button_OCULUS", "Normal_1 @Oculus", "Normal_2 @Monitor", "Upwards_Target @Settings");
        Set(host, "Settings.Settings_Controller", "OCCULUS_Toggle @Display");
        Set(host, "DK2.SpecialDK2", "Display_Options @Display", "m_Normal @DK2Off");
        Set(host, "DK2Toggle.ToggleTwo", "Button_1 Button_DK2OFF", "Button_2 Button_DK2ON", "Normal_1 @DK2On", "Normal_2 @DK2Off", "Upwards_Target @DK2");
        // The resolution manager is spawned after the toggles are wired, and the short wait lets
        // it start before the first reads.
        Run(host, "spawn Resolution ScreenResolutionManager", "wait 0.1");
        // At the start dk2_only is 0 and the Monitor object is the one shown.
        Assert.Equal(0, CFF.m.I("dk2_only"));
        Assert.True(Active("Monitor") && !Active("Oculus"));

        host.Execute("call DK2Toggle.ToggleTwo.Button_Pressed Button_DK2ON");   // forwarded to SpecialDK2
        // Pressing DK2 on sets both dk2_only and monitor_not_oculus to 1, and the Oculus and DK2On
        // objects become the ones shown.
        Assert.Equal(1, CFF.m.I("dk2_only"));
        Assert.Equal(1, CFF.m.I("monitor_not_oculus"));
        Assert.True(Active("Oculus") && !Active("Monitor") && Active("DK2On") && !Active("DK2Off"));
        host.Execute("call Display.ToggleTwo.Button_Pressed Button_OTHER");     // any other name changes nothing
        Assert.Equal(1, CFF.m.I("dk2_only"));
        host.Execute("call Display.ToggleTwo.Button_Pressed Button_MONITOR");   // the monitor clears DK2 again
        Assert.Equal(0, CFF.m.I("dk2_only"));
        Assert.True(Active("Monitor") && Active("DK2Off"));

        // Width starts at 1920. One press right gives 2560x1440, a second press right stays at
        // 2560, and three presses left from there reach 1280x720.
        Assert.Equal(1920, CFF.m.I("screen_width"));
        host.Execute("call Resolution.ScreenResolutionManager.Button_Pressed Button_RESRIGHT");
        Assert.Equal(new[] { 2560, 1440 }, new[] { CFF.m.I("screen_width"), CFF.m.I("screen_height") });
        // Calling CFF.I through the host echoes its return value to the output, which is how the
        // clamped width is read back.
        Run(host, "call Resolution.ScreenResolutionManager.Button_Pressed Button_RESRIGHT", "call Config.CFF.I screen_width");
        Assert.EndsWith("I returned 2560", Harness.Output.ToString().TrimEnd());   // clamped at the last
        for (int i = 0; i < 3; i++) host.Execute("call Resolution.ScreenResolutionManager.Button_Pressed Button_RESLEFT");
        Assert.Equal(new[] { 1280, 720 }, new[] { CFF.m.I("screen_width"), CFF.m.I("screen_height") });
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Three detectors share object S, and the list detector shares T with the sprite tester; the
    /// Left and Right objects are the sprites it toggles.
    /// </summary>
    static Host SwipeDetectors()
    {
        Host host = Harness.Start();
        Run(host, "spawn S Swipe_Simple", "spawn S Swipe_Queue", "spawn S Swipe_Middle", "spawn T Swipe_List",
            "spawn T TestSwipeBehavior", "spawn Left Transform", "spawn Right Transform");
        Set(host, "T.TestSwipeBehavior", "Swipe_Left_Sprite @Left", "Swipe_Right_Sprite @Right");
        host.Execute("wait 0.1");
        return host;
    }

    /// <summary>
    /// Order is Simple, List, Queue, Middle, and the asserts index into these arrays in that order.
    /// </summary>
    static bool[] Lefts() { return new[] { Get<Swipe_Simple>("S").swipe_left, Get<Swipe_List>("T").swipe_left, Get<Swipe_Queue>("S").swipe_left, Get<Swipe_Middle>("S").swipe_left }; }
    static bool[] Rights() { return new[] { Get<Swipe_Simple>("S").swipe_right, Get<Swipe_List>("T").swipe_right, Get<Swipe_Queue>("S").swipe_right, Get<Swipe_Middle>("S").swipe_right }; }

    [Fact]
    public void Job18_EachDetectorSeesAFastSwipeAndTheSpriteShowsIt()
    {
        Host host = SwipeDetectors();
        Assert.False(Active("Left") || Active("Right"));
        // A 500 px move to the left over 0.3 s, which counts as a fast swipe for every detector.
        Run(host, "touch 600 300 began", "wait 0.3", "touch 100 300 moved");
        Assert.Equal(new[] { false, true, true, true }, Lefts());   // Simple judges at the end
        // The left sprite shows while the left swipe flags are set and hides once they clear.
        Assert.True(Active("Left") && !Active("Right"));
        host.Execute("touch 100 300 ended");
        Assert.True(Get<Swipe_Simple>("S").swipe_left);
        host.Execute("wait 0.1");                                    // no touch clears them all
        Assert.DoesNotContain(true, Lefts());
        Assert.False(Active("Left"));

        // The same 500 px move to the right, ended immediately after the move.
        Run(host, "touch 100 300 began", "wait 0.3", "touch 600 300 moved", "touch 600 300 ended");
        Assert.True(Get<Swipe_Simple>("S").swipe_right && Get<Swipe_List>("T").swipe_right && Get<Swipe_Queue>("S").swipe_right);
        Assert.True(Active("Right"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job18_ASlowShortOrOffPathTouchIsNoSwipe()
    {
        Host host = SwipeDetectors();
        host.Execute("touch 100 300 began");                          // 100 px a second, under 200
        // Steps of 2 px from 102 to 300: a 200 px move spread over many frames, which no detector
        // reports.
        for (int x = 102; x <= 300; x += 2) host.Execute("touch " + x + " 300 moved");
        host.Execute("touch 300 300 ended");
        Assert.DoesNotContain(true, Rights());

        // Each new touch waits 0.1 s first, so the flags from the previous gesture have cleared.
        Run(host, "wait 0.1", "touch 300 300 began", "wait 0.3", "touch 800 700 moved", "touch 800 700 ended");
        Assert.DoesNotContain(true, Rights());                        // fast but 400 px off the path

        // Only a began and one moved sample: Middle already reports left, while List and Queue do
        // not yet.
        Run(host, "wait 0.1", "touch 800 700 began", "touch 300 700 moved");
        Assert.False(Get<Swipe_List>("T").swipe_left || Get<Swipe_Queue>("S").swipe_left);   // two samples: not judged
        Assert.True(Get<Swipe_Middle>("S").swipe_left);
    }

    [Fact]
    public void Job22_QuestionImportWritesTheCsvQuotingCommasAndSkippingShortFiles()
    {
        Host host = Harness.Start();
        // A private temp folder with the Assets layout the import reads, deleted in finally.
        string dir = Path.Combine(Path.GetTempPath(), "quiz-import-" + Guid.NewGuid().ToString("N"));
        string texts = Path.Combine(dir, "Assets", "StreamingAssets", "Questions", "Geo", "Texts");
        Directory.CreateDirectory(texts);
        // questions.txt lists three entries, but only Geo's Texts folder exists.
        File.WriteAllLines(Path.Combine(dir, "Assets", "StreamingAssets", "Questions", "questions.txt"), new[] { "Geo_1_3", "Geo", "Sea_1_2" });
        // Seven lines: the question, four answers, a picture name and a seventh field, all written
        // to one CSV row.
        File.WriteAllLines(Path.Combine(texts, "1.txt"), new[] { "Where is Paris, France?", "Europe", "Asia", "Africa", "Oceania", "paris.png", "cities" });
        // Five lines: the row ends with two empty fields for the picture and seventh columns.
        File.WriteAllLines(Path.Combine(texts, "2.txt"), new[] { "Largest ocean?", "Pacific", "Arctic", "Indian", "Atlantic" });
        // Four lines, fewer than the five the other files have, so this file writes no row.
        File.WriteAllLines(Path.Combine(texts, "3.txt"), new[] { "Too short", "a", "b", "c" });
        try
        {
            // The test switches to the temp folder so the import works under it, and finally
            // restores Harness.Root before deleting the folder.
            Directory.SetCurrentDirectory(dir);
            Run(host, "spawn Import TestQuestionImport", "wait 0.2");
            // Sorted so the comparison does not depend on the order in which the files were
            // written.
            string[] csv = File.ReadAllLines(Path.Combine(dir, "Assets", "WriteQuestions.csv")).OrderBy(l => l).ToArray();
            // A field containing a comma is wrapped in double quotes, and other fields are written
            // bare.
            Assert.Equal(new[] { "\"Where is Paris, France?\",Europe,Asia,Africa,Oceania,paris.png,cities", "Largest ocean?,Pacific,Arctic,Indian,Atlantic,," }, csv);
        }
        finally
        {
            Directory.SetCurrentDirectory(Harness.Root);
            Directory.Delete(dir, true);
        }
    }

    static Color[] Blocks(Texture2D t)
    {
        // Unity counts pixel rows from the bottom, so (0,32) and (32,32) are the upper pair of
        // blocks and (0,0) and (32,0) the lower pair.
        Color[][] blocks = { t.GetPixels(0, 32, 32, 32), t.GetPixels(32, 32, 32, 32), t.GetPixels(0, 0, 32, 32), t.GetPixels(32, 0, 32, 32) };
        Assert.All(blocks, b => Assert.All(b, c => Assert.Equal(b[0], c)));   // each block moved whole
        // One colour per block, in the order they were read.
        return blocks.Select(b => b[0]).ToArray();
    }

    [Fact]
    public void Job24_KeyAColoursThenShufflesTheFourAnswerBlocks()
    {
        Host host = Harness.Start();
        host.Execute("spawn Shuffler RandomizeQuestions");
        // The four block rectangles are given as x,y,w,h; with COLOR true a press fills them with
        // fixed colours.
        Set(host, "Shuffler.RandomizeQuestions", "Material_To_Randomize QuestionPicture", "Randomized_Material Shuffled",
            "Question_A_Pos 0,32,32,32", "Question_B_Pos 32,32,32,32", "Question_C_Pos 0,0,32,32", "Question_D_Pos 32,0,32,32", "COLOR true");
        host.Execute("key A");
        Color[] colours = { Color.red, Color.blue, Color.green, Color.yellow };
        // The first press colours the blocks red, blue, green and yellow in A to D order.
        Assert.Equal(colours, Blocks((Texture2D)Art.Material("Shuffled").mainTexture));

        // The second round shuffles the coloured material itself, with COLOR off.
        Set(host, "Shuffler.RandomizeQuestions", "Material_To_Randomize Shuffled", "COLOR false");
        host.Execute("key A");
        Color[] shuffled = Blocks(Get<RandomizeQuestions>("Shuffler").randomized_texture);
        // The same four colours come back in a different order.
        Assert.Equal(colours.OrderBy(c => c.ToString()), shuffled.OrderBy(c => c.ToString()));
        Assert.NotEqual(colours, shuffled);

        // Each press ranks the four blocks afresh: over many presses all 24 orders turn up.
        var orders = new System.Collections.Generic.HashSet<string>();
        for (int i = 0; i < 200; i++)
        {
            host.Execute("key A");
            Color[] next = Blocks(Get<RandomizeQuestions>("Shuffler").randomized_texture);
            // Records each order as the positions of the new colours in the previous texture, such
            // as "1032"; over 200 presses all 24 permutations of four must appear.
            orders.Add(string.Concat(next.Select(c => Array.IndexOf(shuffled, c))));
            shuffled = next;
        }
        Assert.Equal(24, orders.Count);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job26_FrameFlickerMaterialsHidingAndRenderQueues()
    {
        Host host = Harness.Start();
        Run(host, "spawn F0 MeshRenderer", "spawn F1 MeshRenderer", "spawn Frames ToggleFrame", "set Frames.ToggleFrame.m_MeshRenderers @F0,@F1",
            "spawn S0 Transform", "spawn S1 Transform", "spawn Sprites ToggleSprite", "set Sprites.ToggleSprite.m_Sprites @S0,@S1",
            "spawn Label ToggleFont", "spawn Desk MeshRenderer", "spawn Desk2 MeshRenderer", "spawn Desk3 MeshRenderer",
            "spawn Body SkinnedMeshRenderer", "spawn Body2 SkinnedMeshRenderer", "spawn Body3 SkinnedMeshRenderer", "spawn Random RandomizeMaterial",
            "spawn Fish SkinnedMeshRenderer", "spawn Fish DolphinMaterialSwap",
            "spawn Hide StudentMeshHiding", "spawn Plain StudentMeshHiding", "spawn Front MeshRenderer", "spawn Front ObscuringScript",
            "spawn Back MeshRenderer", "spawn Back UnOccludingScript", "set Front.MeshRenderer.sharedMaterial Glass", "set Back.MeshRenderer.sharedMaterial Glass");
        Set(host, "Label.ToggleFont", "m_evenFont Even", "m_oddFont Odd");
        Set(host, "Random.RandomizeMaterial", "Materials Red,Green", "Render_Targets @Desk,@Desk2,@Desk3", "Skinned_Render_Targets @Body,@Body2,@Body3");
        Set(host, "Fish.DolphinMaterialSwap", "Dolphin_Materials Grey,Pink", "m_Renderer @Fish");
        Set(host, "Hide.StudentMeshHiding", "SKINNED_RENDERER true", "m_SkinnedMeshRenderer @Fish", "m_MeshRenderer @Desk");
        Run(host, "set Desk2.MeshRenderer.enabled false", "set Plain.StudentMeshHiding.m_MeshRenderer @Desk2");   // flag off: a plain mesh, shown
        bool[] seen = new bool[2];
        // Six waits of 0.07 s cross several frames, and Frame_Index parity decides which member of
        // each pair is on.
        for (int i = 0; i < 6; i++)
        {
            host.Execute("wait 0.07");
            // On an even frame F0, S0 and the Even font are on; on an odd frame F1, S1 and the Odd
            // font are.
            bool even = LINKER.m.Frame_Index % 2 == 0;
            seen[even ? 0 : 1] = true;
            Assert.Equal(new[] { even, !even }, new[] { Get<MeshRenderer>("F0").enabled, Get<MeshRenderer>("F1").enabled });
            Assert.Equal(new[] { even, !even }, new[] { Active("S0"), Active("S1") });
            Assert.Equal(even ? "Even" : "Odd", Get<Text>("Label").font.name);
        }
        // Both parities must have been seen, so both states were checked.
        Assert.Equal(new[] { true, true }, seen);

        // Three renderers of each kind over two materials: each gets one, and both are used.
        Assert.Equal(new[] { "Green", "Red" }, new[] { "Desk", "Desk2", "Desk3" }.Select(n => Get<MeshRenderer>(n).sharedMaterial.name).Distinct().OrderBy(n => n));
        Assert.Equal(new[] { "Green", "Red" }, new[] { "Body", "Body2", "Body3" }.Select(n => Get<SkinnedMeshRenderer>(n).sharedMaterial.name).Distinct().OrderBy(n => n));
        // The dolphin renderer gets one of its two materials.
        Assert.Contains(Get<SkinnedMeshRenderer>("Fish").sharedMaterial.name, new[] { "Grey", "Pink" });
        Assert.True(Get<SkinnedMeshRenderer>("Fish").enabled);
        // With SKINNED_RENDERER true, the hider disables its mesh renderer Desk while the skinned
        // renderer Fish stays on; Desk2, under the hider with the flag off, is turned back on.
        Assert.False(Get<MeshRenderer>("Desk").enabled);
        Assert.True(Get<MeshRenderer>("Desk2").enabled);
        // The obscuring script leaves Front's material at render queue 2002, and the unoccluding
        // one leaves Back's at 1.
        Assert.Equal(2002, Get<MeshRenderer>("Front").sharedMaterial.renderQueue);
        Assert.Equal(1, Get<MeshRenderer>("Back").sharedMaterial.renderQueue);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job26_SpinScrollPuffCameraSwapDirectionAndLaser()
    {
        Host host = Harness.Start();
        Run(host, "spawn Spinner Renneren.SimpleSpin", "set Spinner.Renneren.SimpleSpin.SpinVector 0,2,0",
            "spawn Scroller SideScroll", "spawn Puff SmokePuff", "spawn Cam Camera", "spawn Cam QuickAndDirtyNightmareMode",
            "spawn RoomA Transform", "spawn RoomB Transform", "spawn Swap DemoSwapClassrooms", "spawn Dir TestDirection",
            "spawn Aim Transform", "spawn Wall SphereCollider", "spawn Beam LineRenderer", "spawn Eye LazerPointer");
        // Each "Name x,y,z" entry becomes a position set; for example, "Puff 0,0,5" turns into
        // "set Puff.Transform.position 0,0,5".
        foreach (string p in new[] { "Puff 0,0,5", "Dir 5,0,0", "Aim 0,1,1", "Wall 0,1,5", "Eye 0,1,0" })
            host.Execute("set " + p.Replace(" ", ".Transform.position "));
        Set(host, "Swap.DemoSwapClassrooms", "Hide_One @RoomA", "Hide_Two @RoomB");
        Set(host, "Eye.LazerPointer", "MOVING true", "m_LineRenderers @Beam", "Target_Directions @Aim");
        // Gizmo drawing is switched on for the one-second run and switched off again afterwards.
        Run(host, "gizmos on", "wait 1", "gizmos off");
        Assert.Equal(new Vector3(0, 0, -1), Get<Transform>("Puff").forward);   // faces away from the origin's mirror
        float yaw = Get<Transform>("Spinner").eulerAngles.y;
        // 0.2 s at 0.02 s a frame is 10 frames, so a 2 degree spin turns 20 degrees; DeltaAngle
        // keeps wrap-around past 360 from spoiling the difference.
        host.Execute("wait 0.2");
        Assert.Equal(20f, Mathf.DeltaAngle(yaw, Get<Transform>("Spinner").eulerAngles.y), 3);   // 2 degrees a frame
        Assert.True(Active("RoomA") && !Active("RoomB"));
        Assert.Equal(new Vector3(-1, 0, 0), Get<TestDirection>("Dir").Him_Me);
        // The ray from Eye at (0,1,0) toward Aim at (0,1,1) runs along +z and meets the sphere
        // centred at z 5 at z 4.5, which is where the default 0.5 radius puts its surface.
        Assert.Equal(new Vector3(0, 0, 4.5f), Get<LineRenderer>("Beam").GetPosition(1) - new Vector3(0, 1, 0));   // hits the wall's sphere

        // With Aim moved to (1,1,0) the beam points along +x and hits nothing, while holding right
        // moves the scroller.
        Run(host, "set Aim.Transform.position 1,1,0", "hold right", "release right");
        Assert.Equal(2f, Get<Transform>("Scroller").position.x, 3);   // one unit a frame held
        // A miss ends 10 units from Eye along the aim: (0,1,0) plus (10,0,0).
        Assert.Equal(new Vector3(10, 1, 0), Get<LineRenderer>("Beam").GetPosition(1));   // a miss ends along the aim
        host.Execute("key left");
        // One press of left moves the scroller back one unit, to 1.
        Assert.Equal(1f, Get<Transform>("Scroller").position.x, 3);
        host.Execute("key P");
        // P switches the camera off, and a second P switches it back on.
        Assert.False(Get<Camera>("Cam").enabled);
        host.Execute("key P");
        Assert.True(Get<Camera>("Cam").enabled);
        host.Execute("key 0");
        // Key 0 shows RoomB and hides RoomA, and key 9 swaps them back.
        Assert.True(!Active("RoomA") && Active("RoomB"));
        host.Execute("key 9");
        Assert.True(Active("RoomA") && !Active("RoomB"));
        Assert.NotNull(Host.Find("Puff"));
        host.Execute("wait 0.5");
        Assert.Throws<HostError>(() => Host.Find("Puff"));              // gone after 2 s
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job26_FpsLabelBenchmarkTextsCoroutinesAndBubbles()
    {
        Host host = Harness.Start();
        Run(host, "spawn Fps DEBUG", "set Fps.DEBUG.SHOW_FPS true", "spawn Bench TMPro.Examples.Benchmark03",
            "set Bench.TMPro.Examples.Benchmark03.NumberOfNPC 3", "spawn Legacy TMPro.Examples.Benchmark03", "spawn Threads TestThreads",
            "spawn Prefab Transform", "spawn Bubbles BubbleManager", "set Bubbles.BubbleManager.Particle_Bubbles @Prefab");
        Set(host, "Legacy.TMPro.Examples.Benchmark03", "SpawnType 1", "NumberOfNPC 2", "TheFont Arial");
        host.Execute("wait 1");
        Assert.Contains("label: 50 FPS", Harness.Output.ToString());   // 0.02 s frames
        // Three TextMeshPro "@" objects at font size 96 from the benchmark set to three NPCs.
        Assert.Equal(3, Object.FindObjectsOfType<TextMeshPro>().Count(t => t.text == "@" && t.fontSize == 96));
        // The SpawnType 1 benchmark makes legacy TextMesh objects: two of them, using the Arial
        // font, each with its renderer using that font's material.
        Assert.Equal(2, Object.FindObjectsOfType<TextMesh>().Count(t => t.text == "@" && t.font.name == "Arial"
            && t.GetComponent<MeshRenderer>().sharedMaterial == t.font.material));

        TestThreads threads = Get<TestThreads>("Threads");
        Assert.Contains("MainThread", Engine.Coroutines(threads));
        // About 5.5 s have passed since spawning, past the 5 s point at which the coroutine is
        // stopped.
        host.Execute("wait 4.5");                                       // stopped by name after 5 s
        Assert.Empty(Engine.Coroutines(threads));

        Run(host, "call Bubbles.BubbleManager.SpawnBubble", "call Bubbles.BubbleManager.SpawnBubble");
        // Two calls in a row spawn only one bubble, because the second falls inside the 2 s gap;
        // 2.1 s later the bubble is gone.
        Assert.Equal(1, Get<Transform>("Bubbles").childCount);          // once per 2 s
        Assert.Contains("sounds: [Bubbles_1(Clone)]", Harness.Output.ToString());
        host.Execute("wait 2.1");
        Assert.Equal(0, Get<Transform>("Bubbles").childCount);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job26_PlannerGlowAndTeacherDissolveInALevel()
    {
        Host host = Harness.Start();
        Run(host, "tap right", "click", "wait 4");                      // they read the level's GameLevel
        Assert.NotNull(LINKER.m._GAMELEVEL);
        // The dissolve renderer carries two materials and the refraction renderer one.
        Run(host, "spawn Planner MeshRenderer", "set Planner.MeshRenderer.sharedMaterial Planner", "spawn Planner HighlightClassPlanner",
            "set Planner.HighlightClassPlanner.m_MeshRenderer @Planner", "spawn Dissolve SkinnedMeshRenderer",
            "set Dissolve.SkinnedMeshRenderer.materials Skin,Eyes", "spawn Refraction SkinnedMeshRenderer",
            "set Refraction.SkinnedMeshRenderer.materials Glass", "spawn Ghost TeacherInvisibilityEffect");
        // Dissolve_Maps are the textures the effect picks its _SliceGuide from, which is why the
        // guide's name must start with Noise.
        Set(host, "Ghost.TeacherInvisibilityEffect", "Dissolve_Renderer @Dissolve", "Refraction_Renderer @Refraction", "Dissolve_Maps Noise1,Noise2");
        host.Execute("wait 0.5");
        Material planner = Get<MeshRenderer>("Planner").sharedMaterial;
        Assert.Equal(0f, planner.GetFloat("_Blend"));                   // dark until a menu item is picked
        // Setting SELECTING_MENU_ITEM raises _Blend to about 0.5 within 0.6 s, and it stays there.
        Run(host, "set GameLevel.GameLevel.SELECTING_MENU_ITEM true", "wait 0.6");
        Assert.Equal(0.5f, planner.GetFloat("_Blend"), 2);              // faded in, held

        // f hides the teacher: after 1.1 s _SliceAmount is 1, and a second f brings it back to 0
        // and shows the teacher again.
        host.Execute("key f");
        TeacherInvisibilityEffect ghost = Get<TeacherInvisibilityEffect>("Ghost");
        Assert.False(ghost.Is_Visible);
        host.Execute("wait 1.1");
        Material skin = Get<SkinnedMeshRenderer>("Dissolve").sharedMaterial;
        Assert.Equal(1f, skin.GetFloat("_SliceAmount"));               // dissolved
        Assert.StartsWith("Noise", skin.GetTexture("_SliceGuide").name);
        Run(host, "key f", "wait 1.1");
        Assert.True(ghost.Is_Visible);
        Assert.Equal(0f, skin.GetFloat("_SliceAmount"));
        Harness.ToQuiz(host);                                           // in the quiz the calm teacher's dissolve settles, shown
        Run(host, "key f", "wait 1.1");
        Assert.True(ghost.Is_Visible);
        Assert.Equal(0f, skin.GetFloat("_SliceAmount"));
    }

    [Fact]
    public void Job27_TextHelpersThroughTheirCaller()
    {
        Host host = Harness.Start();
        Run(host, "spawn Words Text", "spawn Mouth Transform", "spawn Panel RectTransform", "spawn Panel CanvasGroup", "spawn Bubble TeacherSpeaks");
        Set(host, "Bubble.TeacherSpeaks", "m_Text @Words", "m_Bubble @Panel", "m_BubbleCanvasGroup @Panel", "Current_Mouth_Position @Mouth");
        // SetText upper-cases the words before showing them.
        host.Execute("call Bubble.TeacherSpeaks.SetText the quick brown fox jumps");
        Text words = Get<Text>("Words");
        Assert.Equal("THE QUICK BROWN FOX JUMPS", words.text);
        // 100 wide at 8.4 a letter wraps after "THE QUICK ", the widest line: 84, centred by 8.
        Assert.Equal(8f, words.rectTransform.anchoredPosition.x, 3);
        Assert.Empty(Engine.Errors);
    }
}
