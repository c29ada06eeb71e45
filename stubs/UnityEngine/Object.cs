// A stand-in for the Unity engine: objects, their copies and their destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int lastId;
        [NonSerialized] private int id = ++lastId;
        [NonSerialized] internal bool destroyed;

        public virtual string name { get; set; }

        public int GetInstanceID()
        {
            return id;
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public static void Destroy(Object obj)
        {
            Engine.pendingDestroy.Add(obj);
        }

        /// <summary>
        /// Only components of objects active in the hierarchy are searched, so asking for
        /// GameObject finds nothing here, whereas Unity also returns active GameObjects;
        /// FindObjectOfType below shares this.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.ActiveComponents().OfType<T>().ToArray();
        }

        public static Object FindObjectOfType(Type type)
        {
            return Engine.ActiveComponents().FirstOrDefault(type.IsInstanceOfType);
        }

        /// Copies the hierarchy of a GameObject or of a Component's GameObject; references into the
        /// copied hierarchy are pointed at the copies.
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject root = original as GameObject ?? ((Component)(object)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneTree(root, null, map);
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, typeof(Object), map);
                }
            }
            copy.name = root.name + "(Clone)";
            Engine.Changed(copy, false);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name, source.transform.GetType());
            copy.tag = source.tag;
            copy.activeSelf = source.activeSelf;
            copy.transform.Attach(parent);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Skip(1))
            {
                map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        private static void CopyFields(object source, object target, Type last, Dictionary<object, object> map)
        {
            for (Type t = source.GetType(); t != null && t != last.BaseType; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Every field not marked NonSerialized is copied, private ones and property
                    // backing fields included; Unity copies only public fields and those marked
                    // SerializeField, so other private fields start from their initial values
                    // there.
                    if (!f.IsNotSerialized)
                    {
                        f.SetValue(target, Remap(f.GetValue(source), map));
                    }
                }
            }
        }

        private static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType || value is Delegate)
            {
                return value;
            }
            if (map.TryGetValue(value, out object copy) || value is Object)
            {
                return copy ?? value;
            }
            if (value is Array array)
            {
                Array result = (Array)array.Clone();
                for (int i = 0; i < array.Length; i++)
                {
                    result.SetValue(Remap(array.GetValue(i), map), i);
                }
                return result;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var result = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    result.Add(Remap(item, map));
                }
                return result;
            }
            if (value is Events.UnityEvent e)
            {
                return e.Copy(d => d.Target != null && map.TryGetValue(d.Target, out object t) ? Delegate.CreateDelegate(d.GetType(), t, d.Method) : d);
            }
            if (value.GetType().IsSerializable && value.GetType().Assembly != typeof(object).Assembly)
            {
                object result = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(value.GetType());
                CopyFields(value, result, typeof(object), map);
                return result;
            }
            return value;
        }
    }

    /// The engine's part that the host drives: the scene, the frame and the queues of the frame.
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static int frame;
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static IEnumerable<Component> ActiveComponents()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).ToList();
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; m == null && t != null; t = t.BaseType)
                {
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[(type, name)] = m;
            }
            return m;
        }

        /// Calls a script's message (Awake, Update, ...) if it has one; an exception is logged, as the engine does.
        internal static void Send(Component target, string message)
        {
            MethodInfo m = FindMethod(target.GetType(), message);
            if (m != null)
            {
                Run(() => m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null));
            }
        }

        internal static object Run(Func<object> call)
        {
            try
            {
                return call();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                return null;
            }
        }

        /// The object and those below it that are active themselves.
        internal static IEnumerable<GameObject> ActiveTree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToList())
            {
                if (child.gameObject.activeSelf)
                {
                    foreach (GameObject g in ActiveTree(child.gameObject))
                    {
                        yield return g;
                    }
                }
            }
        }

        internal static void Activate(GameObject root)
        {
            foreach (GameObject g in ActiveTree(root).ToList())
            {
                foreach (Component c in g.components.ToList())
                {
                    if (g.activeInHierarchy && !c.destroyed)
                    {
                        Enable(c);
                    }
                }
            }
        }

        /// Tells an object whose state in the hierarchy has changed.
        internal static void Changed(GameObject g, bool wasActive)
        {
            if (wasActive != g.activeInHierarchy)
            {
                if (wasActive)
                {
                    Deactivate(g);
                }
                else
                {
                    Activate(g);
                }
            }
        }

        /// Awake the first time, then OnEnable.
        internal static void Enable(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            Send(c, "OnEnable");
        }

        internal static void Deactivate(GameObject root)
        {
            foreach (GameObject g in ActiveTree(root).ToList())
            {
                foreach (Component c in g.components.ToList())
                {
                    Disable(c);
                }
            }
        }

        private static void Disable(Component c)
        {
            if (c.awoken)
            {
                Send(c, "OnDisable");
            }
            coroutines.RemoveAll(co => ReferenceEquals(co.owner, c));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    Deactivate(go);
                }
                go.transform.Attach(null);
                DestroyTree(go);
            }
            else if (obj is Component c)
            {
                if (c.gameObject.activeInHierarchy)
                {
                    Disable(c);
                }
                Release(c);
                c.gameObject.components.Remove(c);
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToList())
            {
                Release(c);
            }
            go.destroyed = true;
            objects.Remove(go);
            foreach (Transform child in go.transform.children.ToList())
            {
                DestroyTree(child.gameObject);
            }
        }

        private static void Release(Component c)
        {
            if (c.awoken)
            {
                Send(c, "OnDestroy");
            }
            c.destroyed = true;
            coroutines.RemoveAll(co => ReferenceEquals(co.owner, c));
            invokes.RemoveAll(i => ReferenceEquals(i.owner, c));
        }

        internal static void RunFrame(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime;
            Time.now += deltaTime;
            foreach (Component c in ActiveComponents())
            {
                if (!c.started && !c.destroyed && c.gameObject.activeInHierarchy)
                {
                    c.started = true;
                    Send(c, "Start");
                }
            }
            foreach (Component c in ActiveComponents())
            {
                if (c.started && !c.destroyed && c.gameObject.activeInHierarchy)
                {
                    // Only Start and Update are sent each frame; Unity also sends LateUpdate after
                    // Update and FixedUpdate on its physics step, which this loop never calls.
                    Send(c, "Update");
                }
            }
            Resume(co => !co.endOfFrame && Time.now >= co.resumeAt);
            foreach (var call in invokes.Where(i => Time.now >= i.due).ToList())
            {
                if (invokes.Remove(call))
                {
                    Run(() => FindMethod(call.owner.GetType(), call.method).Invoke(call.owner, BindingFlags.DoNotWrapExceptions, null, null, null));
                }
            }
            Resume(co => co.endOfFrame);
            while (pendingDestroy.Count > 0)
            {
                Object obj = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        private static void Resume(Func<Coroutine, bool> due)
        {
            foreach (Coroutine co in coroutines.Where(co => co.nextFrame <= frame && due(co)).ToList())
            {
                if (coroutines.Contains(co))
                {
                    co.Step();
                }
            }
        }
    }
}
