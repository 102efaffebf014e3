// Stand-in for the game engine's player loop, object lifecycle, coroutines and prefab instantiation.
// Not the real engine: the host (the example program, the tests) builds the scene in code and calls Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The frame loop: each Step is one frame of 0.02 s.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly List<Action> nextFrame = new List<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static int frame;
        internal static int? sceneToLoad;
        static bool running;

        sealed class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public string method;
            public bool afterPhysics;
            public float at;
            public int frame;
        }

        /// <summary>Every object of the scene, active or not, in the order they were made.</summary>
        public static IReadOnlyList<GameObject> Objects => objects;

        /// <summary>Forgets the scene, the prefabs, the clock, the input and the network session.</summary>
        public static void Reset()
        {
            objects.Clear();
            routines.Clear();
            doomed.Clear();
            nextFrame.Clear();
            scenes.Clear();
            Resources.prefabs.Clear();
            DG.Tweening.Tween.active.Clear();
            Physics.pairs.Clear();
            Input.Reset();
            Photon.Pun.PhotonNetwork.Reset();
            frame = 0;
            sceneToLoad = null;
            running = false;
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) StepOnce();
        }

        static void StepOnce()
        {
            running = true;
            frame++;
            Input.NextFrame();
            var calls = nextFrame.ToArray();
            nextFrame.Clear();
            foreach (var call in calls) Safe(call);
            StartPending();
            // Each frame is a fixed 0.02 s and FixedUpdate runs exactly once per frame, where
            // Unity runs it zero or several times a frame depending on the time that has passed.
            Each("FixedUpdate");
            Physics.Step();
            Resume(true);
            Each("Update");
            Resume(false);
            DG.Tweening.Tween.Tick();
            Each("LateUpdate");
            DestroyDoomed();
            if (sceneToLoad is int index)
            {
                sceneToLoad = null;
                LoadNow(index);
            }
        }

        internal static void OnNextFrame(Action call) => nextFrame.Add(call);

        static void StartPending()
        {
            foreach (var go in objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (var c in go.components.ToArray())
                        if (c is MonoBehaviour mb) Wake(mb);
            for (bool any = true; any;)
            {
                any = false;
                foreach (var go in objects.ToArray())
                    foreach (var c in go.components.ToArray())
                        if (c is MonoBehaviour mb && mb.enabledSent && !mb.started && !mb.destroyed)
                        {
                            mb.started = any = true;
                            Call(mb, "Start");
                        }
            }
        }

        static void Each(string method)
        {
            foreach (var go in objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (var c in go.components.ToArray())
                        if (c is MonoBehaviour mb && mb.enabledSent && mb.started && !mb.destroyed) Call(mb, method);
        }

        static void Wake(MonoBehaviour mb)
        {
            // While no Step has begun, nothing is sent; scripts built before the first Step get
            // Awake and OnEnable from StartPending on that Step, whereas Unity sends Awake as soon
            // as an active object is made.
            if (!running || mb.go.asset || mb.destroyed || !mb.go.activeInHierarchy) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.enabledSent && mb.go.activeInHierarchy)
            {
                mb.enabledSent = true;
                Call(mb, "OnEnable");
            }
        }

        static void Sleep(MonoBehaviour mb)
        {
            if (mb.enabledSent)
            {
                mb.enabledSent = false;
                Call(mb, "OnDisable");
            }
            routines.RemoveAll(r => r.owner == mb && r.method == null);
        }

        /// <summary>Sends Awake/OnEnable or OnDisable after an object was activated, deactivated,
        /// reparented or given a component.</summary>
        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            if (!running || go.asset) return;
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            foreach (var t in Subtree(go.transform))
                foreach (var c in t.gameObject.components.ToArray())
                    if (c is MonoBehaviour mb)
                    {
                        if (now) Wake(mb);
                        else Sleep(mb);
                    }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!running || mb.go.asset) return;
            if (mb.enabled) Wake(mb);
            else if (mb.enabledSent)
            {
                mb.enabledSent = false;
                Call(mb, "OnDisable");
            }
        }

        internal static List<Transform> Subtree(Transform root)
        {
            var list = new List<Transform> { root };
            for (int i = 0; i < list.Count; i++) list.AddRange(list[i].children);
            return list;
        }

        internal static void Call(MonoBehaviour mb, string name, params object[] args)
        {
            var key = (mb.GetType(), name);
            if (!methods.TryGetValue(key, out var method))
            {
                for (var t = mb.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && m.GetParameters().Length == args.Length) method = m;
                methods[key] = method;
            }
            if (method != null) Safe(() => method.Invoke(mb, args));
        }

        /// <summary>Like the engine, a script's exception is logged and the frame goes on.</summary>
        internal static void Safe(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                string at = e.StackTrace?.Split('\n')[0].Trim();
                Debug.LogError($"{e.GetType().Name}: {e.Message} {at}");
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps) => Advance(new Routine { owner = owner, steps = steps });

        internal static void Invoke(MonoBehaviour owner, string method, float time)
        {
            routines.Add(new Routine { owner = owner, method = method, at = Time.time + time, frame = frame });
        }

        static void Advance(Routine r)
        {
            bool more = false;
            Safe(() => more = r.steps.MoveNext());
            if (!more) return;
            r.frame = frame;
            r.afterPhysics = r.steps.Current is WaitForFixedUpdate;
            r.at = r.steps.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
            routines.Add(r);
        }

        static void Resume(bool afterPhysics)
        {
            foreach (var r in routines.ToArray())
            {
                if (r.afterPhysics != afterPhysics || r.frame >= frame || Time.time < r.at - 0.0001f) continue;
                routines.Remove(r);
                if (r.owner == null) continue;
                if (r.method != null) Call(r.owner, r.method);
                else if (r.owner.go.activeInHierarchy) Advance(r);
            }
        }

        internal static void Destroy(Object obj)
        {
            if (obj != null) doomed.Add(obj);
        }

        static void DestroyDoomed()
        {
            var list = doomed.ToArray();
            doomed.Clear();
            foreach (var obj in list)
            {
                if (obj.destroyed) continue;
                if (obj is GameObject go)
                {
                    foreach (var t in Subtree(go.transform))
                    {
                        foreach (var c in t.gameObject.components.ToArray())
                            if (c is MonoBehaviour mb) Sleep(mb);
                        t.gameObject.destroyed = true;
                        foreach (var c in t.gameObject.components) c.destroyed = true;
                    }
                    go.transform.Attach(null);
                    objects.RemoveAll(o => o.destroyed);
                }
                else if (obj is Component c)
                {
                    if (c is MonoBehaviour mb) Sleep(mb);
                    c.destroyed = true;
                    c.go.components.Remove(c);
                }
            }
        }

        static void LoadNow(int index)
        {
            // The old scene's scripts get no OnDisable or OnDestroy and every object is dropped,
            // unlike Unity, which sends both and keeps objects marked DontDestroyOnLoad.
            foreach (var go in objects)
            {
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
            }
            objects.Clear();
            routines.Clear();
            DG.Tweening.Tween.active.Clear();
            Physics.pairs.Clear();
            running = false;
            scenes[index]();
        }

        /// <summary>Copies a hierarchy: each component's fields are copied, and references to objects
        /// inside the copied hierarchy point at their copies.</summary>
        internal static GameObject Clone(GameObject original, Transform parent, Vector3 position, Quaternion rotation, bool world, bool activate = true)
        {
            var map = new Dictionary<Object, Object>();
            var copy = Copy(original, parent, map);
            foreach (var pair in map)
                if (pair.Key is Component from && from is not Transform)
                    for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
                        foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            if (!f.IsDefined(typeof(NonSerializedAttribute))) f.SetValue(pair.Value, Map(f.GetValue(from), map));
            copy.name = original.name + "(Clone)";
            if (world)
            {
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            }
            else
            {
                copy.transform.localPosition = position;
                copy.transform.localRotation = rotation;
            }
            if (activate) HierarchyChanged(copy, false);
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
            copy.SetActive(original.activeSelf);
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.Attach(parent);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            foreach (var c in original.components)
            {
                if (c is Transform) continue;
                var n = (Component)System.Activator.CreateInstance(c.GetType());
                n.go = copy;
                copy.components.Add(n);
                map[c] = n;
            }
            foreach (var child in original.transform.children.ToArray()) Copy(child.gameObject, copy.transform, map);
            return copy;
        }

        static object Map(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Material m:
                    // Each material reference gets a fresh copy, where Unity's Instantiate keeps
                    // the copy pointing at the same material as the original.
                    return new Material(m);
                case Object o:
                    return map.TryGetValue(o, out var copy) ? copy : o;
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(Map(a.GetValue(i), map), i);
                    return array;
                case IList l when l.GetType().IsGenericType:
                    var list = (IList)System.Activator.CreateInstance(l.GetType());
                    foreach (var item in l) list.Add(Map(item, map));
                    return list;
                default:
                    return value;
            }
        }

        /// <summary>Like the engine's serializer, a public or [SerializeField] array or List field
        /// left null is given an empty one.</summary>
        internal static void FillCollections(Component c)
        {
            for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool shown = f.IsPublic || f.IsDefined(typeof(SerializeField));
                    bool list = f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>);
                    if (shown && f.GetValue(c) == null && (f.FieldType.IsArray || list))
                        f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : System.Activator.CreateInstance(f.FieldType));
                }
        }
    }
}
