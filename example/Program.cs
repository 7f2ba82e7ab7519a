// The host: starts the stand-in server, loads the Menu and runs frames in real time, reading one input line at a time.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Holds one entry per frame: the touch to report and whether back was pressed. Read and Drag
    /// fill it, and Step takes one entry each frame.
    /// </summary>
    static readonly Queue<(Touch touch, bool back)> frames = new Queue<(Touch, bool)>();

    public static void Main()
    {
        // Server rounds last 60 seconds, and both the server and repository paths point at its
        // address.
        var server = new Server.GameServer(Path.Combine(AppContext.BaseDirectory, "repo"), 60);
        SceneBase.serverPath = SceneBase.repoPath = server.url;
        Host.levelBuilder = Levels.Build;
        Application.LoadLevel("Menu");

        var lines = new BlockingCollection<string>();
        // Input is read on a background thread so frames keep running while waiting.
        // CompleteAdding at the end of input lets the loop stop once the queued frames are used
        // up.
        new Thread(() =>
        {
            var input = new StreamReader(Console.OpenStandardInput());
            for (string line; (line = input.ReadLine()) != null;) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        Stopwatch clock = Stopwatch.StartNew();
        double last = 0, nextLine = 0.5;
        while (frames.Count > 0 || !lines.IsCompleted)
        {
            // A new line is taken only when no gesture is queued and more than half a second has
            // passed since the last one. The first line waits until 0.5 s after start.
            if (frames.Count == 0 && last > nextLine && lines.TryTake(out string line))
            {
                Read(line);
                nextLine = last + 0.5;
            }
            double now = clock.Elapsed.TotalSeconds;
            // Each step gets the real time since the previous one.
            Step((float)(now - last));
            last = now;
            Thread.Sleep(15);
        }
    }

    public static int pending => frames.Count;

    public static void Step(float deltaTime)
    {
        // An empty queue yields a Canceled touch. Began and Moved count as held, and only held or
        // Ended touches are passed as the touch list, so a Canceled touch gives an empty list.
        var (touch, back) = frames.Count > 0 ? frames.Dequeue() : (new Touch { phase = TouchPhase.Canceled }, false);
        bool held = touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved;
        Host.SetInput(touch.position, held, back, held || touch.phase == TouchPhase.Ended ? new[] { touch } : new Touch[0]);
        Host.Frame(deltaTime);
    }

    public static void Read(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        Vector2 middle = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
        // Swipes travel a quarter of the smaller screen side, starting from the centre.
        float reach = Math.Min(UnityEngine.Screen.width, UnityEngine.Screen.height) / 4f;
        switch (words[0])
        {
            case "show":
                Show();
                break;
            case "back":
                frames.Enqueue((new Touch { phase = TouchPhase.Canceled }, true));
                break;
            case "click":
                // A click without a name taps the centre. An unknown name resolves to (-1, -1),
                // off screen.
                Vector2 at = words.Length > 1 ? Place(words[1]) : middle;
                Drag(at, new Vector2(0, 0), 0);
                break;
            case "swipe" when words.Length > 1:
                // Any direction other than up, down or left swipes right. A swipe with no
                // direction, or a flick without two numbers, falls through to unknown input.
                Vector2 way = words[1] == "up" ? new Vector2(0, reach) : words[1] == "down" ? new Vector2(0, -reach)
                    : words[1] == "left" ? new Vector2(-reach, 0) : new Vector2(reach, 0);
                Drag(middle, way, 2);
                break;
            case "flick" when words.Length > 3 && float.TryParse(words[2], out float dx) && float.TryParse(words[3], out float dy):
                Drag(Place(words[1]), new Vector2(dx, dy), 4);
                break;
            default:
                Console.WriteLine("unknown input: " + line);
                break;
        }
    }

    static void Drag(Vector2 from, Vector2 by, int steps)
    {
        // A gesture takes steps + 2 frames: Began at from, then evenly spaced Moved touches, then
        // Ended at from + by. A swipe up with 2 steps moves to reach / 2 and then reach; a click,
        // with 0 steps, is just Began and Ended.
        frames.Enqueue((new Touch { position = from, phase = TouchPhase.Began }, false));
        for (int i = 1; i <= steps; i++)
            frames.Enqueue((new Touch { position = new Vector2(from.x + by.x * i / steps, from.y + by.y * i / steps), deltaPosition = new Vector2(by.x / steps, by.y / steps), deltaTime = 1 / 30f, phase = TouchPhase.Moved }, false));
        frames.Enqueue((new Touch { position = new Vector2(from.x + by.x, from.y + by.y), deltaTime = 1 / 30f, phase = TouchPhase.Ended }, false));
    }

    /// <summary>
    /// On the Menu, Profile and Purchase screens, Screen creates only one camera, so this is Main
    /// Camera.
    /// </summary>
    static Camera GuiCamera => Camera.allCameras[Camera.allCameras.Length - 1];

    static IEnumerable<GameObject> Tappable(Camera gui) =>
        Host.scene.Where(g => g.layer == 8 && g.GetComponent<Collider>() is Collider c && c.enabled && g.transform.lossyScale.x * g.transform.lossyScale.y != 0)
            .OrderBy(g => gui.WorldToScreenPoint(g.transform.position).z);

    static Vector2 Place(string name)
    {
        Camera gui = GuiCamera;
        // A name match wins over a tag match.
        GameObject target = Tappable(gui).FirstOrDefault(g => g.name == name) ?? Tappable(gui).FirstOrDefault(g => g.tag == name);
        if (target == null) Console.WriteLine("nothing visible to tap named " + name);
        return target == null ? new Vector2(-1, -1) : (Vector2)gui.WorldToScreenPoint(target.transform.position);
    }

    static void Show()
    {
        // The game mode is shown only in the Game level, and line breaks in texts print as |.
        Console.WriteLine("level: " + Levels.current + (Levels.current == "Game" ? " (" + SceneBase.gameMode + ")" : ""));
        foreach (TextMesh mesh in Host.scene.Select(g => g.GetComponent<TextMesh>()).Where(m => m != null && m.text != ""))
            Console.WriteLine("text " + mesh.name + ": " + mesh.text.Replace("\n", " | ").Trim());
        Console.WriteLine("tappable: " + string.Join(", ", Tappable(GuiCamera).Select(g => g.name).Distinct()));
    }
}
