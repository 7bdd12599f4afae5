/*
 * Stand-in for the Unity engine (UnityEngine), which is not rebuilt here: the scene objects the
 * game's scripts use. Object, GameObject, Component, Transform, RectTransform and MonoBehaviour
 * with only the members the scripts call. A destroyed Object compares equal to null, as in Unity.
 * Scene rules, lifecycle, coroutines and placeholders live in PlayerLoop.cs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = string.Empty;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
                return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other) || (other == null && destroyed);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            // Gives "name (GameObject)" with the short type name, where Unity writes the full one,
            // as in "name (UnityEngine.GameObject)".
            return name + " (" + GetType().Name + ")";
        }

        public static void Destroy(Object obj)
        {
            if (!IsNull(obj))
                PlayerLoop.DestroyAtFrameEnd(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj))
                PlayerLoop.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // One scene only: nothing is unloaded.
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return PlayerLoop.FindObjectOfType<T>();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return PlayerLoop.Instantiate(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return PlayerLoop.Instantiate(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return PlayerLoop.Instantiate(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return PlayerLoop.Instantiate(original, parent, true, position, rotation);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        /// <summary>An object of a placeholder prefab, its copies and all their children.</summary>
        internal bool placeholder;
        internal bool inScene;
        bool active = true;

        public string tag { get; set; } = "Untagged";
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false, true)
        {
        }

        internal GameObject(string name, bool placeholder, bool inScene)
        {
            this.name = name;
            this.placeholder = placeholder;
            this.inScene = inScene;
            // Placeholders stand for UI prefabs, whose objects carry a RectTransform.
            transform = placeholder ? new RectTransform() : new Transform();
            transform.go = this;
            components.Add(transform);
            if (inScene)
                PlayerLoop.roots.Add(this);
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        internal bool Live
        {
            get { return inScene && !destroyed && activeInHierarchy; }
        }

        public void SetActive(bool value)
        {
            // A destroyed object ignores SetActive here, where Unity throws a
            // MissingReferenceException.
            if (active == value || destroyed)
                return;
            bool wasLive = Live;
            active = value;
            PlayerLoop.ActivityChanged(this, wasLive);
        }

        internal void SetActiveSilently(bool value)
        {
            active = value;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                    return c;
            }
            // A placeholder answers with a blank component where it has none.
            if (placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
                return AddComponent(type);
            return null;
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => !c.destroyed).OfType<T>().ToArray();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            Component c = AddComponentSilently(type);
            if (c is MonoBehaviour mb && Live)
                PlayerLoop.Wake(mb);
            return c;
        }

        internal Component AddComponentSilently(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            return c;
        }

        public static GameObject Find(string name)
        {
            // Falls back to PlayerLoop.CreateBlank when no active object has the name, where Unity
            // returns null.
            return PlayerLoop.FindActive(name) ?? PlayerLoop.CreateBlank(name);
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject
        {
            get { return go; }
        }

        public Transform transform
        {
            get { return go.transform; }
        }

        public override string name
        {
            get { return go.name; }
            set { go.name = value; }
        }

        public string tag
        {
            get { return go.tag; }
            set { go.tag = value; }
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Only a flag: setting it calls no OnEnable or OnDisable here, as Unity would.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool enabledCalled;
        internal bool started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<PlayerLoop.PendingInvoke> invokes = new List<PlayerLoop.PendingInvoke>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            coroutines.Add(coroutine);
            PlayerLoop.Step(coroutine);
            return coroutine;
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            object routine = PlayerLoop.CallByName(this, methodName, value);
            return routine is IEnumerator e ? StartCoroutine(e) : null;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.done = true;
                coroutines.Remove(routine);
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines)
                c.done = true;
            coroutines.Clear();
        }

        public void Invoke(string methodName, float time)
        {
            invokes.Add(new PlayerLoop.PendingInvoke(methodName, Time.time + time, -1f));
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            invokes.Add(new PlayerLoop.PendingInvoke(methodName, Time.time + time, repeatRate));
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            // Only the parents' positions are added, and rotation and scale are ignored. A child
            // at local (1, 0, 0) under a parent at (1, 0, 0) turned 90 degrees about y reads (2,
            // 0, 0) here but (1, 0, -1) in Unity.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Quaternion rotation
        {
            // rotation is the local rotation alone, and SetParent below keeps only the world
            // position, not the world rotation and scale that Unity also keeps.
            get { return localRotation; }
            set { localRotation = value; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            PlayerLoop.Reparent(this, newParent);
            if (worldPositionStays)
                position = world;
        }

        public Transform GetChild(int index)
        {
            // A placeholder answers with new blank children up to the index asked for.
            while (gameObject.placeholder && index >= children.Count)
                PlayerLoop.CreateChild(this, "Child" + children.Count);
            return children[index];
        }

        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                Transform found = current.children.Find(c => c.name == part);
                // Under a placeholder any missing part is created, so Find("A/B") there never
                // gives null, where Unity returns null.
                if (found == null && current.gameObject.placeholder)
                    found = PlayerLoop.CreateChild(current, part);
                if (found == null)
                    return null;
                current = found;
            }
            return current;
        }

        public Transform FindChild(string n)
        {
            return Find(n);
        }

        public void Translate(Vector3 translation)
        {
            // Moves along world axes, where Unity's Translate(Vector3) moves along the object's
            // own rotated axes.
            position = position + translation;
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; }
        public Vector2 offsetMin { get; set; }

        public Rect rect
        {
            // x and y are always 0 and the size is sizeDelta, where Unity places the rect at minus
            // pivot times size and widens it by the span of the anchors.
            get { return new Rect(0f, 0f, sizeDelta.x, sizeDelta.y); }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);
        }
    }
}
