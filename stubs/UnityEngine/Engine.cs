// Stand-in for the Unity player loop: frames, life-cycle messages, coroutines, Invoke, delayed
// Destroy, Instantiate's copying and scene loading. The host drives it through the public calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float frameTime = 0.02f;

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Component> loading;
        internal static List<(Object obj, double due)> destroys = new List<(Object, double)>();
        internal static List<Coroutine> routines = new List<Coroutine>();
        internal static List<(MonoBehaviour owner, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static int activeScene = -1;
        internal static int pendingScene = -1;
        internal static double now;
        static double fixedTime;
        static int frame;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Registers a scene builder; the order of calls is the build order.</summary>
        public static void AddScene(string name, Action build) { scenes.Add((name, build)); }

        /// <summary>Takes a built tree out of every scene: it is never awoken, updated or found.</summary>
        public static GameObject Prefab(GameObject root)
        {
            foreach (var t in root.GetComponentsInChildren<Transform>())
            {
                t.gameObject.prefab = true;
                objects.Remove(t.gameObject);
            }
            return root;
        }

        /// <summary>Destroys every object and forgets scenes, time, pending work and unsaved preferences.</summary>
        public static void Reset()
        {
            foreach (var g in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(g);
            objects.Clear();
            destroys.Clear();
            routines.Clear();
            invokes.Clear();
            scenes.Clear();
            Physics2D.ignored.Clear();
            PlayerPrefs.Reload();
            activeScene = pendingScene = -1;
            now = fixedTime = 0;
            Time.timeScale = 1f;
        }

        /// <summary>Loads a scene at once, as the end of a frame does.</summary>
        public static void LoadScene(int index)
        {
            pendingScene = index;
            EndOfFrame();
        }

        public static void Frame()
        {
            frame++;
            now += Time.deltaTime;
            var behaviours = Live().ToList();
            foreach (var b in behaviours.Where(b => !b.started))
            {
                if (!Ready(b)) continue;
                b.started = true;
                Send(b, "Start");
            }
            for (fixedTime += Time.deltaTime; fixedTime >= frameTime - 1e-6; fixedTime -= frameTime)
            {
                foreach (var b in behaviours.Where(b => b.started && Ready(b))) Send(b, "FixedUpdate");
            }
            foreach (var b in behaviours.Where(b => b.started && Ready(b))) Send(b, "Update");
            foreach (var i in invokes.Where(i => i.due <= now + 1e-6).ToList())
            {
                invokes.Remove(i);
                if (i.owner) Call(i.owner, i.method, null);
            }
            foreach (var r in routines.Where(r => r.frame < frame && r.due <= now + 1e-6).ToList())
            {
                if (routines.Contains(r)) Step(r);
            }
            EndOfFrame();
        }

        static void EndOfFrame()
        {
            foreach (var d in destroys.Where(d => d.due <= now + 1e-6).ToList())
            {
                destroys.Remove(d);
                if (d.obj) DestroyNow(d.obj as GameObject ?? ((Component)d.obj).gameObject);
            }
            if (pendingScene < 0) return;
            int index = pendingScene;
            bool first = activeScene < 0;
            pendingScene = -1;
            foreach (var g in objects.Where(g => g.transform.parent == null && !g.kept).ToList()) DestroyNow(g);
            activeScene = index;
            loading = new List<Component>();
            try { scenes[index].build(); }
            finally
            {
                var built = loading;
                loading = null;
                Activate(built);
            }
            SceneManagement.SceneManager.OnLoaded();
            if (first) return;
            foreach (var b in Live().ToList()) Send(b, "OnLevelWasLoaded", index);
        }

        static bool Ready(MonoBehaviour b) { return !b.destroyed && b.live && b.isEnabled && b.go.activeInHierarchy; }

        internal static IEnumerable<MonoBehaviour> Live()
        {
            return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().Where(Ready);
        }

        internal static IEnumerable<Component> Tree(GameObject root, bool activeOnly = false)
        {
            var list = new List<Component>(root.components);
            foreach (var child in root.transform.children)
            {
                if (!activeOnly || child.gameObject.active) list.AddRange(Tree(child.gameObject, activeOnly));
            }
            return list;
        }

        internal static void Activate(IEnumerable<Component> components)
        {
            if (loading != null) return;
            foreach (var c in components.ToList())
            {
                if (c.destroyed || c.go.prefab || !c.go.activeInHierarchy) continue;
                if (!c.awoken)
                {
                    c.awoken = true;
                    Send(c, "Awake");
                }
                if (!c.live && !c.destroyed && c.go.activeInHierarchy && (!(c is Behaviour b) || b.isEnabled))
                {
                    c.live = true;
                    Send(c, "OnEnable");
                }
            }
        }

        internal static void Deactivate(IEnumerable<Component> components)
        {
            foreach (var c in components.Where(c => c.live).ToList())
            {
                c.live = false;
                routines.RemoveAll(r => r.owner == c);
                Send(c, "OnDisable");
            }
        }

        static void DestroyNow(GameObject root)
        {
            var all = Tree(root).ToList();
            Deactivate(all);
            foreach (var c in all.Where(c => c.awoken)) Send(c, "OnDestroy");
            foreach (var c in all)
            {
                c.destroyed = c.go.destroyed = true;
                objects.Remove(c.go);
            }
            root.transform.parent?.children.Remove(root.transform);
            invokes.RemoveAll(i => i.owner.destroyed);
        }

        /// <summary>Sends a message to every component of an object, as collisions and triggers do.</summary>
        internal static void SendAll(GameObject go, string message, object arg)
        {
            foreach (var c in go.components.ToList()) Send(c, message, arg);
        }

        internal static void Send(Component c, string message, object arg = null)
        {
            if (c is MonoBehaviour && !c.destroyed) Call(c, message, arg);
        }

        internal static object Call(Component c, string name, object arg)
        {
            var type = c.GetType();
            if (!methods.TryGetValue((type, name), out var method))
            {
                for (var t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1).OrderByDescending(m => m.GetParameters().Length).FirstOrDefault();
                }
                methods[(type, name)] = method;
            }
            if (method == null) return null;
            try
            {
                var args = method.GetParameters().Length == 0 ? null : new[] { arg };
                return method.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e, c);
                return null;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, System.Collections.IEnumerator routine)
        {
            var r = new Coroutine { owner = owner, routine = routine };
            routines.Add(r);
            Step(r);
            return r;
        }

        static void Step(Coroutine r)
        {
            bool more;
            try { more = r.routine.MoveNext(); }
            catch (Exception e)
            {
                Debug.LogException(e, r.owner);
                more = false;
            }
            if (!more)
            {
                routines.Remove(r);
                return;
            }
            r.frame = frame;
            // Only a WaitForSeconds delays the next step, for example a yield of
            // WaitForSeconds(0.5) at now 1.0 gives due 1.5. Any other yielded value, a Coroutine
            // included, resumes the routine on a later frame, whereas Unity waits for a yielded
            // Coroutine to finish.
            r.due = now + (r.routine.Current is WaitForSeconds w ? w.seconds : 0);
        }

        internal static GameObject Clone(GameObject source, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                for (var t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    // Every instance field is copied, private and non-serialized ones too, while
                    // Unity's Instantiate copies only serialized fields. A List or other
                    // collection that is not an array is not duplicated, so clone and source hold
                    // the same one, and an array is duplicated one level deep only.
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
                    }
                }
            }
            Activate(Tree(copy));
            return copy;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.active = source.active;
            map[source] = copy;
            map[source.transform] = copy.transform;
            var t = copy.transform;
            if (parent != null)
            {
                t.parentTransform = parent;
                parent.children.Add(t);
            }
            t.localPosition = source.transform.localPosition;
            t.localAngle = source.transform.localAngle;
            t.localScale = source.transform.localScale;
            foreach (var c in source.components.Skip(1))
            {
                map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            }
            foreach (var child in source.transform.children) CopyTree(child.gameObject, t, map);
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (!(value is Array a)) return value;
            var copy = (Array)a.Clone();
            if (typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
            {
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
            }
            return copy;
        }
    }
}
