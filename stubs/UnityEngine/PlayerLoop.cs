/*
 * Stand-in for the Unity engine's player loop and scene (not Unity): the one scene, the frame
 * (Start, Update, coroutines, Invoke, LateUpdate, then Destroy at the end of the frame), the
 * MonoBehaviour lifecycle and Instantiate. The game's scenes, prefabs and art are not written:
 * every asset is a blank placeholder, and an object of a placeholder prefab answers Find, GetChild
 * and GetComponent with new blank parts and has its serialized references filled when a script on
 * it first wakes, so that the scripts run as on their prefabs. An exception thrown by a script is
 * printed with its stack and the frame goes on, as in Unity. The host drives it through RunFrame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static Dictionary<string, Type> gameScripts;
        static int scannedAssemblies;

        const BindingFlags AllInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal sealed class PendingInvoke
        {
            internal readonly string method;
            internal float due;
            internal readonly float rate;

            internal PendingInvoke(string method, float due, float rate)
            {
                this.method = method;
                this.due = due;
                this.rate = rate;
            }
        }

        /// <summary>Set by Application.Quit: the host ends the run.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Runs one frame of 1/60 s.</summary>
        public static void RunFrame()
        {
            Time.Advance();
            RunPendingStarts();
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                if (mb.started && IsLive(mb))
                    Call(mb, "Update");
            }
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                foreach (Coroutine c in mb.coroutines.ToArray())
                {
                    // A coroutine is stepped only while its script is enabled, so disabling a
                    // script pauses its coroutines here; in Unity they keep running until the
                    // GameObject is deactivated or the script is destroyed.
                    if (!c.done && IsLive(mb) && c.Ready())
                        Step(c);
                }
            }
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                foreach (PendingInvoke invoke in mb.invokes.ToArray())
                {
                    if (Time.time < invoke.due || !IsLive(mb))
                        continue;
                    if (invoke.rate < 0)
                        mb.invokes.Remove(invoke);
                    else
                        invoke.due = Time.time + invoke.rate;
                    CallByName(mb, invoke.method, null);
                }
            }
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                if (mb.started && IsLive(mb))
                    Call(mb, "LateUpdate");
            }
            Input.EndFrame();
            while (destroyQueue.Count > 0)
            {
                Object[] queued = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object obj in queued)
                    DestroyNow(obj);
            }
        }

        /// <summary>Runs Start on each live script that has not started yet.</summary>
        public static void RunPendingStarts()
        {
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                if (!mb.started && IsLive(mb))
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
        }

        /// <summary>Empties the scene, the clock, the input and PlayerPrefs (file included): a fresh start.</summary>
        public static void Reset()
        {
            foreach (GameObject root in roots.ToArray())
                MarkDestroyed(root);
            roots.Clear();
            destroyQueue.Clear();
            Time.Reset();
            Input.EndFrame();
            PlayerPrefs.DeleteAll();
            Resources.cache.Clear();
            QuitRequested = false;
        }

        /// <summary>Every object in the scene, parents before their children.</summary>
        public static IEnumerable<GameObject> SceneObjects()
        {
            var stack = new Stack<GameObject>(roots.AsEnumerable().Reverse());
            while (stack.Count > 0)
            {
                GameObject go = stack.Pop();
                if (go.destroyed)
                    continue;
                yield return go;
                for (int i = go.transform.children.Count - 1; i >= 0; i--)
                    stack.Push(go.transform.children[i].gameObject);
            }
        }

        /// <summary>The path of names from the root, such as UI(Clone)/SkinUI/closeBtn.</summary>
        public static string PathOf(GameObject go)
        {
            Transform parent = go.transform.parent;
            return parent == null ? go.name : PathOf(parent.gameObject) + "/" + go.name;
        }

        /// <summary>A new blank placeholder object at the scene's root.</summary>
        public static GameObject CreateBlank(string name)
        {
            return new GameObject(name, true, true);
        }

        /// <summary>Calls a method by name with no argument or one, as a prefab's wired event or Invoke does.</summary>
        public static object CallByName(MonoBehaviour mb, string methodName, object argument)
        {
            for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(AllInstance))
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (m.Name != methodName || ps.Length > 1 || (argument != null && ps.Length == 0))
                        continue;
                    object[] args = ps.Length == 0 ? new object[0] : new[] { Convert(argument, ps[0].ParameterType) };
                    return Invoke(mb, m, args);
                }
            }
            Debug.LogError("Trying to call method " + mb.GetType().Name + "." + methodName + " couldn't be called.");
            return null;
        }

        /// <summary>Calls a Unity message (Start, OnTriggerEnter...) on every script of the object.</summary>
        public static void SendMessage(GameObject go, string message, object argument)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && IsLive(mb))
                    Call(mb, message, argument);
            }
        }

        static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
                return value;
            return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        internal static void Call(MonoBehaviour mb, string message, object argument = null)
        {
            var key = (mb.GetType(), message);
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = mb.GetType(); method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethods(AllInstance).FirstOrDefault(m => m.Name == message && m.GetParameters().Length == (argument == null ? 0 : 1));
                methods[key] = method;
            }
            if (method != null)
                Invoke(mb, method, argument == null ? new object[0] : new[] { argument });
        }

        static bool IsLive(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabled && mb.awoken && mb.go.Live;
        }

        static List<MonoBehaviour> LiveBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in SceneObjects())
            {
                if (!go.Live)
                    continue;
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour mb && IsLive(mb))
                        list.Add(mb);
                }
            }
            return list;
        }

        // ---------------------------------------------------------------- lifecycle

        /// <summary>A script on a live object: Awake (once, after its references are filled on a
        /// placeholder) then OnEnable.</summary>
        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                if (mb.go.placeholder)
                    Fill(mb);
                Call(mb, "Awake");
            }
            if (!mb.enabledCalled && IsLive(mb))
            {
                mb.enabledCalled = true;
                Call(mb, "OnEnable");
            }
        }

        static void Enable(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                // A disabled script on an active object gets no Awake here until it is enabled;
                // Unity calls Awake on it anyway once its GameObject is active, and holds back
                // only OnEnable.
                if (c is MonoBehaviour mb && !mb.destroyed && mb.enabled && go.Live)
                    Wake(mb);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.Live)
                    Enable(child.gameObject);
            }
        }

        static void Disable(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.enabledCalled)
                {
                    mb.enabledCalled = false;
                    mb.StopAllCoroutines();
                    Call(mb, "OnDisable");
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
                Disable(child.gameObject);
        }

        internal static void ActivityChanged(GameObject go, bool wasLive)
        {
            bool live = go.Live;
            if (live && !wasLive)
                Enable(go);
            else if (wasLive && !live)
                Disable(go);
        }

        internal static void Reparent(Transform t, Transform newParent)
        {
            bool wasLive = t.gameObject.Live;
            if (t.parentTransform != null)
                t.parentTransform.children.Remove(t);
            else
                roots.Remove(t.gameObject);
            t.parentTransform = newParent;
            if (newParent != null)
                newParent.children.Add(t);
            else if (t.gameObject.inScene)
                roots.Add(t.gameObject);
            ActivityChanged(t.gameObject, wasLive);
        }

        /// <summary>A new blank child of a placeholder. Named after one of the game's scripts, it
        /// carries that script and starts inactive, as a screen does until the code shows it; made
        /// for a field that names a screen (its name ends in UI), it starts inactive too.</summary>
        internal static Transform CreateChild(Transform parent, string name, bool scriptByName = true)
        {
            Type script = scriptByName ? GameScriptNamed(name) : null;
            var child = new GameObject(name, true, parent.gameObject.inScene);
            if (script != null || !scriptByName && name.EndsWith("UI"))
                child.SetActiveSilently(false);
            Reparent(child.transform, parent);
            if (script != null)
                child.AddComponentSilently(script);
            return child.transform;
        }

        static bool IsEngineType(Type t)
        {
            return t.Namespace != null && (t.Namespace.StartsWith("UnityEngine") || t.Namespace.StartsWith("PathologicalGames"));
        }

        static bool IsGameScript(Type t)
        {
            return typeof(MonoBehaviour).IsAssignableFrom(t) && !IsEngineType(t);
        }

        static Type GameScriptNamed(string name)
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            if (gameScripts == null || scannedAssemblies != assemblies.Length)
            {
                gameScripts = new Dictionary<string, Type>();
                foreach (Assembly assembly in assemblies)
                {
                    Type[] types;
                    try
                    {
                        types = assembly.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = e.Types.Where(t => t != null).ToArray();
                    }
                    foreach (Type t in types)
                    {
                        if (IsGameScript(t) && !t.IsAbstract && !t.IsGenericType && !gameScripts.ContainsKey(t.Name))
                            gameScripts.Add(t.Name, t);
                    }
                }
                scannedAssemblies = assemblies.Length;
            }
            gameScripts.TryGetValue(name, out Type script);
            return script;
        }

        static bool IsSerialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
        }

        /// <summary>Fills each serialized reference still null, as the prefab would have wired it.</summary>
        static void Fill(MonoBehaviour mb)
        {
            Transform root = mb.transform;
            while (root.parent != null)
                root = root.parent;
            for (Type t = mb.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(AllInstance))
                {
                    if (!IsSerialized(f) || f.IsDefined(typeof(HideInInspector), false) || f.GetValue(mb) != null)
                        continue;
                    Type ft = f.FieldType;
                    object value = null;
                    if (ft.IsArray)
                        value = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (IsGameScript(ft))
                        value = FindComponentBelow(root, ft) ?? CreateChild(mb.transform, f.Name, false).gameObject.AddComponent(ft);
                    else if (ft == typeof(GameObject))
                        value = CreateChild(mb.transform, f.Name, false).gameObject;
                    else if (typeof(Transform).IsAssignableFrom(ft))
                        value = CreateChild(mb.transform, f.Name, false);
                    else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract)
                        value = CreateChild(mb.transform, f.Name, false).gameObject.AddComponent(ft);
                    else if (typeof(Object).IsAssignableFrom(ft) && !ft.IsAbstract)
                        value = Resources.CreateAsset(ft, f.Name);
                    if (value != null)
                        f.SetValue(mb, value);
                }
            }
        }

        static Component FindComponentBelow(Transform t, Type type)
        {
            foreach (Component c in t.gameObject.components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                    return c;
            }
            foreach (Transform child in t.children)
            {
                Component found = FindComponentBelow(child, type);
                if (found != null)
                    return found;
            }
            return null;
        }

        internal static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in SceneObjects())
            {
                if (!go.Live)
                    continue;
                foreach (Component c in go.components)
                {
                    if (c is T found && !c.destroyed)
                        return found;
                }
            }
            return null;
        }

        internal static GameObject FindActive(string name)
        {
            // Matches the object's own name only, so a path such as Root/Child finds nothing
            // unless an object bears that whole name; Unity's GameObject.Find also accepts a path
            // through the hierarchy.
            return SceneObjects().FirstOrDefault(go => go.Live && go.name == name);
        }

        // ---------------------------------------------------------------- coroutines

        internal static void Step(Coroutine c)
        {
            try
            {
                if (c.routine.MoveNext())
                {
                    if (!c.done)
                        c.Wait(c.routine.Current);
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            c.owner.StopCoroutine(c);
        }

        // ---------------------------------------------------------------- instantiate and destroy

        internal static T Instantiate<T>(T original, Transform parent, bool setPose, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // An asset that is neither a GameObject nor a Component is cloned as a new
                // instance of its type, with the name alone carried over and no field copied;
                // Unity's Instantiate copies the asset's serialized fields.
                T asset = (T)Activator.CreateInstance(original.GetType(), true);
                asset.name = original.name + "(Clone)";
                return asset;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                    CopyFields(from, (Component)pair.Value, map);
            }
            foreach (GameObject go in Below(clone))
                go.inScene = true;
            clone.transform.parentTransform = parent;
            if (parent != null)
                parent.children.Add(clone.transform);
            else
                roots.Add(clone);
            if (setPose)
            {
                clone.transform.position = position;
                clone.transform.rotation = rotation;
            }
            if (clone.Live)
                Enable(clone);
            return original is GameObject ? (T)(Object)clone : (T)map[original];
        }

        static IEnumerable<GameObject> Below(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children)
            {
                foreach (GameObject g in Below(child.gameObject))
                    yield return g;
            }
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.placeholder, false);
            copy.tag = source.tag;
            copy.SetActiveSilently(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            if (source.transform is RectTransform from && copy.transform is RectTransform to)
            {
                to.anchoredPosition = from.anchoredPosition;
                to.sizeDelta = from.sizeDelta;
                to.offsetMin = from.offsetMin;
            }
            foreach (Component c in source.components)
            {
                if (!(c is Transform) && !c.destroyed)
                    map[c] = copy.AddComponentSilently(c.GetType());
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        /// <summary>Scripts copy their serialized fields; engine parts copy their values. References
        /// into the copied hierarchy point at the copies.</summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool script = IsGameScript(from.GetType());
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(AllInstance))
                {
                    if (script ? !IsSerialized(f) : f.IsInitOnly)
                        continue;
                    object value = f.GetValue(from);
                    if (value is Object o && map.TryGetValue(o, out Object mapped))
                        value = mapped;
                    else if (value is Object[] array)
                    {
                        var copied = (Object[])Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                        for (int i = 0; i < array.Length; i++)
                            copied[i] = array[i] != null && map.TryGetValue(array[i], out Object m) ? m : array[i];
                        value = copied;
                    }
                    else if (!script && value != null && !(value is Object) && !(value is string) && !f.FieldType.IsValueType)
                        continue;
                    f.SetValue(to, value);
                }
            }
        }

        internal static void DestroyAtFrameEnd(Object obj)
        {
            if (!destroyQueue.Contains(obj))
                destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is GameObject go)
            {
                if (go.Live)
                    Disable(go);
                foreach (GameObject g in Below(go).ToArray())
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c is MonoBehaviour mb && mb.awoken)
                            Call(mb, "OnDestroy");
                    }
                }
                if (go.transform.parentTransform != null)
                    go.transform.parentTransform.children.Remove(go.transform);
                else
                    roots.Remove(go);
                MarkDestroyed(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                    if (mb.enabledCalled)
                        Call(mb, "OnDisable");
                    if (mb.awoken)
                        Call(mb, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else if (!(obj is Component))
            {
                obj.destroyed = true;
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (GameObject g in Below(go).ToArray())
            {
                g.destroyed = true;
                foreach (Component c in g.components)
                {
                    c.destroyed = true;
                    if (c is MonoBehaviour mb)
                        mb.StopAllCoroutines();
                }
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        object waitFor;
        int yieldFrame;
        double resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal void Wait(object instruction)
        {
            waitFor = instruction;
            yieldFrame = Time.frameCount;
            if (instruction is WaitForSeconds seconds)
                resumeAt = Time.timeD + seconds.seconds;
            else if (instruction is WaitForSecondsRealtime realtime)
                resumeAt = Time.realD + realtime.waitTime;
        }

        internal bool Ready()
        {
            if (Time.frameCount <= yieldFrame)
                return false;
            if (waitFor is WaitForSeconds)
                return Time.timeD >= resumeAt - 1e-6;
            if (waitFor is WaitForSecondsRealtime)
                return Time.realD >= resumeAt - 1e-6;
            if (waitFor is WaitUntil until)
            {
                try
                {
                    return until.predicate();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    return false;
                }
            }
            // Any other yielded value resumes the routine on the next frame, including a
            // Coroutine, a nested IEnumerator or a game's own CustomYieldInstruction; Unity waits
            // for a yielded Coroutine or IEnumerator to finish and polls keepWaiting on a custom
            // instruction.
            return true;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Empty in this stub; Unity's CustomYieldInstruction is an abstract IEnumerator whose
    /// keepWaiting decides when the coroutine resumes, and this one has no keepWaiting at all.
    /// </summary>
    public class CustomYieldInstruction
    {
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }
}
