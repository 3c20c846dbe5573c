// A stand-in for the Unity engine (not Unity itself): objects, components, prefabs and the assets
// that the game's scripts use. What a player would see or hear goes to the console.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // Unity's null: a destroyed object equals null and is false as a bool.
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a ? b && ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => this == o as Object;
        public override int GetHashCode() => base.GetHashCode();

        internal Object Copy() => (Object)MemberwiseClone();

        public static GameObject Instantiate(GameObject original, Transform parent = null)
        {
            GameObject copy = original.Clone();
            copy.transform.SetParent(parent, false);
            copy.Wake();
            return copy;
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = original.Clone();
            // The rotation is ignored, since Transform has no rotation here; Unity applies it to
            // the copy.
            copy.transform.position = position;
            copy.Wake();
            return copy;
        }

        /// <summary>Destroys the object at the end of the frame.</summary>
        public static void Destroy(Object obj) => Engine.doomed.Add(obj);

        public static void DontDestroyOnLoad(Object target) => (target as GameObject ?? ((Component)target).gameObject).kept = true;

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type) => Engine.Live<Component>().Find(type.IsInstanceOfType);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, kept, prefab;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            // Every GameObject gets a RectTransform here, so rectTransform works on any object; in
            // Unity only UI objects have one.
            transform = new RectTransform { gameObject = this };
            Engine.objects.Add(this);
        }

        public Transform transform { get; }

        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            // No OnEnable or OnDisable is sent here, unlike Unity; activating only wakes
            // behaviours that have not yet been awoken.
            Wake();
        }

        public static GameObject Find(string name) => Engine.objects.Find(o => o.name == name && o.activeInHierarchy);

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T found) return found;
            return default;
        }

        public T AddComponent<T>() where T : Component
        {
            T c = Activator.CreateInstance<T>();
            c.gameObject = this;
            components.Add(c);
            Wake();
            return c;
        }

        /// <summary>Awake for the behaviours that come alive: on an active object of the running scene.</summary>
        internal void Wake()
        {
            if (prefab || Engine.loading || !activeInHierarchy) return;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour b && !b.awoken)
                {
                    b.awoken = true;
                    Engine.Call(b, "Awake");
                }
            foreach (Transform child in transform.children.ToArray()) child.gameObject.Wake();
        }

        /// <summary>A copy with copies of the components; their references to this object and its
        /// components point at the copies.</summary>
        internal GameObject Clone()
        {
            // Only this object is copied, not its children, and list or array fields stay shared
            // through MemberwiseClone; Unity copies the whole hierarchy along with its serialized
            // arrays and lists.
            GameObject copy = new GameObject(name + "(Clone)") { active = active };
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            Dictionary<object, object> map = new Dictionary<object, object> { [this] = copy, [transform] = copy.transform };
            foreach (Component c in components)
            {
                Component k = (Component)c.Copy();
                if (k is MonoBehaviour b) b.awoken = b.started = false;
                map[c] = k;
                copy.components.Add(k);
            }
            foreach (Component k in copy.components)
                for (Type t = k.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(k) is Object o && map.TryGetValue(o, out object mine)) f.SetValue(k, mine);
            return copy;
        }

        internal void Kill()
        {
            foreach (Transform child in transform.children.ToArray()) child.gameObject.Kill();
            destroyed = transform.destroyed = true;
            foreach (Component c in components) c.destroyed = true;
            Engine.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>One console line for what a player sees change on this object.</summary>
        internal void Show(string what, string value) => Engine.Print(what + " " + gameObject.name + ": " + value);
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.Start(this, routine);
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        public Vector3 position
        {
            // A parent's scale is ignored and there is no rotation here; Unity applies the
            // parent's full transform.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent?.children.Add(this);
            if (worldPositionStays) position = world;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName;
    }

    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;

        public void Play() => Say("play", clip);
        public void Stop() => Say("stop", clip);
        public void Pause() => Say("pause", clip);
        public void UnPause() => Say("unpause", clip);
        public void PlayOneShot(AudioClip clip) => Say("once", clip);

        /// <summary>Without a clip there is nothing to hear.</summary>
        private static void Say(string what, AudioClip clip)
        {
            if (clip) Engine.Print("audio " + what + " " + clip.name);
        }
    }

    public class SpriteRenderer : Component
    {
        private Sprite m_sprite;
        public Color color = Color.white;

        public Sprite sprite
        {
            get { return m_sprite; }
            set { if (value != m_sprite) Show("sprite", value?.name); m_sprite = value; }
        }
    }

    public class Animator : Component
    {
        public void Play(string stateName)
        {
            if (gameObject.activeInHierarchy) Show("anim", stateName);
        }
    }

    public class Camera : Component
    {
        public float orthographicSize = 5;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // Every camera acts as orthographic and unrotated here; a perspective camera in Unity
            // projects differently.
            float unit = 2 * orthographicSize / Screen.height;
            return transform.position + new Vector3((position.x - Screen.width / 2f) * unit, (position.y - Screen.height / 2f) * unit, position.z);
        }
    }

    public static class Screen
    {
        public static int width = 1920, height = 1080;
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    /// <summary>
    /// No physics runs here: the body only lets a box take part in trigger exits.
    /// </summary>
    public class Rigidbody2D : Component { }
}
