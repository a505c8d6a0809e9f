// Stands in for Unity's player loop: the scenes that the host registers, the frames it runs
// (Start, Update, invokes, coroutines, Rigidbody movement, deferred destroys), Instantiate and
// the keys the host releases. Not part of Unity's API: it is the host's handle on the stand-in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        class Routine
        {
            public MonoBehaviour owner;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public object wait;
            public float until;
            public int frame;
        }

        internal static List<Transform> roots = new List<Transform>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        static HashSet<KeyCode> keysNext = new HashSet<KeyCode>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<(string scene, AsyncOperation op)> loads = new List<(string, AsyncOperation)>();
        static bool building;
        static int frameCount;
        internal static string activeScene;

        public static bool quit { get; internal set; }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        // The key goes up in the next frame.
        public static void ReleaseKey(KeyCode key) => keysNext.Add(key);

        internal static void Load(string name)
        {
            foreach (Transform root in roots.ToList()) DestroyNow(root.gameObject);
            roots.Clear();
            activeScene = name;
            building = true;
            try { scenes[name](); }
            finally { building = false; }
            foreach (Transform root in roots.ToList()) Wake(root.gameObject);
        }

        internal static AsyncOperation LoadAsync(string name)
        {
            var op = new AsyncOperation();
            loads.Add((name, op));
            return op;
        }

        public static void Frame(float seconds)
        {
            frameCount++;
            Time.deltaTime = seconds;
            Time.time += seconds;
            keysUp = keysNext;
            keysNext = new HashSet<KeyCode>();

            // An asynchronous load reports its progress over a few frames, then builds the scene.
            foreach (var load in loads.ToList())
            {
                // Progress rises by a fixed 0.3 per frame, capped at 0.9. The scene is built in
                // the first frame that finds it at 0.9. In Unity, progress follows the actual
                // loading work instead.
                if (load.op.progress < 0.9f) { load.op.progress = Math.Min(0.9f, load.op.progress + 0.3f); continue; }
                loads.Remove(load);
                Load(load.scene);
                load.op.progress = 1;
                load.op.isDone = true;
            }

            // A body only moves by its velocity times the frame time. There is no gravity,
            // collision or drag, unlike Unity's physics, which applies gravity to a Rigidbody by
            // default and steps at a fixed interval.
            foreach (Rigidbody body in Live<Rigidbody>())
            {
                if (body.constraints == RigidbodyConstraints.FreezeAll) body.velocity = Vector3.zero;
                else body.transform.position += body.velocity * seconds;
            }

            List<MonoBehaviour> behaviours = Live<MonoBehaviour>().Where(b => b.enabled).ToList();
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (MonoBehaviour b in behaviours.Where(b => b != null && b.enabled && b.gameObject.activeInHierarchy))
                Call(b, "Update");

            foreach (var due in invokes.Where(i => i.due <= Time.time).ToList())
            {
                invokes.Remove(due);
                if (due.owner != null) Call(due.owner, due.method);
            }

            foreach (Routine r in routines.ToList().Where(r => r.frame < frameCount && Ready(r.wait, r.until)))
                Step(r);
            foreach (Routine r in routines.ToList().Where(r => r.wait is WaitForEndOfFrame))
                Step(r);

            foreach (Object o in destroyQueue.ToList())
            {
                if (o is GameObject go) DestroyNow(go);
                else o.destroyed = true;
            }
            destroyQueue.Clear();
        }

        static IEnumerable<T> Live<T>() => roots.ToList().SelectMany(r => r.GetComponentsInChildren<T>(false));

        static bool Ready(object wait, float until)
        {
            switch (wait)
            {
                case null: return true;
                case WaitForSeconds _: return Time.time >= until;
                case AsyncOperation op: return op.isDone;
                case WWW www: return www.isDone;
                default: return false;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var r = new Routine { owner = owner };
            r.stack.Push(routine);
            routines.Add(r);
            Step(r);
            return new Coroutine();
        }

        // Runs the routine to its next yield; a yielded IEnumerator runs nested until it ends.
        static void Step(Routine r)
        {
            while (r.owner != null && r.stack.Count > 0)
            {
                IEnumerator top = r.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); break; }
                if (!more) { r.stack.Pop(); continue; }
                if (top.Current is IEnumerator nested) { r.stack.Push(nested); continue; }
                r.wait = top.Current;
                r.until = r.wait is WaitForSeconds w ? Time.time + w.seconds : 0;
                r.frame = frameCount;
                return;
            }
            routines.Remove(r);
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // Calls a message by name, private or public, as Unity does; an exception is logged and the
        // frame goes on.
        internal static void Call(MonoBehaviour b, string name, object arg = null)
        {
            if (!methods.TryGetValue((b.GetType(), name), out MethodInfo m))
            {
                for (Type t = b.GetType(); m == null && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                methods[(b.GetType(), name)] = m;
            }
            if (m == null) return;
            try
            {
                object result = m.Invoke(b, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (result is IEnumerator routine) b.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        static string lastReport;

        // Logs the exception as Unity's console does, collapsing one that repeats frame after frame.
        static void Report(Exception e)
        {
            string report = e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace?.Split('\n').FirstOrDefault(l => !l.Contains("System.Reflection"));
            if (report != lastReport) Console.WriteLine(report);
            lastReport = report;
        }

        internal static void Wake(GameObject go)
        {
            if (building) return;
            foreach (MonoBehaviour b in go.transform.GetComponentsInChildren<MonoBehaviour>(false).Where(b => !b.awoken))
            {
                b.awoken = true;
                Call(b, "Awake");
            }
        }

        static void DestroyNow(GameObject go)
        {
            foreach (Transform t in go.transform.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.destroyed = true;
                foreach (Component c in t.gameObject.components) c.destroyed = true;
            }
            go.transform.Siblings.Remove(go.transform);
            routines.RemoveAll(r => r.owner == null);
        }

        // Clones the object with its children and components; references inside the copy point at
        // the copy, as in Unity.
        internal static GameObject Clone(GameObject original, Action<GameObject> place)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject go = CloneTree(original, null, map);
            go.name = original.name + "(Clone)";
            foreach (Component c in map.Values.OfType<Component>())
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out object copy))
                            f.SetValue(c, copy);
            place?.Invoke(go);
            if (go.activeInHierarchy) Wake(go);
            return go;
        }

        static GameObject CloneTree(GameObject original, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(original);
            map[original] = go;
            foreach (Component c in original.components)
            {
                var copy = (Component)c.Copy();
                copy.gameObject = go;
                map[c] = copy;
                if (copy is MonoBehaviour b) b.awoken = b.started = false;
                if (copy is Transform t)
                {
                    t.children = new List<Transform>();
                    go.Attach(t, parent);
                }
                else go.components.Add(copy);
            }
            foreach (Transform child in original.transform.children)
                CloneTree(child.gameObject, go.transform, map);
            return go;
        }
    }
}
