// Stand-in for the game's multiplayer server and theme repository: an HTTP server on this machine.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading.Tasks;

namespace Server
{
    public class GameServer
    {
        readonly HttpListener listener = new HttpListener();
        readonly string repo;
        readonly int roundSeconds;
        readonly DateTime epoch = DateTime.Now;
        readonly System.Random random = new System.Random();
        readonly Dictionary<int, int[]> rounds = new Dictionary<int, int[]>();
        readonly Dictionary<int, List<(string name, int score)>> scores = new Dictionary<int, List<(string, int)>>();

        public readonly string url;
        public readonly ConcurrentQueue<string> requests = new ConcurrentQueue<string>();

        public GameServer(string repo, int roundSeconds)
        {
            this.repo = repo;
            this.roundSeconds = roundSeconds;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            listener.Prefixes.Add(url);
            listener.Start();
            Task.Run(Serve);
        }

        async Task Serve()
        {
            while (true)
            {
                HttpListenerContext context = await listener.GetContextAsync();
                lock (this) Answer(context);
            }
        }

        void Answer(HttpListenerContext context)
        {
            string command = context.Request.QueryString["c"];
            requests.Enqueue(context.Request.Url.PathAndQuery);
            Console.WriteLine("[server] " + context.Request.Url.PathAndQuery);
            byte[] body;
            if (command == null)
            {
                string file = Path.Combine(repo, Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/'));
                if (!File.Exists(file))
                {
                    context.Response.StatusCode = 404;
                    context.Response.Close();
                    return;
                }
                body = File.ReadAllBytes(file);
            }
            else
            {
                body = Encoding.UTF8.GetBytes(Command(command, context.Request.QueryString["n"], context.Request.QueryString["s"]));
            }
            context.Response.OutputStream.Write(body);
            context.Response.Close();
        }

        string Command(string command, string name, string score)
        {
            double elapsed = (DateTime.Now - epoch).TotalSeconds;
            int round = (int)(elapsed / roundSeconds);
            if (command == "result") Scores(round).Add((name, int.Parse(score)));
            if (command == "high")
                return "<scores>" + string.Concat(Scores(round).OrderByDescending(s => s.score)
                    .Select(s => "<score n=\"" + SecurityElement.Escape(s.name) + "\" s=\"" + s.score + "\"/>")) + "</scores>";
            if (!rounds.TryGetValue(round + 1, out int[] next))
                rounds[round + 1] = next = new[] { random.Next(1, 5), random.Next(0, 2), random.Next(0, 101) };
            int toStart = (int)Math.Ceiling((round + 1) * roundSeconds - elapsed);
            return "<state>" + toStart + "," + roundSeconds + "," + string.Join(",", next) + "</state>";
        }

        List<(string name, int score)> Scores(int round) => scores.TryGetValue(round, out var list) ? list : scores[round] = new List<(string, int)>();
    }
}
