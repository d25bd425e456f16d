// Stand-in for the Unity engine (player loop, messages, coroutines, invokes, scenes, assets), driven by the host program and tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        public static float deltaTime = 0.02f;
        public static readonly List<string> Log = new List<string>();

        internal static double now;
        internal static int frames;
        internal static bool inFrame;
        /// <summary>
        /// Seeded with 0 here and again on Reset, so Random.Range gives the same sequence every
        /// run; Unity seeds its generator differently at each launch.
        /// </summary>
        internal static System.Random random = new System.Random(0);
        internal static readonly Dictionary<string, int> prefs = new Dictionary<string, int>();

        // Simulated-time comparisons tolerate float deltas that do not add up exactly.
        const double Eps = 1e-4;
        const BindingFlags AllInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly engine = typeof(Host).Assembly;
        static readonly Type[] fillable =
        {
            typeof(GameObject), typeof(Transform), typeof(RectTransform), typeof(Text), typeof(Image),
            typeof(Button), typeof(Slider), typeof(InputField), typeof(Animator)
        };

        static readonly List<GameObject> scene = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static string pendingScene;
        static long invokeSeq;

        sealed class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public double due;
            public double rate;
            public bool repeat;
            public bool cancelled;
            public long seq;
        }

        // ---------------------------------------------------------------- host API

        public static void Reset()
        {
            inFrame = false;
            pendingDestroy.Clear();
            pendingScene = null;
            foreach (GameObject g in scene.ToArray()) DestroyTree(g);
            foreach (Object o in assets.Values.Concat(placeholders.Values).ToArray()) DestroyNow(o);
            scene.Clear();
            scenes.Clear();
            assets.Clear();
            placeholders.Clear();
            invokes.Clear();
            coroutines.Clear();
            prefs.Clear();
            lock (Log)
            {
                Log.Clear();
            }
            now = 0;
            frames = 0;
            random = new System.Random(0);
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        public static void RegisterPrefab(string path, Object asset)
        {
            assets[path] = asset;
            GameObject g = asset as GameObject ?? (asset as Component)?.m_gameObject;
            if ((object)g != null)
            {
                g.m_transform.SetParent(null, true);
                g.keep = false;
                SetAssetState(g, true);
            }
        }

        public static void LoadScene(string name)
        {
            if (inFrame) pendingScene = name;
            else LoadSceneNow(name);
        }

        /// <summary>
        /// Each frame runs Start, then Update, then FixedUpdate exactly once per behaviour. Unity
        /// instead runs FixedUpdate on its own fixed timestep, before Update, zero or more times
        /// per frame.
        /// </summary>
        public static void Frame()
        {
            if (inFrame) throw new InvalidOperationException("Host.Frame called inside a frame");
            inFrame = true;
            try
            {
                frames++;
                // Time advances by the fixed deltaTime every frame, not by real elapsed time as in
                // Unity.
                now += deltaTime;
                List<MonoBehaviour> list = Behaviours();
                foreach (MonoBehaviour b in list)
                {
                    if (!b.started && Runs(b))
                    {
                        b.started = true;
                        Call(b, "Start", null, false);
                    }
                }
                foreach (MonoBehaviour b in list)
                {
                    if (b.started && Runs(b)) Call(b, "Update", null, false);
                }
                foreach (MonoBehaviour b in list)
                {
                    if (b.started && Runs(b)) Call(b, "FixedUpdate", null, false);
                }
                RunInvokes();
                RunCoroutines();
                foreach (Object o in pendingDestroy.ToArray()) DestroyNow(o);
                pendingDestroy.Clear();
                if (pendingScene != null)
                {
                    string s = pendingScene;
                    pendingScene = null;
                    try
                    {
                        LoadSceneNow(s);
                    }
                    catch (Exception e)
                    {
                        LogException(e);
                    }
                }
            }
            finally
            {
                inFrame = false;
            }
        }

        public static void Run(float seconds)
        {
            double end = now + seconds;
            while (now + Eps < end) Frame();
        }

        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            double end = now + maxSeconds;
            while (now + Eps < end)
            {
                Frame();
                if (condition()) return true;
            }
            return false;
        }

        public static void SendMessage(GameObject target, string method, params object[] args)
        {
            if (!Object.Alive(target)) return;
            args = args ?? new object[0];
            foreach (Component c in target.components.ToArray())
            {
                if (!c.destroyed && FindMethod(c.GetType(), method, args.Length) != null) Call(c, method, args, false);
            }
        }

        public static IEnumerable<GameObject> SceneObjects => scene.Where(g => !g.destroyed).ToArray();

        // ---------------------------------------------------------------- messages

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject g in scene.ToArray())
            {
                foreach (Component c in g.components)
                {
                    if (c is MonoBehaviour m && !m.destroyed) list.Add(m);
                }
            }
            return list;
        }

        static bool Runs(MonoBehaviour b) => !b.destroyed && b.enabled && b.m_gameObject.activeInHierarchy;

        // Most derived method of that name, private included; one taking argc arguments, else none.
        static MethodInfo FindMethod(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            MethodInfo noArgs = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(AllInstance))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == argc)
                    {
                        found = m;
                        break;
                    }
                    if (n == 0 && noArgs == null) noArgs = m;
                }
            }
            found = found ?? noArgs;
            methods[key] = found;
            return found;
        }

        static void Call(Component target, string name, object[] args, bool mustExist)
        {
            MethodInfo m = FindMethod(target.GetType(), name, args == null ? 0 : args.Length);
            if (m == null)
            {
                if (mustExist)
                {
                    Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + name + " couldn't be called.");
                }
                return;
            }
            try
            {
                object r = m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
                if (r is IEnumerator e && target is MonoBehaviour mb) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }

        static void LogException(Exception e)
        {
            Debug.LogError(e.ToString());
        }

        internal static void Write(object message, string prefix)
        {
            string line = message == null ? "Null" : message.ToString();
            lock (Log)
            {
                Log.Add(line);
            }
            Console.WriteLine(prefix + line);
        }

        // ---------------------------------------------------------------- invokes

        internal static void AddInvoke(MonoBehaviour target, string method, float time, bool repeat, float rate)
        {
            invokes.Add(new Invocation
            {
                target = target, method = method, due = now + Math.Max(0f, time),
                repeat = repeat, rate = rate, seq = ++invokeSeq
            });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            foreach (Invocation i in invokes)
            {
                if (ReferenceEquals(i.target, target) && (method == null || i.method == method)) i.cancelled = true;
            }
            invokes.RemoveAll(i => i.cancelled);
        }

        internal static bool IsInvoking(MonoBehaviour target, string method) => invokes.Any(i => !i.cancelled && ReferenceEquals(i.target, target) && (method == null || i.method == method));

        // Fires even on deactivated objects; dropped for destroyed ones and assets.
        static void RunInvokes()
        {
            List<Invocation> due = invokes.Where(i => !i.cancelled && i.due <= now + Eps)
                .OrderBy(i => i.due).ThenBy(i => i.seq).ToList();
            foreach (Invocation i in due)
            {
                if (i.cancelled) continue;
                GameObject g = i.target.m_gameObject;
                if (i.target.destroyed || ((object)g != null && g.isAsset))
                {
                    i.cancelled = true;
                    continue;
                }
                if (i.repeat) i.due = i.rate > 0 ? i.due + i.rate : now;
                else i.cancelled = true;
                Call(i.target, i.method, null, true);
            }
            invokes.RemoveAll(i => i.cancelled);
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: the routine is null");
                return null;
            }
            if ((object)owner.m_gameObject != null && !owner.m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        // Runs the coroutine up to its next yield; nested enumerators run as sub-coroutines.
        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    co.done = true;
                    return;
                }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waitFor = y;
                co.waitFrame = frames;
                if (y is WaitForSeconds w) co.resumeTime = now + w.seconds;
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            if (frames <= co.waitFrame) return false;
            switch (co.waitFor)
            {
                case WaitForSeconds _:
                    return now + Eps >= co.resumeTime;
                case WaitUntil w:
                    return w.predicate();
                case Coroutine c:
                    return c.done;
                case WWW www:
                    return www.isDone;
                default:
                    // WaitForEndOfFrame and null both resume on the next frame here, because Ready
                    // needs frames to have passed waitFrame; Unity resumes WaitForEndOfFrame at
                    // the end of the same frame.
                    return true;
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                GameObject g = co.owner.m_gameObject;
                if (co.owner.destroyed || ((object)g != null && !g.activeInHierarchy))
                {
                    co.done = true;
                    continue;
                }
                bool ready;
                try
                {
                    ready = Ready(co);
                }
                catch (Exception e)
                {
                    LogException(e);
                    co.done = true;
                    continue;
                }
                if (ready) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutinesUnder(GameObject g)
        {
            foreach (Coroutine co in coroutines)
            {
                GameObject o = co.owner.m_gameObject;
                if ((object)o != null && o.m_transform.IsChildOf(g.m_transform)) co.done = true;
            }
        }

        // ---------------------------------------------------------------- objects

        static IEnumerable<GameObject> Tree(GameObject g)
        {
            yield return g;
            foreach (Transform c in g.m_transform.m_children.ToArray())
            {
                foreach (GameObject d in Tree(c.m_gameObject)) yield return d;
            }
        }

        // Moves a hierarchy into the scene (asset = false) or out of it.
        internal static void SetAssetState(GameObject root, bool asset)
        {
            foreach (GameObject g in Tree(root))
            {
                if (g.isAsset == asset || g.destroyed) continue;
                g.isAsset = asset;
                if (asset) scene.Remove(g);
                else scene.Add(g);
            }
        }

        internal static Component AddComponent(GameObject g, Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                throw new ArgumentException("AddComponent: " + type + " is not a component type");
            }
            if (typeof(Transform).IsAssignableFrom(type)) return g.m_transform;
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = g;
            g.components.Add(c);
            // Filling null serialized fields with blank child objects has no Unity counterpart; in
            // Unity a component added at runtime keeps its null object references.
            FillFields(c);
            // Awake runs at once here even when the GameObject is inactive; Unity delays Awake
            // until the object first becomes active.
            if (c is MonoBehaviour) Call(c, "Awake", null, false);
            return c;
        }

        // Null public/[SerializeField] fields of engine object types get blank children named after the field.
        static void FillFields(Component c)
        {
            for (Type t = c.GetType(); t != null && t.Assembly != engine; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(AllInstance))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))) continue;
                    Type ft = f.FieldType;
                    if (Array.IndexOf(fillable, ft) >= 0)
                    {
                        if ((Object)f.GetValue(c) == null) f.SetValue(c, Blank(c.m_gameObject, f.Name, ft));
                    }
                    else if (ft.IsArray && Array.IndexOf(fillable, ft.GetElementType()) >= 0)
                    {
                        Array a = (Array)f.GetValue(c);
                        if (a == null)
                        {
                            a = Array.CreateInstance(ft.GetElementType(), 20);
                            f.SetValue(c, a);
                        }
                        for (int i = 0; i < a.Length; i++)
                        {
                            if ((Object)a.GetValue(i) == null)
                            {
                                a.SetValue(Blank(c.m_gameObject, f.Name + "[" + i + "]", ft.GetElementType()), i);
                            }
                        }
                    }
                }
            }
        }

        static Object Blank(GameObject owner, string name, Type type)
        {
            bool rect = type == typeof(RectTransform) || type.Namespace == "UnityEngine.UI";
            GameObject g = new GameObject(name, rect, false);
            if (type == typeof(GameObject)) g.m_active = false;
            g.m_transform.SetParent(owner.m_transform, false);
            if (typeof(Transform).IsAssignableFrom(type)) return g.m_transform;
            return type == typeof(GameObject) ? g : AddComponent(g, type);
        }

        internal static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name.StartsWith("/");
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject g in scene)
            {
                if (g.m_name == parts[0] && g.activeInHierarchy && (!rooted || (object)g.m_transform.m_parent == null))
                {
                    Transform t = Descend(g.m_transform, parts, 1);
                    if ((object)t != null) return t.m_gameObject;
                }
            }
            return null;
        }

        static Transform Descend(Transform t, string[] parts, int i)
        {
            if (i == parts.Length) return t;
            foreach (Transform c in t.m_children)
            {
                if (c.m_gameObject.m_name == parts[i] && c.m_gameObject.activeInHierarchy)
                {
                    Transform r = Descend(c, parts, i + 1);
                    if ((object)r != null) return r;
                }
            }
            return null;
        }

        /// <summary>
        /// An undefined tag gives null in this stub, unlike Unity, which throws for a tag not
        /// defined in its tag list.
        /// </summary>
        internal static GameObject FindWithTag(string tag) => scene.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

        internal static void Destroy(Object obj)
        {
            if (!Object.Alive(obj)) return;
            if (inFrame) pendingDestroy.Add(obj);
            else DestroyNow(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            if (obj is GameObject g)
            {
                g.m_transform.m_parent?.m_children.Remove(g.m_transform);
                DestroyTree(g);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            }
            else
            {
                obj.destroyed = true;
                (obj as Component)?.m_gameObject?.components.Remove((Component)obj);
            }
        }

        static void DestroyTree(GameObject g)
        {
            foreach (GameObject d in Tree(g))
            {
                d.destroyed = true;
                scene.Remove(d);
                foreach (Component c in d.components) c.destroyed = true;
            }
        }

        internal static void Keep(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.m_gameObject;
            // The stub marks the root of the hierarchy, so passing a child keeps its whole root
            // tree; Unity's DontDestroyOnLoad works only on root objects and leaves a child alone.
            if (Object.Alive(g)) g.m_transform.root.m_gameObject.keep = true;
        }

        static void LoadSceneNow(string name)
        {
            if (name == null || !scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            foreach (GameObject g in scene.ToArray())
            {
                if (!g.destroyed && (object)g.m_transform.m_parent == null && !g.keep) DestroyNow(g);
            }
            build();
        }

        // ---------------------------------------------------------------- Instantiate

        internal static Object Instantiate(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.m_gameObject;
            if ((object)src == null)
            {
                Object copy = original.ShallowCopy();
                copy.m_name = original.m_name + "(Clone)";
                (copy as Component)?.AfterClone();
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyNode(src, null, map);
            foreach (object o in map.Values.ToArray())
            {
                if (o is Component c && !(c is Transform)) Remap(c, map);
            }
            root.m_name = src.m_name + "(Clone)";
            root.m_transform.m_localPosition = placed ? position : src.m_transform.position;
            root.m_transform.m_localRotation = placed ? rotation : src.m_transform.rotation;
            SetAssetState(root, false);
            foreach (GameObject g in Tree(root).ToArray())
            {
                foreach (Component c in g.components.ToArray())
                {
                    // Awake is called for every live MonoBehaviour in the copy, including ones on
                    // inactive objects; Unity waits until those objects become active.
                    if (c is MonoBehaviour && !c.destroyed) Call(c, "Awake", null, false);
                }
            }
            return (Object)map[original];
        }

        static GameObject CopyNode(GameObject s, Transform parent, Dictionary<object, object> map)
        {
            Transform t = (Transform)s.m_transform.ShallowCopy();
            t.m_parent = parent;
            t.m_children = new List<Transform>();
            GameObject g = new GameObject(s.m_name, t);
            g.tag = s.tag;
            g.m_active = s.m_active;
            map[s] = g;
            map[s.m_transform] = t;
            foreach (Component c in s.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = (Component)c.ShallowCopy();
                copy.m_gameObject = g;
                if (copy is MonoBehaviour mb) mb.started = false;
                copy.AfterClone();
                g.components.Add(copy);
                map[c] = copy;
            }
            parent?.m_children.Add(t);
            foreach (Transform child in s.m_transform.m_children) CopyNode(child.m_gameObject, t, map);
            return g;
        }

        // Points references into the original hierarchy at the copy; arrays and lists become fresh copies.
        static void Remap(Component c, Dictionary<object, object> map)
        {
            for (Type t = c.GetType(); t != null && t.Assembly != engine; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(AllInstance))
                {
                    object v = f.GetValue(c);
                    if (v is Object)
                    {
                        if (map.TryGetValue(v, out object m)) f.SetValue(c, m);
                    }
                    else if (v is Array a && a.Rank == 1)
                    {
                        Array copy = (Array)a.Clone();
                        for (int i = 0; i < copy.Length; i++)
                        {
                            object e = copy.GetValue(i);
                            if (e is Object && map.TryGetValue(e, out object m)) copy.SetValue(m, i);
                        }
                        f.SetValue(c, copy);
                    }
                    else if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
                    {
                        IList copy = (IList)Activator.CreateInstance(v.GetType());
                        foreach (object e in list) copy.Add(e is Object && map.TryGetValue(e, out object m) ? m : e);
                        f.SetValue(c, copy);
                    }
                }
            }
        }

        // ---------------------------------------------------------------- assets

        internal static Object LoadAsset(string path, Type type, bool untyped)
        {
            if (path != null && assets.TryGetValue(path, out Object a) && Object.Alive(a))
            {
                if (untyped || type.IsInstanceOfType(a)) return a;
                if (a is GameObject g && typeof(Component).IsAssignableFrom(type) && g.GetComponent(type) != null) return g.GetComponent(type);
            }
            if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract) return null;
            string key = path + "|" + type.FullName;
            if (placeholders.TryGetValue(key, out Object p)) return p;
            string leaf = path == null ? "" : path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject g = new GameObject(leaf, type == typeof(RectTransform), true);
                p = type == typeof(GameObject) ? g : AddComponent(g, type);
            }
            else
            {
                p = (Object)Activator.CreateInstance(type, true);
                p.m_name = leaf;
            }
            placeholders[key] = p;
            return p;
        }
    }
}
