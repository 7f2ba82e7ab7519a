// Stand-in for Unity's object model: objects, GameObjects, components, behaviours and the Transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name { get => objectName; set => objectName = value; }

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static implicit operator bool(Object o) => !Dead(o);
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var copies = new Dictionary<Object, Object>();
            GameObject copy = Engine.Clone(source, null, copies);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (Component c in copies.Values.OfType<Component>())
                foreach (FieldInfo f in Engine.Fields(c.GetType()))
                    if (f.GetValue(c) is Object o && copies.TryGetValue(o, out Object mapped))
                        f.SetValue(c, mapped);
            Engine.Awaken(copy);
            return copies[original];
        }

        public static void Destroy(Object o) => Destroy(o, 0f);

        public static void Destroy(Object o, float t)
        {
            if (!Dead(o)) Engine.doomed.Add((o, Time.time + t));
        }

        public static void DontDestroyOnLoad(Object o) => (o as GameObject ?? ((Component)o).gameObject).dontDestroy = true;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        public Component GetComponent(string type) => gameObject.GetComponent(type);

        internal virtual Component Copy() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal object wait;
        internal float until;
        internal int frame;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal List<Coroutine> routines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { routine = routine, frame = Engine.frame };
            routines.Add(c);
            Engine.Step(this, c);
            return c;
        }

        public void StopAllCoroutines() => routines.Clear();

        internal override Component Copy()
        {
            var copy = (MonoBehaviour)base.Copy();
            copy.awoken = copy.started = false;
            copy.routines = new List<Coroutine>();
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true, dontDestroy, inScene = true;

        public Transform transform { get; }
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.scene.Add(this);
        }

        public bool activeSelf => active;
        internal bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            if (value) Engine.Awaken(this);
        }

        /// <summary>
        /// Any string is simply compared here, whereas Unity reports an error when the tag is not
        /// defined in its tag list.
        /// </summary>
        public bool CompareTag(string tag) => this.tag == tag;

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
                if (f.FieldType.IsDefined(typeof(SerializableAttribute)) && f.FieldType.Assembly != typeof(object).Assembly && f.GetValue(c) == null)
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
            components.Add(c);
            Engine.Awaken(this);
            return c;
        }

        public static GameObject Find(string name) => Engine.scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
                Engine.Send(b, methodName, value);
        }
    }

    public enum Space { World, Self }

    public class Transform : Component
    {
        Vector3 local, scale = Vector3.one;
        Quaternion turn = Quaternion.identity;
        Transform up;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get => local; set => local = value; }
        public Quaternion localRotation { get => turn; set => turn = value; }
        public Vector3 localScale { get => scale; set => scale = value; }

        public Vector3 position
        {
            get => up == null ? local : up.TransformPoint(local);
            set => local = up == null ? value : up.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => up == null ? turn : up.rotation * turn;
            set => turn = up == null ? value : Quaternion.Inverse(up.rotation) * value;
        }

        public Vector3 lossyScale => up == null ? scale : Vector3.Scale(up.lossyScale, scale);

        public Transform parent
        {
            get => up;
            set
            {
                Vector3 p = position, s = lossyScale;
                Quaternion r = rotation;
                SetParent(value);
                position = p;
                rotation = r;
                scale = up == null ? s : Vector3.Divide(s, up.lossyScale);
            }
        }

        internal void SetParent(Transform value)
        {
            up?.children.Remove(this);
            up = value;
            up?.children.Add(this);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Only a direct child with exactly this name matches here, whereas Unity's Transform.Find
        /// also follows a path such as a/b into deeper children.
        /// </summary>
        public Transform Find(string name) => children.FirstOrDefault(c => c.name == name);
        public Transform FindChild(string name) => Find(name);

        public void LookAt(Vector3 target) => rotation = Quaternion.LookRotation(target - position);

        public void Translate(Vector3 v, Space space) => position += space == Space.World ? v : rotation * v;
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z), Space.Self);
        public void Translate(float x, float y, float z, Space space) => Translate(new Vector3(x, y, z), space);
        public void Rotate(float x, float y, float z) => turn = turn * Quaternion.Euler(x, y, z);

        public Vector3 TransformPoint(Vector3 v)
        {
            Vector3 p = local + turn * Vector3.Scale(scale, v);
            return up == null ? p : up.TransformPoint(p);
        }

        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));

        internal Vector3 InverseTransformPoint(Vector3 v)
        {
            Vector3 p = up == null ? v : up.InverseTransformPoint(v);
            return Vector3.Divide(Quaternion.Inverse(turn) * (p - local), scale);
        }

        public Vector3 TransformDirection(Vector3 v) => rotation * v;
    }
}
