// Stand-in for Unity's engine: the host API (scenes, frame loop, main-thread queue, input) and the life cycle behind it.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, double>> dying = new List<KeyValuePair<Object, double>>();
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();
        static readonly Dictionary<Tuple<Type, string, bool>, MethodInfo> methods = new Dictionary<Tuple<Type, string, bool>, MethodInfo>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static readonly HashSet<KeyCode> keysNext = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static bool tapNext;
        internal static bool tapped;
        internal static GameObject pointerOver;
        internal static string pendingLoad;
        internal static bool building;
        internal static double now, realNow;

        public static Vector3 acceleration;
        public static bool quitRequested;
        public static int frameCount;
        public static event Action<string> LogWritten;

        public static void Log(string line)
        {
            Console.Out.WriteLine(line);
            Action<string> h = LogWritten;
            if (h != null) h(line);
        }

        public static void RegisterScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }
        internal static string SceneName(int index) { return index >= 0 && index < scenes.Count ? scenes[index].Key : null; }

        // Every root not kept by DontDestroyOnLoad goes; the builder runs with Awake/OnEnable deferred until it returns.
        public static void LoadScene(string name)
        {
            int index = scenes.FindIndex(s => s.Key == name);
            if (index < 0) { Log("Error: Level '" + name + "' couldn't be loaded because it has not been registered."); return; }
            foreach (GameObject g in objects.ToArray())
                if (Object.Alive(g) && g.transform.p == null && !g.keep) Kill(g);
            Compact();
            Application.loadedLevel = index;
            Application.loadedLevelName = name;
            building = true;
            try { scenes[index].Value(); }
            catch (Exception e) { LogException(e); }
            finally { building = false; }
            foreach (MonoBehaviour mb in behaviours.ToArray()) Refresh(mb);
            DestroyDue();
        }

        static void DestroyDue()
        {
            List<KeyValuePair<Object, double>> due = dying.FindAll(d => d.Value <= now);
            dying.RemoveAll(d => d.Value <= now);
            foreach (KeyValuePair<Object, double> d in due) DestroyNow(d.Key);
            Compact();
        }

        public static void Post(Action action) { queue.Enqueue(action); }

        // A GameObject registered here becomes a prefab: out of the scene, no life cycle, never destroyed.
        public static void RegisterResource(string path, Object asset)
        {
            resources[path] = asset;
            if (asset is GameObject) MakeAsset((GameObject)asset);
        }

        public static void PressKey(KeyCode key) { lock (keysNext) keysNext.Add(key); }
        public static void Tap(GameObject target) { pointerOver = target; tapNext = true; }

        // Scene roots (active or not) in creation order, and an object by a path of names (inactive ones included).
        public static GameObject[] Roots() { return objects.FindAll(g => Object.Alive(g) && g.transform.p == null).ToArray(); }
        public static GameObject Find(string path)
        {
            string[] parts = path.TrimStart('/').Split(new[] { '/' }, 2);
            GameObject first = Array.Find(Roots(), g => g.name == parts[0]) ?? objects.Find(g => Object.Alive(g) && g.name == parts[0]);
            if (first == null || parts.Length == 1) return first;
            Transform t = first.transform.Find(parts[1]);
            return t == null ? null : t.gameObject;
        }

        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray()) if (Object.Alive(g) && g.transform.p == null) Kill(g);
            Compact();
            Action a;
            while (queue.TryDequeue(out a)) { }
            routines.Clear(); invokes.Clear(); dying.Clear(); loads.Clear();
            pendingLoad = null; building = false; quitRequested = false;
            lock (keysNext) keysNext.Clear();
            keys.Clear(); tapNext = tapped = false; pointerOver = null; acceleration = Vector3.zero;
            Time.timeScale = 1;
        }

        public static void Step(int frames) { for (int i = 0; i < frames; i++) Step(); }

        public static void Step()
        {
            frameCount++;
            // Every Step is a fixed 1/60 s frame scaled by Time.timeScale, unlike Unity, where
            // deltaTime is the measured length of the last frame.
            float dt = Time.timeScale / 60f;
            Time.deltaTime = dt;
            now += dt;
            // realtimeSinceStartup advances a fixed 1/60 s per Step and ignores timeScale, unlike
            // Unity, which reads the real clock.
            realNow += 1 / 60.0;
            lock (keysNext) { keys.Clear(); keys.UnionWith(keysNext); keysNext.Clear(); }
            tapped = tapNext; tapNext = false;

            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.enabledCalled && !mb.started && !mb.destroyed) { mb.started = true; Call(mb, "Start"); }
            int n = queue.Count;
            Action a;
            while (n-- > 0 && queue.TryDequeue(out a)) { try { a(); } catch (Exception e) { LogException(e); } }
            // FixedUpdate runs exactly once per Step, after Start and the posted actions, unlike
            // Unity, which runs it zero or more times per frame on its own fixed timestep.
            Tick("FixedUpdate");
            Tick("Update");
            foreach (GameObject g in objects.ToArray())
            {
                Animation anim = Object.Alive(g) && g.activeInHierarchy ? g.GetComponent<Animation>() : null;
                if (anim != null && anim.enabled) anim.Advance(dt);
            }
            RunRoutines(false);
            RunInvokes();
            Tick("LateUpdate");
            RunRoutines(true);

            DestroyDue();
            if (pendingLoad != null)
            {
                string level = pendingLoad;
                pendingLoad = null;
                AsyncOperation[] ops = loads.ToArray();
                loads.Clear();
                LoadScene(level);
                foreach (AsyncOperation op in ops) op.isDone = true;
            }
            keys.Clear(); tapped = false;
        }

        static void Tick(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.enabledCalled && mb.started && !mb.destroyed) Call(mb, message);
        }

        // ---- life cycle ----
        internal static void Attach(GameObject g, Component c)
        {
            c.go = g;
            g.comps.Add(c);
            if (c is MonoBehaviour && !g.asset) behaviours.Add((MonoBehaviour)c);
        }

        // Brings a script in line with its object's state: Awake once active, OnEnable/OnDisable as it turns on or off;
        // coroutines stop when the object is inactive.
        internal static void Refresh(MonoBehaviour mb)
        {
            if (building || mb.destroyed || mb.go == null || mb.go.asset) return;
            bool active = mb.go.activeInHierarchy;
            if (active && !mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
                active = !mb.destroyed && mb.go.activeInHierarchy;
            }
            if (active && mb.on && !mb.enabledCalled) { mb.enabledCalled = true; Call(mb, "OnEnable"); }
            else if (!(active && mb.on) && mb.enabledCalled) { mb.enabledCalled = false; Call(mb, "OnDisable"); }
            if (!active) StopRoutines(mb, null);
        }

        internal static void RefreshTree(GameObject g)
        {
            if (building || g.asset) return;
            foreach (Component c in g.comps.ToArray()) if (c is MonoBehaviour) Refresh((MonoBehaviour)c);
            foreach (Transform k in g.transform.kids.ToArray()) RefreshTree(k.go);
        }

        internal static void MakeAsset(GameObject g)
        {
            if (g.transform.p != null && !g.transform.p.go.asset) { g.transform.p.kids.Remove(g.transform); g.transform.p = null; }
            Mark(g);
        }
        static void Mark(GameObject g)
        {
            g.asset = true;
            objects.Remove(g);
            foreach (Component c in g.comps) if (c is MonoBehaviour) behaviours.Remove((MonoBehaviour)c);
            foreach (Transform k in g.transform.kids) Mark(k.go);
        }

        internal static void QueueDestroy(Object o, float t)
        {
            if (!Object.Alive(o)) return;
            dying.Add(new KeyValuePair<Object, double>(o, now + t));
        }

        internal static void DestroyNow(Object o)
        {
            if (!Object.Alive(o)) return;
            if (o is GameObject) Kill((GameObject)o);
            else if (o is Transform) Log("Error: Can't destroy Transform component of '" + o.name + "'.");
            else if (o is Component) KillComponent((Component)o);
            else o.destroyed = true;
        }

        static void Kill(GameObject g)
        {
            if (g.destroyed || g.asset) return;
            foreach (Transform k in g.transform.kids.ToArray()) Kill(k.go);
            foreach (Component c in g.comps.ToArray()) KillComponent(c);
            g.destroyed = true;
            if (g.transform.p != null) g.transform.p.kids.Remove(g.transform);
        }

        static void KillComponent(Component c)
        {
            if (c.destroyed) return;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                if (mb.enabledCalled) { mb.enabledCalled = false; Call(mb, "OnDisable"); }
                if (mb.awoken) Call(mb, "OnDestroy");
                StopRoutines(mb, null);
                CancelInvokes(mb, null);
            }
            c.destroyed = true;
            if (!(c is Transform)) c.go.comps.Remove(c);
        }

        static void Compact()
        {
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            routines.RemoveAll(r => r.done);
            invokes.RemoveAll(v => v.dead);
        }

        // ---- Instantiate: clone the tree, copy the components' fields, point references inside the tree at the clones ----
        internal static Object Clone(Object original)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original is Component ? ((Component)original).go : null);
            if (src == null) { Object copy = original.Copy(); copy.name = original.name + "(Clone)"; return copy; }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Component> made = new List<Component>();
            bool was = building;
            building = true;
            GameObject root;
            try
            {
                root = Make(src, null, map, made);
                root.name = src.name + "(Clone)";
                root.transform.localPosition = src.transform.position;
                root.transform.localRotation = src.transform.rotation;
                foreach (Component c in made) CopyFields(c, (Component)map[c], map);
            }
            finally { building = was; }
            RefreshTree(root);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject Make(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> made)
        {
            GameObject g = new GameObject(src.name);
            g.tag = src.tag; g.self = src.self;
            Transform t = g.transform, s = src.transform;
            t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localScale = s.localScale;
            if (parent != null) { t.p = parent; parent.kids.Add(t); }
            map[src] = g; map[s] = t;
            foreach (Component c in src.comps)
            {
                if (c is Transform) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(g, n);
                map[c] = n;
                made.Add(c);
            }
            foreach (Transform k in s.kids) Make(k.go, t, map, made);
            return g;
        }

        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            // Every instance field below MonoBehaviour, Behaviour or Component is copied, private
            // and non-serialized ones included (only delegate fields are skipped), unlike Unity's
            // Instantiate, which copies only serialized fields and leaves the rest at their
            // defaults.
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(dst, Remap(f.GetValue(src), map));
            if (src is Behaviour) ((Behaviour)dst).on = ((Behaviour)src).on;
            dst.Cloned();
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            object m;
            if (v is Object) return map.TryGetValue(v, out m) ? m : v;
            Array a = v as Array;
            if (a != null)
            {
                Array n = (Array)a.Clone();
                if (!a.GetType().GetElementType().IsValueType) for (int i = 0; i < n.Length; i++) n.SetValue(Remap(a.GetValue(i), map), i);
                return n;
            }
            if (v is IList && v.GetType().IsGenericType)
            {
                IList n = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in (IList)v) n.Add(Remap(item, map));
                return n;
            }
            // Any other reference, such as a dictionary or a plain class instance, ends up shared
            // between original and clone, unlike Unity, which gives the clone its own copy of
            // serializable class fields.
            return v;
        }

        // ---- script calls by name (public or private), exceptions written as one log line ----
        internal static MethodInfo Method(Type type, string name, bool withArg, object arg)
        {
            Tuple<Type, string, bool> key = Tuple.Create(type, name, withArg);
            MethodInfo found;
            lock (methods) if (methods.TryGetValue(key, out found)) return found;
            MethodInfo zero = null, one = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == 0 && zero == null) zero = m;
                    if (n == 1 && one == null) one = m;
                }
            found = withArg ? one ?? zero : zero ?? one;
            lock (methods) methods[key] = found;
            return found;
        }

        internal static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = Method(mb.GetType(), name, false, null);
            if (m != null && m.GetParameters().Length == 0) Invoke(mb, m, null);
        }

        static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                IEnumerator e = m.Invoke(mb, args) as IEnumerator;
                if (e != null) StartRoutine(mb, e, null);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
            catch (Exception e) { LogException(e); }
        }

        internal static void Send(GameObject g, string name, object value, bool withArg)
        {
            bool any = false;
            foreach (Component c in g.comps.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed) continue;
                MethodInfo m = Method(mb.GetType(), name, withArg, value);
                if (m == null) continue;
                any = true;
                ParameterInfo[] ps = m.GetParameters();
                object[] args = null;
                if (ps.Length == 1)
                {
                    try { args = new[] { Convert(value, ps[0].ParameterType) }; }
                    catch (Exception e) { LogException(e); continue; }
                }
                Invoke(mb, m, args);
            }
            if (!any) Log("SendMessage " + name + " has no receiver!");
        }

        static object Convert(object v, Type t)
        {
            if (v == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t.IsInstanceOfType(v)) return v;
            if (t.IsEnum) return v is string ? Enum.Parse(t, (string)v) : Enum.ToObject(t, v);
            if (v is GameObject && typeof(Component).IsAssignableFrom(t)) return ((GameObject)v).GetComponent(t);
            if (v is Component && t == typeof(GameObject)) return ((Component)v).gameObject;
            return System.Convert.ChangeType(v, t, System.Globalization.CultureInfo.InvariantCulture);
        }

        internal static void LogException(Exception e)
        {
            MethodBase site = e.TargetSite;
            string at = site == null ? "" : " (at " + (site.DeclaringType == null ? "" : site.DeclaringType.Name + ".") + site.Name + ")";
            Log(e.GetType().Name + ": " + e.Message.Replace('\r', ' ').Replace('\n', ' ') + at);
        }

        // ---- coroutines ----
        internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator e, string name)
        {
            if (e == null) return null;
            if (!Object.Alive(mb) || !mb.go.activeInHierarchy)
            {
                Log("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = mb, name = name };
            c.stack.Push(e);
            routines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator e = c.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception x) { LogException(x); c.done = true; break; }
                if (c.done) break;
                if (!more) { c.stack.Pop(); c.done = c.stack.Count == 0; continue; }
                object y = e.Current;
                if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
                c.wait = y;
                c.frame = frameCount;
                if (y is WaitForSeconds) c.due = now + ((WaitForSeconds)y).seconds;
                break;
            }
        }

        static void RunRoutines(bool endOfFrame)
        {
            foreach (Coroutine c in routines.ToArray())
            {
                if (c.done) continue;
                if (!Object.Alive(c.owner) || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
                if (endOfFrame != c.wait is WaitForEndOfFrame) continue;
                if (!endOfFrame && !Ready(c)) continue;
                Advance(c);
            }
            routines.RemoveAll(r => r.done);
        }

        static bool Ready(Coroutine c)
        {
            object y = c.wait;
            if (c.frame >= frameCount) return false;
            if (y is WaitForSeconds) return now >= c.due;
            if (y is WWW) return ((WWW)y).isDone;
            if (y is Coroutine) return ((Coroutine)y).done;
            if (y is AsyncOperation) return ((AsyncOperation)y).isDone;
            return true;
        }

        internal static void StopRoutines(MonoBehaviour mb, string name)
        {
            foreach (Coroutine c in routines) if (c.owner == (object)mb && (name == null || c.name == name)) c.done = true;
        }

        // ---- invokes ----
        internal sealed class Invocation { internal MonoBehaviour owner; internal string name; internal double due; internal float rate; internal bool dead; }

        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
        {
            invokes.Add(new Invocation { owner = mb, name = name, due = now + time, rate = rate });
        }

        internal static void CancelInvokes(MonoBehaviour mb, string name)
        {
            foreach (Invocation v in invokes) if (v.owner == (object)mb && (name == null || v.name == name)) v.dead = true;
        }

        static void RunInvokes()
        {
            foreach (Invocation v in invokes.ToArray())
            {
                if (v.dead) continue;
                if (!Object.Alive(v.owner)) { v.dead = true; continue; }
                if (v.due > now) continue;
                if (v.rate >= 0) v.due += Math.Max(v.rate, 1e-6); else v.dead = true;
                MethodInfo m = Method(v.owner.GetType(), v.name, false, null);
                if (m == null || m.GetParameters().Length != 0) Log("Trying to Invoke method: " + v.owner.GetType().Name + "." + v.name + " couldn't be called.");
                else Invoke(v.owner, m, null);
            }
            invokes.RemoveAll(v => v.dead);
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1;
        public static float time { get { return (float)Engine.now; } }
        public static float realtimeSinceStartup { get { return (float)Engine.realNow; } }
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.keys.Contains(key); }
        /// <summary>
        /// This returns the same set as GetKeyDown, the keys pressed for this step, unlike Unity,
        /// where GetKeyUp is true only in the frame the key is released.
        /// </summary>
        public static bool GetKeyUp(KeyCode key) { return Engine.keys.Contains(key); }
        /// <summary>
        /// Only button 0 can report, and only after a host Tap, unlike Unity, which reports real
        /// releases of any mouse button.
        /// </summary>
        public static bool GetMouseButtonUp(int button) { return button == 0 && Engine.tapped; }
        /// <summary>
        /// This is always zero, unlike Unity, where it is the pointer's position in screen pixels.
        /// </summary>
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        /// <summary>
        /// The value is whatever the host last set in Engine.acceleration, not a device reading as
        /// in Unity.
        /// </summary>
        public static Vector3 acceleration { get { return Engine.acceleration; } }
    }

    public static class Physics
    {
        // No geometry: the ray hits whatever the host last tapped, while it is active.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            GameObject g = Engine.pointerOver;
            if (!Object.Alive(g) || !g.activeInHierarchy) return false;
            hitInfo.transform = g.transform;
            // An object without a collider is still hit, with a null collider, and neither the
            // ray's direction nor distance limits the hit, unlike Unity, where only colliders
            // along the ray within distance count.
            hitInfo.collider = g.collider;
            hitInfo.point = g.transform.position;
            hitInfo.distance = Vector3.Distance(ray.origin, hitInfo.point);
            return true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Log(message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message) { Engine.Log("Warning: " + message); }
        public static void LogError(object message) { Engine.Log("Error: " + message); }
        public static void LogException(Exception exception) { Engine.LogException(exception); }
    }
}
