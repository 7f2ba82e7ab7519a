// Stand-in for Unity's rendering, physics, animation and sound components: they keep their values; nothing is drawn, simulated or heard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
    }

    public enum TextureFormat { RGB24 = 3 }

    public class Texture2D : Texture
    {
        int height;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        /// <summary>
        /// Only the image's size is read from the data; Unity also decodes and stores the pixels.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            StbImageSharp.ImageResult image = StbImageSharp.ImageResult.FromMemory(data);
            width = image.Width;
            height = image.Height;
            return true;
        }

        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        /// <summary>
        /// Empty, unlike Unity, where ReadPixels copies pixels from the active render target into
        /// the texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }

        /// <summary>
        /// Encodes a blank image of the current size, since no pixels are kept; Unity encodes the
        /// texture's pixels.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            var stream = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WritePng(new byte[width * height * 3], width, height, StbImageWriteSharp.ColorComponents.RedGreenBlue, stream);
            return stream.ToArray();
        }
    }

    public class Material
    {
        public Texture mainTexture;
        public Vector2 mainTextureOffset;
        public Color color = new Color(1, 1, 1, 1);

        internal Material Copy() => (Material)MemberwiseClone();
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();

        /// <summary>
        /// The size is the object's lossy scale, with the centre left at its default; Unity gives
        /// the world bounds of the rendered mesh.
        /// </summary>
        public Bounds bounds => new Bounds { size = transform.lossyScale };

        internal override Component Copy()
        {
            var copy = (Renderer)base.Copy();
            copy.material = material.Copy();
            return copy;
        }
    }

    public class TrailRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public bool orthographic;
        public float orthographicSize = 1;

        public static Camera[] allCameras => Engine.scene.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).Where(c => c != null && c.enabled).ToArray();

        float Tan => MathF.Tan(fieldOfView * MathF.PI / 360f);
        float Aspect => Screen.width / (float)Screen.height;

        public Ray ScreenPointToRay(Vector3 point)
        {
            float sx = (point.x / Screen.width - 0.5f) * 2, sy = (point.y / Screen.height - 0.5f) * 2;
            if (orthographic)
                return new Ray(transform.TransformPoint(new Vector3(sx * orthographicSize * Aspect, sy * orthographicSize, 0)), transform.rotation * Vector3.forward);
            return new Ray(transform.position, transform.rotation * new Vector3(sx * Tan * Aspect, sy * Tan, 1));
        }

        public Vector3 WorldToScreenPoint(Vector3 point)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (point - transform.position);
            float sx = orthographic ? p.x / (orthographicSize * Aspect) : p.x / (p.z * Tan * Aspect);
            float sy = orthographic ? p.y / orthographicSize : p.y / (p.z * Tan);
            return new Vector3((sx / 2 + 0.5f) * Screen.width, (sy / 2 + 0.5f) * Screen.height, p.z);
        }
    }

    public static class RenderSettings
    {
        public static float fogEndDistance;
    }

    public class ParticleEmitter : Component
    {
        public bool emit = true;
        public float minSize, maxSize;
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    [Serializable]
    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
    }

    public class Collider : Component
    {
        public bool enabled = true;

        internal virtual (Vector3 min, Vector3 max) Box(Vector3 half)
        {
            Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 p = transform.TransformPoint(new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z));
                min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
            }
            return (min, max);
        }

        internal virtual (Vector3 min, Vector3 max) Bounds() => Box(Vector3.one * 0.5f);
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override (Vector3 min, Vector3 max) Bounds() => Box(size / 2);
    }

    public class SphereCollider : Collider { }

    public class Collision
    {
        public Collision(GameObject gameObject) { this.gameObject = gameObject; }

        public GameObject gameObject { get; }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public Collider collider;
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance) =>
            Raycast(new Ray(origin, direction), out hit, maxDistance, -1);

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = new RaycastHit();
            float nearest = maxDistance;
            foreach (Collider c in Engine.scene.Where(g => g.activeInHierarchy && (layerMask & 1 << g.layer) != 0).SelectMany(g => g.components).OfType<Collider>())
            {
                if (!c.enabled) continue;
                // Every collider, a SphereCollider too, is tested as the axis-aligned box around
                // its transformed box, unlike Unity, which tests the real shape.
                var (min, max) = c.Bounds();
                float near = float.MinValue, far = float.MaxValue;
                Vector3 normal = Vector3.zero;
                for (int a = 0; a < 3; a++)
                {
                    float o = a == 0 ? ray.origin.x : a == 1 ? ray.origin.y : ray.origin.z;
                    float d = a == 0 ? ray.direction.x : a == 1 ? ray.direction.y : ray.direction.z;
                    float lo = a == 0 ? min.x : a == 1 ? min.y : min.z, hi = a == 0 ? max.x : a == 1 ? max.y : max.z;
                    if (Math.Abs(d) < 1e-7f)
                    {
                        if (o < lo || o > hi) far = -1;
                        continue;
                    }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d, enter = Math.Min(t1, t2);
                    if (enter > near)
                    {
                        near = enter;
                        normal = new Vector3(a == 0 ? -Math.Sign(d) : 0, a == 1 ? -Math.Sign(d) : 0, a == 2 ? -Math.Sign(d) : 0);
                    }
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far && near >= 0 && near <= nearest)
                {
                    nearest = near;
                    hit = new RaycastHit { point = ray.origin + ray.direction * near, normal = normal, collider = c };
                }
            }
            return hit.collider != null;
        }
    }

    public enum ForceMode { Force, Impulse }
    public enum CollisionDetectionMode { Discrete, ContinuousDynamic }
    public enum RigidbodyInterpolation { None, Interpolate }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float drag, angularDrag = 0.05f;
        public CollisionDetectionMode collisionDetectionMode;
        public RigidbodyInterpolation interpolation;

        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
        /// <summary>
        /// Mass is ignored and nothing moves the body by its velocity; Unity divides by mass and
        /// integrates the motion.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode) => velocity += mode == ForceMode.Impulse ? force : force * Time.deltaTime;
        public void AddForce(float x, float y, float z) => AddForce(new Vector3(x, y, z));

        public void AddTorque(float x, float y, float z, ForceMode mode) =>
            angularVelocity += mode == ForceMode.Impulse ? new Vector3(x, y, z) : new Vector3(x, y, z) * Time.deltaTime;
    }

    public enum HumanBodyBones { Hips }

    public struct AnimatorStateInfo
    {
        public int nameHash;
        public float normalizedTime;
        public float length;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        int state;
        float stateStarted;

        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name) hash = (hash ^ c) * 16777619;
            return (int)hash;
        }

        public void Play(string stateName)
        {
            state = StringToHash(stateName);
            stateStarted = Time.time;
        }

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
        public void Update(float deltaTime) => stateStarted -= deltaTime;
        public void ForceStateNormalizedTime(float normalizedTime) => stateStarted = Time.time - normalizedTime;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { nameHash = state, normalizedTime = Time.time - stateStarted, length = 1 };

        /// <summary>
        /// Looks up a child transform named after the bone; Unity maps humanoid bones through the
        /// avatar.
        /// </summary>
        public Transform GetBoneTransform(HumanBodyBones bone) => transform.Find(bone.ToString());

        internal override Component Copy()
        {
            var copy = (Animator)base.Copy();
            typeof(Animator).GetField(nameof(bools), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(copy, new Dictionary<string, bool>(bools));
            return copy;
        }
    }

    public class AudioClip : Object
    {
        internal float[] data;

        public int samples => data.Length / channels;
        public int channels { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, channels = channels, data = new float[lengthSamples * channels] };

        public bool GetData(float[] data, int offsetSamples)
        {
            Array.Copy(this.data, offsetSamples * channels, data, 0, Math.Min(data.Length, this.data.Length - offsetSamples * channels));
            return true;
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            Array.Copy(data, 0, this.data, offsetSamples * channels, Math.Min(data.Length, this.data.Length - offsetSamples * channels));
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float time;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop; Unity clears it when a non-looping clip finishes.
        /// </summary>
        public void Play() => isPlaying = true;
        public void PlayDelayed(float delay) => isPlaying = true;
        public void Stop() => isPlaying = false;

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }
}
