// Test host: loads levels through the example's builders and drives them with the example's input lines.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
    protected static readonly Server.GameServer server = new Server.GameServer(Path.Combine(AppContext.BaseDirectory, "repo"), 300);
    protected readonly StringWriter output = new StringWriter();
    protected readonly string data = Directory.CreateTempSubdirectory().FullName;

    protected Play()
    {
        Console.SetOut(output);
        Host.persistentDataPath = data;
        Host.levelBuilder = Levels.Build;
        SceneBase.serverPath = SceneBase.repoPath = server.url;
        Time.timeScale = 1;
        GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
    }

    public void Dispose() => Assert.DoesNotContain("Exception", output.ToString());

    protected static void Load(string level)
    {
        Application.LoadLevel(level);
        Frames(2);
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Program.Step(1 / 30f);
    }

    protected static void Seconds(float seconds) => Frames((int)(seconds * 30));

    protected static void Until(Func<bool> done)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (!done() && clock.Elapsed.TotalSeconds < 40)
        {
            Frames(1);
            Thread.Sleep(5);
        }
        Assert.True(done());
    }

    protected static void Do(string line)
    {
        Program.Read(line);
        while (Program.pending > 0) Frames(1);
        Seconds(0.5f);
    }

    protected static GameObject Find(string name) => Host.scene.FirstOrDefault(g => g.name == name);

    protected static string Text(string name) => Find(name).GetComponent<TextMesh>().text;

    protected static Animator Player() => Find("Boy").GetComponent<Animator>();

    protected static T Scene<T>() where T : SceneBase => GameObject.Find("Main Camera").GetComponent<T>();
}
