// Stand-in for the Unity player loop (Unity engine): objects, lifecycle messages, frames, scene loads, input state and output.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        internal const float FrameTime = 1f / 60f;
        internal const float FixedStep = 0.02f;

        public static Action<int> SceneBuilder;
        internal static int FrameCount { get; private set; }
        public static bool QuitRequested;
        static bool Loading { get; set; }
        public static TextWriter Out = Console.Out;

        public static Vector3 MousePosition;
        public static bool MouseButton0;
        public static HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        public static List<Touch> Touches = new List<Touch>();
        public static DeviceOrientation Orientation = DeviceOrientation.Portrait;
        public static Dictionary<string, float> Axes = new Dictionary<string, float>();

        internal static event Action Updated;
        internal static event Action Resetting;

        internal static double now;
        internal static double fixedNow;
        internal static bool inFixed;
        internal static int suspend;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<(Object obj, double time)> destroyQueue = new List<(Object, double)>();
        static readonly List<Action> nextFrame = new List<Action>();
        static readonly List<GameObject> deferred = new List<GameObject>();
        internal static readonly List<AsyncOperation> sceneLoads = new List<AsyncOperation>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

        class InvokeEntry
        {
            public MonoBehaviour target;
            public string method;
            public double time;
            public float repeat;
            public int frame;
        }

        public static List<GameObject> Roots
        {
            get { return objects.FindAll(g => !g.destroyed && g.tr.parent == null); }
        }

        public static void Reset()
        {
            // The last run's objects are gone, so references kept in statics compare equal to null.
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            nextFrame.Clear();
            deferred.Clear();
            sceneLoads.Clear();
            FrameCount = 0;
            now = 0;
            fixedNow = 0;
            inFixed = false;
            suspend = 0;
            Loading = false;
            QuitRequested = false;
            MousePosition = Vector3.zero;
            MouseButton0 = false;
            KeysDown.Clear();
            Touches.Clear();
            Axes.Clear();
            Orientation = DeviceOrientation.Portrait;
            Input.multiTouchEnabled = true;
            Debug.unityLogger.logEnabled = true;
            Application.targetFrameRate = -1;
            Screen.ResetFromSettings();
            Resetting?.Invoke();
        }

        // Runs the action at the start of the next frame.
        internal static void NextFrame(Action a)
        {
            nextFrame.Add(a);
        }

        internal static void Register(GameObject g)
        {
            objects.Add(g);
        }

        public static void LoadScene(int index)
        {
            foreach (GameObject g in Roots)
            {
                if (!g.persistent)
                {
                    DestroyNow(g);
                }
            }
            Loading = true;
            try
            {
                SceneBuilder?.Invoke(index);
            }
            catch (Exception e)
            {
                Report(e, "SceneBuilder");
            }
            finally
            {
                Loading = false;
            }
            GameObject[] list = deferred.ToArray();
            deferred.Clear();
            foreach (GameObject g in list)
            {
                if (!g.destroyed)
                {
                    RefreshTree(g);
                }
            }
        }

        internal static void SendMessage(string objectName, string method, string arg)
        {
            NextFrame(() =>
            {
                GameObject g = GameObject.Find(objectName);
                if (g == null)
                {
                    Debug.LogError("SendMessage: object " + objectName + " not found!");
                    return;
                }
                foreach (Component c in g.components.ToArray())
                {
                    if (c is MonoBehaviour b && !b.destroyed)
                    {
                        MethodInfo m = FindMethod(b.GetType(), method, 1) ?? FindMethod(b.GetType(), method, 0);
                        if (m != null)
                        {
                            Call(b, m, m.GetParameters().Length == 1 ? new object[] { arg } : null);
                        }
                    }
                }
            });
        }

        public static void Frame()
        {
            FrameCount++;
            // The clock advances a fixed 1/60 s per frame whatever the real time taken, so frame 3
            // reads 0.05 s. Unity's clock follows real elapsed time instead.
            now = FrameCount / 60.0;
            Screen.ApplyPending();
            Action[] queued = nextFrame.ToArray();
            nextFrame.Clear();
            foreach (Action a in queued)
            {
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    Report(e, "NextFrame");
                }
            }
            foreach (AsyncOperation op in sceneLoads.ToArray())
            {
                op.Advance();
            }
            sceneLoads.RemoveAll(op => op.isDone);
            StartPass();
            while (fixedNow + FixedStep <= now + 1e-6)
            {
                fixedNow += FixedStep;
                inFixed = true;
                Pass("FixedUpdate");
                inFixed = false;
            }
            Pass("Update");
            try
            {
                Updated?.Invoke();
            }
            catch (Exception e)
            {
                Report(e, "Engine.Updated");
            }
            CoroutinePass(false);
            InvokePass();
            Pass("LateUpdate");
            CoroutinePass(true);
            DestroyPass();
            coroutines.RemoveAll(c => c.done);
            KeysDown.Clear();
            Axes.Clear();
        }

        // ---- lifecycle ----

        static bool Runs(MonoBehaviour b)
        {
            return !b.destroyed && b.enabledValue && b.go.activeInHierarchy;
        }

        static void StartPass()
        {
            for (int round = 0; round < 10; round++)
            {
                bool any = false;
                foreach (MonoBehaviour b in behaviours.ToArray())
                {
                    if (!b.started && b.awoken && Runs(b))
                    {
                        any = true;
                        b.started = true;
                        if (Message(b, "Start") is IEnumerator e)
                        {
                            StartCoroutine(b, e);
                        }
                    }
                }
                if (!any)
                {
                    break;
                }
            }
        }

        static void Pass(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started && Runs(b))
                {
                    Message(b, message);
                }
            }
        }

        internal static void Refresh(GameObject g)
        {
            if (suspend > 0 || g.destroyed)
            {
                return;
            }
            if (Loading)
            {
                deferred.Add(g);
                return;
            }
            RefreshTree(g);
        }

        internal static void RefreshOne(MonoBehaviour b)
        {
            if (suspend > 0 || b.destroyed)
            {
                return;
            }
            if (Loading)
            {
                deferred.Add(b.go);
                return;
            }
            UpdateState(b);
        }

        static void RefreshTree(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
            {
                if (c is MonoBehaviour b)
                {
                    UpdateState(b);
                }
            }
            foreach (Transform k in g.tr.children.ToArray())
            {
                RefreshTree(k.go);
            }
        }

        static void UpdateState(MonoBehaviour b)
        {
            if (b.destroyed)
            {
                return;
            }
            bool act = b.go.activeInHierarchy;
            if (act && !b.awoken)
            {
                b.awoken = true;
                Message(b, "Awake");
                act = b.go.activeInHierarchy;
            }
            bool want = act && b.enabledValue && !b.destroyed;
            if (want && !b.enableCalled)
            {
                b.enableCalled = true;
                Message(b, "OnEnable");
            }
            else if (!want && b.enableCalled)
            {
                b.enableCalled = false;
                Message(b, "OnDisable");
            }
            if (!act)
            {
                StopCoroutines(b);
            }
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            (Type, string, int) key = (type, name, argc);
            if (methodCache.TryGetValue(key, out MethodInfo m))
            {
                return m;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name == name && mi.GetParameters().Length == argc && !mi.IsGenericMethodDefinition)
                    {
                        m = mi;
                        break;
                    }
                }
                if (m != null)
                {
                    break;
                }
            }
            methodCache[key] = m;
            return m;
        }

        static object Message(MonoBehaviour b, string name)
        {
            MethodInfo m = FindMethod(b.GetType(), name, 0);
            return m == null ? null : Call(b, m, null);
        }

        static object Call(MonoBehaviour b, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Report(e, b.GetType().Name + "." + m.Name);
                return null;
            }
        }

        internal static void Report(Exception e, string where)
        {
            string at = where;
            StackFrame[] frames = new StackTrace(e, false).GetFrames();
            foreach (StackFrame f in frames)
            {
                MethodBase mb = f.GetMethod();
                Type t = mb?.DeclaringType;
                if (t == null || t.Assembly == typeof(object).Assembly)
                {
                    continue;
                }
                string method = mb.Name;
                if (t.Name.StartsWith("<") && t.DeclaringType != null)
                {
                    int end = t.Name.IndexOf('>');
                    method = end > 1 ? t.Name.Substring(1, end - 1) : method;
                    t = t.DeclaringType;
                }
                at = t.Name + "." + method;
                break;
            }
            // Prints one line that names only the first frame outside the core library, where
            // Unity logs the whole stack trace.
            Out.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + " (at " + at + ")");
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (b.destroyed || !b.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = b, routine = routine };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour b)
        {
            foreach (Coroutine c in coroutines)
            {
                if (c.owner == b)
                {
                    c.done = true;
                    c.parent = null;
                }
            }
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy)
                {
                    co.done = true;
                    return;
                }
                bool more;
                try
                {
                    more = co.routine.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e, co.owner.GetType().Name + ".coroutine");
                    more = false;
                }
                if (co.done)
                {
                    return;
                }
                if (!more)
                {
                    Finish(co);
                    return;
                }
                object y = co.routine.Current;
                co.wait = y;
                co.waitFrame = FrameCount;
                co.endOfFrame = false;
                if (y is WaitForSeconds ws)
                {
                    // Counts on the unscaled frame clock, while Unity's WaitForSeconds waits in
                    // scaled time.
                    co.until = now + ws.seconds;
                }
                else if (y is WaitForEndOfFrame)
                {
                    co.endOfFrame = true;
                }
                else if (y is WaitUntil wu)
                {
                    if (Check(co, wu))
                    {
                        continue;
                    }
                }
                else if (y is Coroutine child)
                {
                    if (!child.done)
                    {
                        child.parent = co;
                    }
                }
                else if (y is IEnumerator nested)
                {
                    Coroutine c = new Coroutine { owner = co.owner, routine = nested };
                    coroutines.Add(c);
                    co.wait = c;
                    c.parent = co;
                    Step(c);
                    return;
                }
                return;
            }
        }

        static bool Check(Coroutine co, WaitUntil wu)
        {
            try
            {
                return wu.predicate();
            }
            catch (Exception e)
            {
                Report(e, co.owner.GetType().Name + ".WaitUntil");
                co.done = true;
                return false;
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            Coroutine p = co.parent;
            co.parent = null;
            if (p != null && !p.done && p.wait == co)
            {
                Step(p);
            }
        }

        static void CoroutinePass(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.endOfFrame != endOfFrame)
                {
                    continue;
                }
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy)
                {
                    co.done = true;
                    continue;
                }
                if (endOfFrame)
                {
                    co.endOfFrame = false;
                    Step(co);
                    continue;
                }
                if (co.waitFrame >= FrameCount)
                {
                    continue;
                }
                object y = co.wait;
                bool ready;
                if (y is Coroutine child)
                {
                    ready = child.done;
                }
                else if (y is WaitForSeconds)
                {
                    ready = now + 1e-6 >= co.until;
                }
                else if (y is WaitUntil wu)
                {
                    ready = Check(co, wu);
                }
                else if (y is AsyncOperation op)
                {
                    ready = op.isDone;
                }
                else
                {
                    ready = true;
                }
                if (ready && !co.done)
                {
                    Step(co);
                }
            }
        }

        // ---- invokes ----

        internal static void AddInvoke(MonoBehaviour b, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { target = b, method = method, time = now + time, repeat = repeat, frame = FrameCount });
        }

        static void InvokePass()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (e.target.destroyed)
                {
                    invokes.Remove(e);
                    continue;
                }
                if (e.frame >= FrameCount || now + 1e-6 < e.time)
                {
                    continue;
                }
                if (e.repeat > 0f)
                {
                    e.time += e.repeat;
                }
                else
                {
                    invokes.Remove(e);
                }
                MethodInfo m = FindMethod(e.target.GetType(), e.method, 0);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + e.target.GetType().Name + "." + e.method + " couldn't be called.");
                    invokes.Remove(e);
                    continue;
                }
                Call(e.target, m, null);
            }
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object obj, float t)
        {
            if ((object)obj != null && !obj.destroyed)
            {
                destroyQueue.Add((obj, now + t));
            }
        }

        static void DestroyPass()
        {
            for (int round = 0; round < 10; round++)
            {
                List<(Object obj, double time)> due = destroyQueue.FindAll(d => d.time <= now + 1e-6);
                if (due.Count == 0)
                {
                    return;
                }
                destroyQueue.RemoveAll(d => d.time <= now + 1e-6);
                foreach ((Object obj, double time) d in due)
                {
                    DestroyNow(d.obj);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed)
            {
                return;
            }
            if (obj is GameObject g)
            {
                List<GameObject> tree = new List<GameObject>();
                Gather(g, tree);
                foreach (GameObject x in tree)
                {
                    foreach (Component c in x.components.ToArray())
                    {
                        if (c is MonoBehaviour b && b.enableCalled)
                        {
                            b.enableCalled = false;
                            Message(b, "OnDisable");
                        }
                    }
                }
                foreach (GameObject x in tree)
                {
                    foreach (Component c in x.components.ToArray())
                    {
                        KillComponent(c);
                    }
                    x.destroyed = true;
                    objects.Remove(x);
                }
                Transform p = g.tr.parent;
                if (p != null)
                {
                    p.children.Remove(g.tr);
                }
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b && b.enableCalled)
                {
                    b.enableCalled = false;
                    Message(b, "OnDisable");
                }
                KillComponent(c);
                c.go?.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void Gather(GameObject g, List<GameObject> tree)
        {
            tree.Add(g);
            foreach (Transform k in g.tr.children)
            {
                Gather(k.go, tree);
            }
        }

        static void KillComponent(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            if (c is MonoBehaviour b)
            {
                if (b.awoken)
                {
                    Message(b, "OnDestroy");
                }
                StopCoroutines(b);
                behaviours.Remove(b);
                invokes.RemoveAll(e => e.target == b);
            }
            c.destroyed = true;
        }

        // ---- instantiate ----

        internal static T Clone<T>(T original, Transform parent, bool setPose, Vector3 position, Quaternion rotation) where T : Object
        {
            if ((object)original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject src = original as GameObject ?? (original as Component)?.go;
            if (src == null)
            {
                Object copy = original.ShallowCopy();
                copy.objectName = original.objectName + "(Clone)";
                return (T)copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root;
            suspend++;
            try
            {
                root = CloneTree(src, null, map);
                foreach (KeyValuePair<Object, Object> kv in map)
                {
                    if (kv.Key is Component c && !(c is Transform))
                    {
                        Serial.Copy(c, kv.Value, map, 0);
                        if (c is Behaviour b)
                        {
                            ((Behaviour)kv.Value).enabledValue = b.enabledValue;
                        }
                    }
                }
                root.objectName = src.objectName + "(Clone)";
                if (parent != null)
                {
                    root.tr.SetParent(parent, false);
                }
                if (setPose)
                {
                    root.tr.position = position;
                    root.tr.rotation = rotation;
                }
            }
            finally
            {
                suspend--;
            }
            Refresh(root);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, GameObject parent, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(src.objectName, src.tr is RectTransform);
            g.active = src.active;
            g.layer = src.layer;
            g.tagName = src.tagName;
            map[src] = g;
            map[src.tr] = g.tr;
            if (parent != null)
            {
                g.tr.SetParent(parent.tr, false);
            }
            g.tr.CopyPoseFrom(src.tr);
            foreach (Component c in src.components)
            {
                if (!(c is Transform) && !c.destroyed)
                {
                    map[c] = g.AddComponentInternal(c.GetType());
                }
            }
            foreach (Transform k in src.tr.children.ToArray())
            {
                CloneTree(k.go, g, map);
            }
            return g;
        }
    }
}
