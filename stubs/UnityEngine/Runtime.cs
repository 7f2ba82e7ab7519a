// Stand-in for Unity's runtime services: time, input, screen, PlayerPrefs, logging, levels, resources and WWW downloads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    public enum KeyCode { Escape = 27 }
    public enum TouchPhase { Began, Moved, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position, deltaPosition;
        public float deltaTime;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static Vector3 mouse;
        internal static bool held, prevHeld, back;
        internal static Touch[] touchList = new Touch[0];

        public static Vector3 mousePosition => mouse;
        public static int touchCount => touchList.Length;
        public static Touch[] touches => touchList;
        /// <summary>
        /// The button index is ignored here, so every button reads as the one held flag, whereas
        /// Unity checks the requested button.
        /// </summary>
        public static bool GetMouseButton(int button) => held;
        public static bool GetMouseButtonDown(int button) => held && !prevHeld;
        public static bool GetMouseButtonUp(int button) => !held && prevHeld;
        /// <summary>
        /// The key is ignored here, so any key reads as the back flag, whereas Unity checks the
        /// requested key.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => back;
    }

    public enum ScreenOrientation { Portrait = 1, AutoRotation = 5 }

    public static class Screen
    {
        public static int width { get; internal set; } = 480;
        public static int height { get; internal set; } = 800;
        public static ScreenOrientation orientation = ScreenOrientation.Portrait;
    }

    public static class PlayerPrefs
    {
        internal class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        internal static Store store;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Store Prefs => store ??= File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();

        static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
        }

        public static int GetInt(string key, int defaultValue = 0) => Prefs.ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Prefs.strings.TryGetValue(key, out string v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            Prefs.ints[key] = value;
            Save();
        }

        public static void SetString(string key, string value)
        {
            Prefs.strings[key] = value;
            Save();
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BallSoccer");

        /// <summary>
        /// This stub only logs the address, whereas Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("[Application] open " + url);

        public static void LoadLevel(string name) => Engine.levelToLoad = name;
    }

    public static class Resources
    {
        /// <summary>
        /// The path is ignored here and a new 4x4 texture comes back every time, whereas Unity
        /// returns the asset at that path or null.
        /// </summary>
        public static Object Load(string path) => new Texture2D(4, 4);
    }

    public sealed class HideInInspector : Attribute { }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task download;

        public WWW(string url)
        {
            download = Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage response = await client.GetAsync(url);
                    bytes = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
            });
        }

        internal bool isDone => download.IsCompleted;

        public string error { get; private set; }
        public byte[] bytes { get; private set; }
        public string text => Encoding.UTF8.GetString(bytes);

        public Texture2D textureNonReadable
        {
            get
            {
                var texture = new Texture2D(2, 2);
                texture.LoadImage(bytes);
                return texture;
            }
        }

        public AudioClip GetAudioClip(bool threeD)
        {
            var mp3 = new NLayer.MpegFile(new MemoryStream(bytes));
            var samples = new List<float>();
            var buffer = new float[4096];
            for (int n; (n = mp3.ReadSamples(buffer, 0, buffer.Length)) > 0;)
                samples.AddRange(new ArraySegment<float>(buffer, 0, n));
            AudioClip clip = AudioClip.Create("clip", samples.Count / mp3.Channels, mp3.Channels, mp3.SampleRate, false);
            clip.SetData(samples.ToArray(), 0);
            return clip;
        }

        public void Dispose() { }

        public static string EscapeURL(string s) => Uri.EscapeDataString(s);
    }
}
