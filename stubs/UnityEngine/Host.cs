// Stand-in for the Unity engine (UnityEngine), which can't be had here: the player loop. It sends
// the messages (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy),
// runs coroutines and Invoke, and loads the scene. Host is the host's side, for which Unity's API
// has no name: register and load the scene, run frames on a simulated clock (60 a second, with
// no waiting in real time), tap. See README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public const double FrameTime = 1 / 60.0;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static int loading;
        internal static double time, realtime, levelLoadTime;
        internal static bool mouseDown;

        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Tuple<MonoBehaviour, string, double>> invokes = new List<Tuple<MonoBehaviour, string, double>>();
        static readonly List<Action> answers = new List<Action>();
        static readonly Dictionary<Tuple<Type, string>, MethodInfo> methods = new Dictionary<Tuple<Type, string>, MethodInfo>();
        static Action buildScene;
        static bool tapPending, sceneLoadPending, inEndOfFrame;
        static double fixedTime;

        /// <summary>The method that builds the scene, as Unity would load it from its file.</summary>
        public static void RegisterScene(Action build)
        {
            buildScene = build;
        }

        /// <summary>
        /// Destroys every object not kept by DontDestroyOnLoad, builds the scene, then sends Awake
        /// and OnEnable once the whole scene has been built and wired.
        /// </summary>
        public static void LoadScene()
        {
            sceneLoadPending = false;
            foreach (var go in objects.Where(go => go.transform.parent == null && !go.dontDestroy).ToList())
                DestroyNow(go);
            levelLoadTime = time;
            loading++;
            try
            {
                buildScene();
            }
            finally
            {
                loading--;
            }
            foreach (var go in objects.Where(go => go.transform.parent == null).ToList())
                if (go.activeInHierarchy)
                    Wake(go);
        }

        internal static void RequestSceneLoad()
        {
            sceneLoadPending = true;
        }

        /// <summary>Takes a tree out of the scene, as a prefab that Instantiate copies.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.isPrefab = true;
            foreach (var t in go.GetComponentsInChildren<Transform>(true))
                objects.Remove(t.gameObject);
            return go;
        }

        /// <summary>Touches the screen: Input.GetMouseButtonDown(0) is true during the next frame.</summary>
        public static void Tap()
        {
            tapPending = true;
        }

        /// <summary>An answer from outside the game, such as a closed dialog: it comes in the next frame.</summary>
        internal static void Answer(Action answer)
        {
            answers.Add(answer);
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--)
                Frame();
        }

        /// <summary>Destroys every object, the persistent ones too, and everything waiting to run.</summary>
        public static void Reset()
        {
            foreach (var go in objects.Where(go => go.transform.parent == null).ToList())
                DestroyNow(go);
            destroyQueue.Clear();
            coroutines.Clear();
            invokes.Clear();
            answers.Clear();
            Physics2D.contacts.Clear();
            tapPending = mouseDown = sceneLoadPending = false;
            Time.timeScale = 1;
        }

        public static void Frame()
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = (float)FrameTime;
            Time.deltaTime = (float)(FrameTime * Time.timeScale);
            realtime += FrameTime;
            time += FrameTime * Time.timeScale;
            mouseDown = tapPending;
            tapPending = false;

            foreach (var c in Behaviours().Where(c => !c.started).ToList())
            {
                if (c.destroyed || !c.enabledSent)
                    continue;
                c.started = true;
                Send(c, "Start");
            }
            float frameDelta = Time.deltaTime;
            for (fixedTime += frameDelta; fixedTime >= Time.fixedDeltaTime - 1e-6; fixedTime -= Time.fixedDeltaTime)
            {
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
            }
            Time.deltaTime = frameDelta;
            foreach (var answer in answers.ToList())
            {
                answers.Remove(answer);
                try
                {
                    answer();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            Broadcast("Update");
            foreach (var call in invokes.Where(call => call.Item3 <= time + 1e-6).ToList())
            {
                invokes.Remove(call);
                if (!call.Item1.destroyed)
                    Send(call.Item1, call.Item2);
            }
            ResumeCoroutines();
            Broadcast("LateUpdate");
            inEndOfFrame = true;
            ResumeCoroutines();
            while (destroyQueue.Count > 0)
            {
                var obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
            inEndOfFrame = false;
            if (sceneLoadPending)
                LoadScene();
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<MonoBehaviour>();
        }

        static void Broadcast(string message)
        {
            foreach (var c in Behaviours().Where(c => c.started && Method(c.GetType(), message) != null).ToList())
                if (!c.destroyed && c.enabledSent)
                    Send(c, message);
        }

        static MethodInfo Method(Type type, string name)
        {
            var key = Tuple.Create(type, name);
            MethodInfo found;
            if (!methods.TryGetValue(key, out found))
            {
                for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                methods[key] = found;
            }
            return found;
        }

        /// <summary>
        /// Calls a message by reflection, private methods too. An exception is logged as an error
        /// and the frame goes on, as in Unity.
        /// </summary>
        internal static void Send(Component c, string message, object arg = null)
        {
            var m = Method(c.GetType(), message);
            if (m == null)
                return;
            try
            {
                m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        /// <summary>Awake (once) and OnEnable for an object that has become active, and its children.</summary>
        internal static void Wake(GameObject go)
        {
            if (loading > 0)
                return;
            foreach (var c in go.components.ToList())
            {
                if (!go.activeInHierarchy)
                    return;
                Wake(c);
            }
            foreach (Transform child in go.transform)
                if (go.activeInHierarchy && child.gameObject.activeInHierarchy)
                    Wake(child.gameObject);
        }

        /// <summary>
        /// A component whose object is deactivated during an earlier component's Awake gets its
        /// own Awake only when the object is next activated.
        /// </summary>
        internal static void Wake(Component c)
        {
            if (loading > 0 || c.destroyed)
                return;
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            var b = c as Behaviour;
            if (b != null && b.enabled && !c.enabledSent && !c.destroyed && c.m_GameObject.activeInHierarchy)
            {
                c.enabledSent = true;
                Send(c, "OnEnable");
            }
        }

        /// <summary>OnDisable for an object that was active and is no longer; its coroutines stop.</summary>
        internal static void Sleep(GameObject go)
        {
            if (loading > 0)
                return;
            foreach (var c in go.components.ToList())
            {
                if (c.enabledSent)
                    Disable(c);
                StopCoroutines(c as MonoBehaviour);
            }
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf)
                    Sleep(child.gameObject);
        }

        internal static void Disable(Component c)
        {
            c.enabledSent = false;
            Send(c, "OnDisable");
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            var go = obj as GameObject;
            if (go != null)
            {
                if (go.activeInHierarchy)
                    Sleep(go);
                var tree = go.GetComponentsInChildren<Transform>(true).Select(t => t.m_GameObject).ToList();
                foreach (var c in tree.SelectMany(g => g.components).ToList())
                    if (c.awoken)
                        Send(c, "OnDestroy");
                var root = go.transform;
                if (root.m_Parent != null)
                    root.m_Parent.children.Remove(root);
                foreach (var g in tree)
                {
                    foreach (var c in g.components)
                        c.destroyed = true;
                    g.destroyed = true;
                    objects.Remove(g);
                }
            }
            else
            {
                var c = (Component)obj;
                if (c is Transform)
                    return;
                if (c.enabledSent)
                    Disable(c);
                StopCoroutines(c as MonoBehaviour);
                if (c.awoken)
                    Send(c, "OnDestroy");
                c.destroyed = true;
                c.m_GameObject.components.Remove(c);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines.Where(co => co.owner == owner))
                co.done = true;
        }

        static void Step(Coroutine co)
        {
            try
            {
                co.done = !co.routine.MoveNext();
            }
            catch (Exception e)
            {
                co.done = true;
                Debug.LogException(e);
            }
            if (co.done)
                return;
            co.waitFor = co.routine.Current;
            co.frame = Time.frameCount + (co.waitFor is WaitForEndOfFrame && !inEndOfFrame ? 0 : 1);
            var wait = co.waitFor as WaitForSeconds;
            co.until = wait == null ? 0 : time + wait.seconds;
        }

        /// <summary>
        /// null or a number waits for the next frame, WaitForSeconds for scaled time,
        /// WaitForEndOfFrame for the end of the frame, and a CustomYieldInstruction is polled once
        /// a frame.
        /// </summary>
        static void ResumeCoroutines()
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done || (co.waitFor is WaitForEndOfFrame) != inEndOfFrame || Time.frameCount < co.frame || time + 1e-6 < co.until)
                    continue;
                var custom = co.waitFor as CustomYieldInstruction;
                try
                {
                    if (custom != null && custom.keepWaiting)
                        continue;
                }
                catch (Exception e)
                {
                    co.done = true;
                    Debug.LogException(e);
                    continue;
                }
                Step(co);
            }
            coroutines.RemoveAll(co => co.done);
        }

        internal static void Invoke(MonoBehaviour owner, string methodName, float delay)
        {
            invokes.Add(Tuple.Create(owner, methodName, time + delay));
        }
    }

    /// <summary>
    /// Gives added components the values that Unity's serialisation gives a scene's objects, and
    /// copies the serialised fields (public or [SerializeField], not [NonSerialized]) of a clone.
    /// </summary>
    static class Serialization
    {
        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType))
                        yield return f;
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray)
                return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return Serializable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || (t.IsValueType && t.Namespace == "UnityEngine") || typeof(Object).IsAssignableFrom(t);
        }

        /// <summary>Arrays and lists are empty, not null, and strings are "".</summary>
        internal static void FillDefaults(Component c)
        {
            foreach (var f in Fields(c.GetType()))
                if (f.GetValue(c) == null)
                {
                    if (f.FieldType.IsArray)
                        f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    else if (f.FieldType == typeof(string))
                        f.SetValue(c, "");
                    else if (f.FieldType.IsGenericType)
                        f.SetValue(c, Activator.CreateInstance(f.FieldType));
                }
        }

        internal static void CopyFields(Object source, Object clone, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(source.GetType()))
                f.SetValue(clone, Copy(f.GetValue(source), map));
        }

        static object Copy(object value, Dictionary<Object, Object> map)
        {
            var obj = value as Object;
            Object mapped;
            if (!ReferenceEquals(obj, null))
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            var array = value as Array;
            if (array != null)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(Copy(array.GetValue(i), map), i);
                return copy;
            }
            var list = value as IList;
            if (list != null)
            {
                var copy = (IList)Activator.CreateInstance(list.GetType());
                foreach (var item in list)
                    copy.Add(Copy(item, map));
                return copy;
            }
            return value;
        }
    }
}
