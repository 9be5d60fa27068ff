// Stand-in for the game engine's player loop: scene loading, the life of components (Awake,
// OnEnable, Start, Update ...), coroutines, messages, Instantiate and Destroy. A host program
// builds the scene with LoadScene and calls Step once a frame. Plain stand-in, not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Keeps each woken component in awakeOrder, and that list sets the order of Start, the
    /// per-frame messages and broadcasts. Step runs queued actions, then Start, FixedUpdate, a 2D
    /// physics step, Update, coroutines, LateUpdate, visibility and end-of-frame coroutines; after
    /// that it destroys what Destroy queued and reloads the scene if asked. Messages are found by
    /// name through reflection and cached per type. Instantiate rebuilds the tree and copies
    /// fields, remapping references inside the tree to the copies.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> awakeOrder = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> toDestroy = new List<Object>();
        static List<Action> nextFrame = new List<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static Action _buildScene;
        static bool _loading, _loadPending;

        static int FrameCount { get; set; }

        // Builds a scene: lifecycle calls wait until the whole scene exists, as when the engine
        // loads a scene file. The builder is kept for Application.LoadLevel.
        public static void LoadScene(Action build)
        {
            _buildScene = build;
            _loading = true;
            int first = objects.Count;
            try { build(); }
            finally { _loading = false; }
            foreach (var go in objects.GetRange(first, objects.Count - first).ToArray())
                if (go.transform.parent == null) LiveChanged(go, false);
        }

        // A template outside the running scene: it and its children get no lifecycle calls.
        public static GameObject Prefab(string name)
        {
            return new GameObject(name) { isAsset = true };
        }

        // Clears everything: objects, time, input, pending work and saved preferences.
        public static void Reset()
        {
            foreach (var go in objects.ToArray()) Obliterate(go);
            objects.Clear(); awakeOrder.Clear(); coroutines.Clear(); toDestroy.Clear(); nextFrame.Clear();
            _loadPending = false; FrameCount = 0;
            Time.Reset(); Input.Reset(); PlayerPrefs.DeleteAll(); Physics2D.Reset(); Application.Reset();
        }

        public static void NextFrame(Action action) { nextFrame.Add(action); }

        // Something that takes the screen from the game (a login, a store page, an ad): the game
        // pauses and loses focus now; on the next frame the game is back and the answer comes.
        public static void AwayFromApp(Action answer)
        {
            Broadcast("OnApplicationPause", true);
            Broadcast("OnApplicationFocus", false);
            NextFrame(() =>
            {
                Broadcast("OnApplicationPause", false);
                Broadcast("OnApplicationFocus", true);
                answer();
            });
        }

        static void Broadcast(string message, object value)
        {
            foreach (var c in awakeOrder.ToArray())
                if (c is MonoBehaviour && IsLive(c.gameObject)) Call(c, message, value);
        }

        public static void Step()
        {
            FrameCount++;
            Time.Advance();
            Input.BeginFrame();
            var actions = nextFrame;
            nextFrame = new List<Action>();
            foreach (var a in actions) Guard(a);

            var live = LiveBehaviours();
            foreach (var b in live)
                if (!b.started && Active(b)) { b.started = true; Call(b, "Start", null); }
            // FixedUpdate and the 2D physics step run exactly once per Step with the frame's
            // deltaTime, unlike the engine, which runs them zero or more times per frame on a
            // fixed timestep.
            foreach (var b in live) if (Active(b)) Call(b, "FixedUpdate", null);
            Physics2D.Step(Time.deltaTime);
            foreach (var b in live) if (Active(b)) Call(b, "Update", null);
            RunCoroutines(false);
            foreach (var b in live) if (Active(b)) Call(b, "LateUpdate", null);
            Renderer.UpdateVisibility();
            RunCoroutines(true);

            while (toDestroy.Count > 0)
            {
                var list = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (var o in list) Obliterate(o);
            }
            if (_loadPending) ReloadScene();
        }

        static List<MonoBehaviour> LiveBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var c in awakeOrder) if (c is MonoBehaviour m) list.Add(m);
            return list;
        }

        static bool Active(Behaviour b) { return !b.destroyed && b.enabled && IsLive(b.gameObject); }

        internal static bool IsLive(GameObject go)
        {
            return !go.destroyed && !go.transform.root.gameObject.isAsset && go.activeInHierarchy;
        }

        // Called when an object may have come alive or gone out: wakes or disables its tree.
        internal static void LiveChanged(GameObject go, bool wasLive)
        {
            if (_loading || go.transform.root.gameObject.isAsset) return;
            bool live = IsLive(go);
            if (live && !wasLive) Wake(go.transform);
            else if (!live && wasLive) Sleep(go.transform, true);
        }

        static void Wake(Transform t)
        {
            if (!t.gameObject.activeSelf || t.gameObject.destroyed) return;
            foreach (var c in t.gameObject.components.ToArray()) WakeComponent(c);
            foreach (var child in t.children.ToArray()) Wake(child);
        }

        static void WakeComponent(Component c)
        {
            if (c.destroyed || !IsLive(c.gameObject)) return;
            if (!c.awoken)
            {
                c.awoken = true;
                awakeOrder.Add(c);
                if (c is MonoBehaviour) Call(c, "Awake", null);
            }
            if (c is Behaviour b && b.enabled && !c.destroyed && IsLive(c.gameObject) && c is MonoBehaviour) Call(c, "OnEnable", null);
        }

        static void Sleep(Transform t, bool top)
        {
            if (!top && !t.gameObject.activeSelf) return;
            foreach (var c in t.gameObject.components.ToArray())
                if (c.awoken && c is MonoBehaviour m && m.enabled) Call(m, "OnDisable", null);
            coroutines.RemoveAll(co => co.owner.gameObject == t.gameObject);
            foreach (var child in t.children.ToArray()) Sleep(child, false);
        }

        internal static void Added(Component c)
        {
            if (!_loading) WakeComponent(c);
        }

        internal static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !obj.destroyed && !toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        static void Obliterate(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (IsLive(go)) Sleep(go.transform, true);
                DestroyTree(go.transform);
                go.transform.Detach();
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour m && m.awoken && m.enabled && IsLive(c.gameObject)) Call(m, "OnDisable", null);
                End(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(Transform t)
        {
            foreach (var child in t.children.ToArray()) DestroyTree(child);
            foreach (var c in t.gameObject.components.ToArray()) End(c);
            t.gameObject.destroyed = true;
            objects.Remove(t.gameObject);
        }

        static void End(Component c)
        {
            if (c.awoken && c is MonoBehaviour) Call(c, "OnDestroy", null);
            c.destroyed = true;
            awakeOrder.Remove(c);
            coroutines.RemoveAll(co => co.owner == c);
        }

        internal static void RequestLoad() { _loadPending = true; }

        static void ReloadScene()
        {
            _loadPending = false;
            foreach (var go in objects.ToArray())
                if (go.transform.parent == null && !go.isAsset && !go.keptOnLoad) Obliterate(go);
            coroutines.RemoveAll(co => co.owner.destroyed);
            LoadScene(_buildScene);
        }

        // --- messages ---

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
            return methods[(type, name)] = found;
        }

        // Calls a message method by name whatever its access; false when there is none.
        internal static bool Call(Component target, string name, object value)
        {
            var m = FindMethod(target.GetType(), name);
            if (m == null) return false;
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { value };
            try
            {
                var result = m.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine, null);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        static void Guard(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        // --- coroutines ---

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            if (!IsLive(owner.gameObject))
            {
                Debug.LogError("Coroutine couldn't be started because " + owner.name + " is inactive");
                co.done = true;
                return co;
            }
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (var co in coroutines.ToArray())
                if (co.owner == owner && co.methodName == methodName) { co.done = true; coroutines.Remove(co); }
        }

        static void Advance(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more)
            {
                co.done = true;
                coroutines.Remove(co);
                if (co.parent != null && !co.parent.done && coroutines.Contains(co.parent)) Advance(co.parent);
                return;
            }
            co.yieldFrame = FrameCount;
            co.waitingFor = null;
            co.atEndOfFrame = false;
            co.wakeTime = 0;
            switch (co.routine.Current)
            {
                case WaitForSeconds w: co.wakeTime = Time.time + w.seconds; break;
                case WaitForEndOfFrame _: co.atEndOfFrame = true; break;
                case Coroutine nested:
                    if (nested.done) goto default;
                    co.waitingFor = nested;
                    nested.parent = co;
                    break;
                default: break;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done || !coroutines.Contains(co) || co.waitingFor != null || co.atEndOfFrame != endOfFrame) continue;
                if (!endOfFrame && (co.yieldFrame >= FrameCount || Time.time < co.wakeTime)) continue;
                if (!IsLive(co.owner.gameObject)) continue;
                Advance(co);
            }
        }

        // --- Instantiate: a clone of the whole tree, serialized fields copied, inner references remapped ---

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            var copy = CloneTree(source, map, pairs);
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = position ?? source.transform.position;
            copy.transform.localRotation = rotation ?? source.transform.rotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
            LiveChanged(copy, false);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer, isStatic = source.isStatic };
            if (!source.activeSelf) go.SetActive(false);
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var cc = go.AddClone(c.GetType());
                map[c] = cc;
                pairs.Add(new KeyValuePair<Component, Component>(c, cc));
            }
            foreach (var child in source.transform.children)
            {
                var cg = CloneTree(child.gameObject, map, pairs);
                KeepLocal(cg.transform, go.transform);
            }
            return go;
        }

        static void KeepLocal(Transform child, Transform parent)
        {
            var local = child.localPosition;
            var scale = child.localScale;
            child.parent = parent;
            child.localPosition = local;
            child.localScale = scale;
        }

        static readonly Assembly engineAssembly = typeof(Engine).Assembly;

        // Engine and plug-in types copy all their state; game scripts copy public and
        // [SerializeField] fields, as the engine's serializer does.
        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour)) continue;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType) || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    bool engine = t.Assembly == engineAssembly;
                    if (engine || (f.IsPublic && !f.IsInitOnly) || f.IsDefined(typeof(SerializeField))) yield return f;
                }
            }
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (var f in SerializedFields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            // A struct is copied whatever its type; the engine's serializer skips fields of custom
            // structs without [Serializable], so in the engine the clone keeps only the field's
            // initial value.
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (v is Array a)
            {
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (var item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (v.GetType().IsDefined(typeof(SerializableAttribute), false))
            {
                var copy = Activator.CreateInstance(v.GetType(), true);
                CopyFields(v, copy, map);
                return copy;
            }
            // Any other reference, such as an instance of a class without [Serializable], is
            // shared by the original and the clone here. The engine's serializer does not copy
            // such a field, so there the clone keeps its own initial value.
            return v;
        }
    }
}
