// Stand-in for the quiz web server (getnums.php, getdoc.php, crashlog.php), which can't be had here.
// Its documents folder is laid out as:
//   <docs>/<id>/<num>.txt  one folder per user id (the game sends SystemInfo.deviceUniqueIdentifier),
//                          one file per document, <num> a plain non-negative integer ("7", not "07").
//                          A document's fields are the file's non-blank lines, in order; a '~' inside a
//                          line splits it in the game. LoadQuestionsFromServer skips documents with
//                          fewer than 5 fields, reads fields 0..4, and with exactly 6 fields fetches the
//                          same getdoc URL again as its picture bytes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public class QuizServer : IDisposable
{
    readonly HttpListener m_Listener = new HttpListener();
    readonly string m_Docs, m_Log;
    readonly object m_LogLock = new object();
    Task m_Loop;

    public int Port { get; private set; }
    public string Url { get { return "http://127.0.0.1:" + Port + "/"; } }

    public QuizServer(int port, string docsFolder, string logPath)
    {
        Port = port; m_Docs = Path.GetFullPath(docsFolder); m_Log = Path.GetFullPath(logPath);
        m_Listener.Prefixes.Add(Url);
    }

    // A loopback port that is free right now (for tests).
    public static int FreePort()
    {
        var l = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
        l.Start(); int port = ((IPEndPoint)l.LocalEndpoint).Port; l.Stop(); return port;
    }

    public void Start()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(m_Log));
        m_Listener.Start();
        m_Loop = Task.Run(async () =>
        {
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = await m_Listener.GetContextAsync().ConfigureAwait(false); }
                catch (Exception) { return; }            // listener stopped
                _ = Task.Run(() => Handle(ctx));         // one task a request: a slow client blocks nobody
            }
        });
    }

    public void Stop()
    {
        if (!m_Listener.IsListening) return;
        m_Listener.Stop(); m_Listener.Close();
        m_Loop.Wait();
    }

    public void Dispose() { Stop(); }

    void Handle(HttpListenerContext ctx)
    {
        string raw = ctx.Request.RawUrl ?? "/", path = raw.Split('?')[0];
        var args = new Dictionary<string, string>();
        foreach (string pair in raw.Substring(path.Length).TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] kv = pair.Split('=', 2);
            args.TryAdd(Decode(kv[0]), kv.Length > 1 ? Decode(kv[1]) : "");
        }
        string dir = Path.Combine(m_Docs, Arg(args, "id"));
        int status = 404; string body = "";
        if (path == "/getnums.php")
        {
            status = 200;
            if (Directory.Exists(dir))
                body = string.Join("~", Directory.GetFiles(dir, "*.txt").Select(f => int.Parse(Path.GetFileNameWithoutExtension(f))).OrderBy(n => n));
        }
        else if (path == "/getdoc.php")
        {
            string file = Path.Combine(dir, Arg(args, "num") + ".txt");
            if (File.Exists(file))
            {
                status = 200;
                body = string.Join("~", File.ReadAllLines(file, Encoding.UTF8).Where(l => !string.IsNullOrWhiteSpace(l)));
            }
        }
        else if (path == "/crashlog.php")
        {
            string line = Arg(args, "guid") + "\t" + Arg(args, "message").Replace("\r\n", "\n").Replace('\r', '\n').Replace("\n", "\\n");
            lock (m_LogLock) File.AppendAllText(m_Log, line + "\n", new UTF8Encoding(false));
            status = 200; body = "OK";
        }
        Console.WriteLine(ctx.Request.HttpMethod + " " + raw + " -> " + status);
        try
        {
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "text/plain; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
        catch (Exception) { ctx.Response.Abort(); }      // client gone or server stopped
    }

    static string Decode(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }
    static string Arg(Dictionary<string, string> args, string key) { string v; return args.TryGetValue(key, out v) ? v : ""; }

    public static int Main(string[] argv)
    {
        int port = 8765; string docs = null, log = null;
        for (int i = 0; i + 1 < argv.Length; i += 2)
            if (argv[i] == "--port") port = int.Parse(argv[i + 1], CultureInfo.InvariantCulture);
            else if (argv[i] == "--docs") docs = argv[i + 1];
            else if (argv[i] == "--log") log = argv[i + 1];
        if (docs == null || log == null || !Directory.Exists(docs))
        {
            Console.Error.WriteLine("usage: QuizServer --port 8765 --docs <existing folder> --log <file>");
            return 2;
        }
        var server = new QuizServer(port, docs, log);
        server.Start();
        Console.WriteLine("Quiz server on " + server.Url + " docs " + Path.GetFullPath(docs) + " log " + Path.GetFullPath(log) + " (Ctrl+C stops)");
        var done = new ManualResetEventSlim();
        Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
        done.Wait();
        server.Stop();
        return 0;
    }
}
