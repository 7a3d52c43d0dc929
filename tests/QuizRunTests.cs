/*
 * Drives level 1 into its quiz through the Harness host and checks the questions dealt, when the
 * clock ends the quiz, and how music, one-shots and loops play. ToQuiz starts the host, enters the
 * level and waits for CreateQuestionTexture to exist. It then attaches the QuestionCamera recorder
 * before Harness.ToQuiz, so the texts behind each sheet are stored in the static Shots map, keyed
 * by that sheet's target texture. The first test matches those recordings against the question
 * files on disk. Shots is static and shared by every test, so the test that reads it clears it
 * before entering the quiz.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The quiz's questions, its clock and its sounds (jobs 4, 8, 16).
public class QuizRunTests
{
    /// <summary>
    /// Read through LINKER on every access rather than cached, so it always returns the GameLevel
    /// LINKER holds at that moment.
    /// </summary>
    static GameLevel Level { get { return LINKER.m._GAMELEVEL; } }

    // Plays the question camera's part: what it would render into each sheet's texture.
    public class QuestionCamera : MonoBehaviour
    {
        /// <summary>
        /// Each value holds the question text at index 0, followed by the answer texts in
        /// Answer_Text's order. A later enable for the same texture overwrites the earlier entry.
        /// </summary>
        public static readonly Dictionary<Texture, string[]> Shots = new Dictionary<Texture, string[]>();

        /// <summary>
        /// Records on every enable of the camera object, reading whatever texts
        /// CreateQuestionTexture holds at that moment.
        /// </summary>
        void OnEnable()
        {
            CreateQuestionTexture m = CreateQuestionTexture.m;
            // Questions with a picture and questions without one use different text fields; the
            // field whose GameObject is active holds the current question.
            string question = (m.QuestionPic_Text.gameObject.activeSelf ? m.QuestionPic_Text : m.QuestionNoPic_Text).text;
            Shots[m.Camera_ViewQuestion.targetTexture] = new[] { question }.Concat(m.Answer_Text.Select(t => t.text)).ToArray();
        }
    }

    /// <summary>
    /// The recorder has to be added after CreateQuestionTexture.m exists but before Harness.ToQuiz;
    /// otherwise the enables that happen while the quiz's sheets are built would go unrecorded.
    /// </summary>
    static Host ToQuiz()
    {
        Host host = Harness.Start();
        host.Execute("tap right");
        host.Execute("click");
        // Fails the test if CreateQuestionTexture.m has not appeared within 5 s of engine time.
        Assert.True(Engine.RunUntil(() => CreateQuestionTexture.m != null, 5f));
        CreateQuestionTexture.m.Camera_ViewQuestion.gameObject.AddComponent<QuestionCamera>();
        Harness.ToQuiz(host);
        // Waits up to 20 s for the sheets to be ready, so callers can read Current_Questions as
        // soon as this returns.
        Assert.True(Engine.RunUntil(() => CreateQuestionTexture.m.Current_Questions_Ready, 20f));
        return host;
    }

    [Fact]
    public void QuestionsComeFromTheFilesShuffledWithEachSheetsRightLetter()
    {
        QuestionCamera.Shots.Clear();
        ToQuiz();
        string dir = Path.Combine(Harness.Root, "Assets/StreamingAssets/Questions/History/Texts");
        Dictionary<string, string[]> files = Directory.GetFiles(dir).Select(File.ReadAllLines).ToDictionary(l => l[0]);
        // Takes the first ten materials of the 1024 list; each material's name is read as that
        // sheet's right letter.
        List<Material> sheets = CreateQuestionTexture.m.Current_Questions[1024].Take(10).ToList();
        List<string> letters = sheets.Select(m => m.name).ToList();
        List<string> asked = new List<string>();
        for (int i = 0; i < 10; i++)
        {
            // A sheet material's main texture is the camera target it was rendered into, which
            // links it to its recorded Shots entry.
            string[] shot = QuestionCamera.Shots[sheets[i].mainTexture];
            string[] file = files[shot[0]];
            // The same four answers in any order: the sheet reorders the file's answers but drops
            // or adds none.
            Assert.Equal(file.Skip(1).Take(4).OrderBy(a => a), shot.Skip(1).OrderBy(a => a));
            // The file's first answer must sit at the sheet's letter. For letter "c",
            // "abcd".IndexOf gives 2, so shot[3] must equal file[1].
            Assert.Equal(file[1], shot[1 + "abcd".IndexOf(letters[i])]);
            asked.Add(shot[0]);
        }
        // Ten distinct question texts means no question appears twice in one quiz.
        Assert.Equal(10, asked.Distinct().Count());
        // More than one distinct letter across the ten sheets shows the right answer does not
        // always land in the same place.
        Assert.True(letters.Distinct().Count() > 1);
        Assert.Contains("correct: " + string.Join(" ", letters), Harness.Output.ToString());
    }

    // Key 2 between generations: sheets are built for both colours, and each refilled pool of
    // the two is dealt (player, then each neighbour, question by question) in either order.
    [Fact]
    public void TwoSheetColoursAreBuiltAndDealtInEitherOrder()
    {
        Host host = Harness.Start();
        host.Execute("tap right");
        host.Execute("click");
        // Waits for the first set of questions to finish before pressing the key, so the
        // regeneration starts from a completed state.
        Assert.True(Engine.RunUntil(() => CreateQuestionTexture.m != null && CreateQuestionTexture.m.Current_Questions_Ready, 20f));
        host.Execute("key Alpha2");
        // Calls GenerateSomeQuestions with the argument 1 through the host, then waits up to 30 s
        // for the sheets to be rebuilt.
        host.Execute("call CreateQuestionTexture.CreateQuestionTexture.GenerateSomeQuestions 1");
        Assert.True(Engine.RunUntil(() => CreateQuestionTexture.m.Current_Questions_Ready, 30f));
        // Twenty entries under 1024, where the single-colour quiz in the first test reads ten.
        Assert.Equal(20, CreateQuestionTexture.m.Current_Questions[1024].Count);
        // For each question q this takes the player's colour index, then each other student's, and
        // flattens the result question by question.
        int[] dealt = Enumerable.Range(0, 10).SelectMany(q => new[] { Level.Player_Character }.Concat(Level.All_Other_Students).Select(d => d.Sheet_Color_Index[q])).ToArray();
        // Chunk(2) splits the flattened array into consecutive pairs; the assert passes if any
        // pair begins with colour index 1.
        Assert.Contains(dealt.Chunk(2), pair => pair[0] == 1);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WhenTheSongEndsTheClockEndsTheQuizShowingItsTime()
    {
        Host host = ToQuiz();
        // Gives the quiz up to 260 s of engine time to end by itself, with no hand-in.
        Assert.True(Engine.RunUntil(() => Level.Menu_Index == GameStates.FinalSheet_Menu, 260f));
        // The clock stops between 240 and 241 s, which the output and the saved best time must
        // show as 4:00.
        Assert.InRange(Level.time_passed, 240f, 241f);
        FinalSheet sheet = Level.Player_Character.Final_Sheet;
        // The buttons appear once the final sheet has finished drawing, and only then is its state
        // printed.
        Assert.True(Engine.RunUntil(() => !sheet.HIDE_BUTTONS, 10f));
        host.Execute("state");
        Assert.Contains("time 4:00", Harness.Output.ToString());
        Assert.Equal("4:00", LINKER.m._METADATA.GetBestLevelTime(1));
    }

    [Fact]
    public void OneShotsPlayUnderTheHolderMusicCrossfadesAndLoopsFade()
    {
        Host host = ToQuiz();
        // After 1.5 s the crossfade is expected to be over: Gameplay is playing at volume 0.5 and
        // the other source is silent.
        Engine.RunSeconds(1.5f);
        AudioSource[] music = LINKER.m._AUDIO.m_AudioSources;
        // Single throws unless exactly one source holds the Gameplay clip.
        AudioSource quiz = music.Single(a => a.clip.name == "Gameplay");
        Assert.True(quiz.isPlaying);
        Assert.Equal(0.5f, quiz.volume);
        Assert.Equal(0f, music.Single(a => a != quiz).volume);

        Transform shots = LINKER.m._HOLDER.Audio_One_Shots_Holder;
        // Marking answer a spawns the pencil one-shot under the one-shots holder, and 1.2 s later
        // that object has been removed.
        host.Execute("point a");
        host.Execute("click");
        Assert.Contains(shots.Cast<Transform>(), t => t.name == "PencilSelfScribble_1(Clone)");
        Engine.RunSeconds(1.2f);
        Assert.DoesNotContain(shots.Cast<Transform>(), t => t.name == "PencilSelfScribble_1(Clone)");

        Transform loops = LINKER.m._HOLDER.Audio_Loops_Holder;
        host.Execute("call AUDIO_LOOP.AUDIO_LOOP.StartAudioLoop StudentClassChatter");
        // Starting the same loop a second time while it plays adds no second object; the holder
        // keeps one child.
        host.Execute("call AUDIO_LOOP.AUDIO_LOOP.StartAudioLoop StudentClassChatter");
        Assert.Single(loops.Cast<Transform>());
        AudioSource chatter = loops.GetChild(0).GetComponent<AudioSource>();
        // Just after starting, the loop is still fading in below 0.2 volume, and 1.2 s later it
        // reaches full volume.
        Assert.True(chatter.volume < 0.2f);
        host.Execute("wait 1.2");
        Assert.Equal(1f, chatter.volume);
        host.Execute("call AUDIO_LOOP.AUDIO_LOOP.StopAudioLoop StudentClassChatter");
        host.Execute("wait 0.3");
        // 0.3 s into the stop, the fade-out has the volume between 0.1 and 0.7; 0.5 s after that,
        // the loop object is gone.
        Assert.InRange(chatter.volume, 0.1f, 0.7f);
        host.Execute("wait 0.5");
        Assert.Empty(loops.Cast<Transform>());

        // Started again while still fading out, the loop fades back in and stays.
        foreach (string l in new[] { "StartAudioLoop", "wait 0.5", "StopAudioLoop", "wait 0.1", "StartAudioLoop", "wait 1" })
            host.Execute(l.StartsWith("wait") ? l : "call AUDIO_LOOP.AUDIO_LOOP." + l + " StudentClassChatter");
        // After a start, a stop 0.5 s later, a restart 0.1 s after that and a further second,
        // exactly one loop object remains, at volume 1.
        Assert.Equal(1f, Assert.Single(loops.Cast<Transform>()).GetComponent<AudioSource>().volume);
    }
}
