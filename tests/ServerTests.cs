using System;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using UnityStandIn;
using Xunit;

// Jobs 19, 20: the scripts that talk to the quiz server, against its stand-in on loopback.
public class ServerTests
{
    // The server on a free loopback port with a docs folder and log of its own; stopped and removed at the end.
    sealed class Served : IDisposable
    {
        public readonly string Docs = Path.Combine(Path.GetTempPath(), "quiz-docs-" + Guid.NewGuid().ToString("N"));
        public readonly QuizServer Server;
        public string Log { get { return Path.Combine(Docs, "log.txt"); } }

        public Served()
        {
            Directory.CreateDirectory(Docs);
            Server = new QuizServer(QuizServer.FreePort(), Docs, Log);
            Server.Start();
        }

        // A document for the device's id: one field a line.
        public void Doc(int num, params string[] fields)
        {
            string dir = Path.Combine(Docs, SystemInfo.deviceUniqueIdentifier);
            Directory.CreateDirectory(dir);
            File.WriteAllLines(Path.Combine(dir, num + ".txt"), fields);
        }

        public string[] Lines() { return File.Exists(Log) ? File.ReadAllLines(Log) : new string[0]; }

        public void Dispose() { Server.Stop(); Directory.Delete(Docs, true); }
    }

    static LoadQuestionsFromServer Poller(Host host, string name, string url)
    {
        host.Execute("spawn " + name + " LoadQuestionsFromServer");
        host.Execute("set " + name + ".LoadQuestionsFromServer.URL " + url);
        return Host.Find(name).GetComponent<LoadQuestionsFromServer>();
    }

    [Fact]
    public void Job19_ServedQuestionsFillTheListAndEachPollFetchesThemAgain()
    {
        Host host = Harness.Start();
        using (Served s = new Served())
        {
            s.Doc(1, "Which sea is the saltiest?", "Dead", "Red", "Black", "White");
            LoadQuestionsFromServer poll = Poller(host, "Poll", s.Server.Url);
            host.Execute("wait 2");
            Assert.Equal(new[] { "Which sea is the saltiest?" }, poll.m_Questions.Select(q => q.Question_Text));
            Assert.Equal(new[] { "Dead", "White" }, new[] { poll.m_Questions[0].A_Text, poll.m_Questions[0].D_Text });

            s.Doc(2, "How many legs has a spider?", "Eight", "Six", "Ten", "Four");
            host.Execute("wait 26");
            Assert.Single(poll.m_Questions);                    // the next poll is 30 s after the last
            host.Execute("wait 4");
            // Every poll adds all the documents it is served, the new one last.
            Assert.Equal(3, poll.m_Questions.Count);
            Assert.Equal("How many legs has a spider?", poll.m_Questions[2].Question_Text);
        }
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ServedDocumentRules_ShortSkipped_SixFieldsFetchAPicture_WrongUrlLeavesTheListEmpty()
    {
        Host host = Harness.Start();
        using (Served s = new Served())
        {
            s.Doc(1, "Only four", "fields", "are", "here");
            s.Doc(2, "Name the map", "North", "South", "East", "West", "map.png");
            LoadQuestionsFromServer poll = Poller(host, "Poll", s.Server.Url);
            LoadQuestionsFromServer wrong = Poller(host, "Wrong", "http://127.0.0.1:" + QuizServer.FreePort() + "/");
            host.Execute("wait 2");
            QuestionData q = Assert.Single(poll.m_Questions);
            Assert.Equal("Name the map", q.Question_Text);
            // Six fields: the document fetched again as the picture's bytes.
            Assert.NotEmpty(q.PictureBytes);
            Assert.Empty(wrong.m_Questions);
        }
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job20_CrashTestPlaysRandomLevelsThroughAndTheServerRecordsItsLog()
    {
        Host host = Harness.Start();
        using (Served s = new Served())
        {
            host.Execute("set GameTesting.GameTesting.RUN_CRASH_TEST true");
            host.Execute("set CrashTest.CrashTest.URL " + s.Server.Url);
            host.Execute("set CrashTest.CrashTest.enabled true");
            // The level loads 6 s after the menu, then the teacher lectures.
            Assert.True(Engine.RunUntil(() => LINKER.m._GAMELEVEL != null && LINKER.m._GAMELEVEL.Menu_Index == GameStates.PLAYING, 60f));
            int level = LINKER.m.Current_Level_Index;
            Assert.InRange(level, 1, 11);

            // The controller rests on the sheet's menu corner: the crash test's own submits hand in.
            host.Execute("point MainMenu");
            Assert.True(Engine.RunUntil(() => LINKER.m._GAMELEVEL.Menu_Index == GameStates.FinalSheet_Menu, 15f));
            Assert.NotNull(LINKER.m._GAMELEVEL.Player_Character.Final_Sheet);

            // Then the next random level; every line under one run's id.
            Assert.True(Engine.RunUntil(() => s.Lines().Count(l => l.Contains("\tlevel ")) == 2, 20f));
            string[] lines = s.Lines();
            Assert.Equal("level " + level, lines[0].Split('\t')[1]);
            Assert.Contains(lines, l => l.EndsWith("about to read "));   // the question files it read, pushed by CreateQuestionTexture
            Assert.Single(lines.Select(l => l.Split('\t')[0]).Distinct());
        }
        Assert.Empty(Engine.Errors);
    }
}
