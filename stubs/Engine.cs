// Stand-in for Unity's player loop: lifecycle calls, frames, Instantiate, scenes and Resources assets, driven by the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object obj, float delay)> destroyQueue = new List<(Object, float)>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Func<float, bool>> tweens = new List<Func<float, bool>>();
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static List<Component> pendingAwake = new List<Component>();
        static int building;
        static string pendingScene;

        public static string activeScene { get; private set; } = "";

        /// <summary>Registers a prefab or ScriptableObject under a Resources path; a prefab leaves the scene.</summary>
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go) MarkAsset(go);
            assets[path] = asset;
        }

        static void MarkAsset(GameObject go)
        {
            go.isAsset = true;
            objects.Remove(go);
            foreach (Transform child in go.transform.children) MarkAsset(child.gameObject);
        }

        internal static Object Asset(string path)
        {
            return assets.TryGetValue(path, out Object asset) ? asset : null;
        }

        public static void AddScene(string name, Action builder) { scenes[name] = builder; }

        internal static void RequestScene(string name) { pendingScene = name; }

        /// <summary>Loads a scene at once: every object not kept is destroyed, then the scene's builder runs.</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject go in objects.ToArray())
                if (go && go.transform.parent == null && !go.keep) DestroyNow(go);
            activeScene = name;
            // An unregistered name still destroys the scene's objects and becomes activeScene,
            // leaving an empty scene; Unity logs an error and keeps the current scene.
            if (scenes.TryGetValue(name, out Action builder)) Build(builder);
        }

        /// <summary>Runs build with Awake held back until it returns, so inspector values are set first.</summary>
        public static void Build(Action build)
        {
            building++;
            try { build(); }
            finally { building--; }
            if (building > 0) return;
            List<Component> list = pendingAwake;
            pendingAwake = new List<Component>();
            foreach (Component c in list) FillLists(c);
            foreach (Component c in list)
                if (c && !c.gameObject.isAsset && c.gameObject.activeInHierarchy) Awake(c);
        }

        /// <summary>Forgets every scene object, tween, coroutine and pending call (assets and scenes stay).</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) DestroyNow(go);
            objects.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            tweens.Clear();
            pendingAwake.Clear();
            pendingScene = null;
            activeScene = "";
            Time.timeScale = 1f;
            Input.Reset();
        }

        /// <summary>Plays one frame of step seconds, as Unity's player loop does.</summary>
        public static void Frame(float step = 0.02f)
        {
            Input.NextFrame();
            Time.deltaTime = step * Time.timeScale;
            foreach (MonoBehaviour b in Behaviours())
                if (!b.started) { b.started = true; Call(b, "Start"); }
            // FixedUpdate runs once per frame with the same deltaTime as Update and is skipped at
            // timeScale 0. Unity runs it zero or more times per frame in fixedDeltaTime steps.
            if (Time.timeScale > 0f) foreach (MonoBehaviour b in Behaviours()) if (b.started) Call(b, "FixedUpdate");
            foreach (MonoBehaviour b in Behaviours()) if (b.started) Call(b, "Update");
            foreach (Coroutine co in coroutines.ToArray())
            {
                // A coroutine whose step throws stays in the list and is stepped again next frame,
                // since Guard answers true; in Unity an exception ends the coroutine.
                if (!co.owner || !co.owner.gameObject.activeInHierarchy || !Guard(() => co.routine.MoveNext()))
                    coroutines.Remove(co);
            }
            foreach (Func<float, bool> tween in tweens.ToArray())
                if (tweens.Contains(tween) && Guard(() => tween(Time.deltaTime))) tweens.Remove(tween);
            foreach (MonoBehaviour b in Behaviours()) if (b.started) Call(b, "LateUpdate");
            foreach (var entry in destroyQueue.ToArray())
            {
                destroyQueue.Remove(entry);
                if (entry.delay > 0f) destroyQueue.Add((entry.obj, entry.delay - Time.deltaTime));
                else DestroyNow(entry.obj);
            }
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
        }

        /// <summary>Calls a method by name on every active behaviour, as Unity sends OnApplicationFocus.</summary>
        public static void Broadcast(string method, params object[] args)
        {
            foreach (MonoBehaviour b in Behaviours()) Call(b, method, args);
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
                if (go && go.activeInHierarchy)
                    list.AddRange(go.components.OfType<MonoBehaviour>().Where(b => b.enabled && b.awoken));
            return list;
        }

        static bool Guard(Func<bool> step)
        {
            try { return step(); }
            catch (Exception e) { Print(e); return true; }
        }

        static void Print(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        internal static void Call(Component c, string name, params object[] args)
        {
            if (!c) return;
            MethodInfo m = Method(c.GetType(), name);
            if (m == null || m.GetParameters().Length != args.Length) return;
            try { m.Invoke(c, args); }
            catch (Exception e) { Print(e); }
        }

        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name);
            return methods[(type, name)] = found;
        }

        internal static void Awake(Component c)
        {
            if (building > 0) { pendingAwake.Add(c); return; }
            if (c.awoken || !c) return;
            c.awoken = true;
            if (c is MonoBehaviour) Call(c, "Awake");
        }

        internal static void AwakeTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) if (!c.awoken) Awake(c);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) AwakeTree(child.gameObject);
        }

        static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components) c.destroyed = true;
                go.transform.parent?.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (obj is Component c && !(c is Transform)) c.gameObject.components.Remove(c);
            obj.destroyed = true;
        }

        /// <summary>Clones a hierarchy as Unity's serializer does: serialized fields copied, inner references remapped.</summary>
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(original, map);
            root.transform.localPosition = original.transform.position;
            // Unity names a clone with no space before (Clone), as in Cube(Clone).
            root.name = original.name + " (Clone)";
            foreach (var pair in map) if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            building++;
            foreach (var pair in map) if (pair.Value is Component c) Awake(c);
            building--;
            if (building == 0) Build(() => { });
            return root;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { layer = source.layer, activeSelfFlag = source.activeSelf };
            map[source] = go;
            foreach (Component c in source.components)
            {
                var copy = c is Transform && !(c is RectTransform) ? go.transform : (Component)Activator.CreateInstance(c.GetType(), true);
                if (copy != go.transform) go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                Transform t = CloneTree(child.gameObject, map).transform;
                t.parentTransform = go.transform;
                go.transform.children.Add(t);
            }
            return go;
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                    if (Copy(f.GetValue(source), f.FieldType, map, out object value)) f.SetValue(target, value);
                }
        }

        static bool Copy(object value, Type type, Dictionary<Object, Object> map, out object copy)
        {
            copy = value;
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (value is Object o && map.TryGetValue(o, out Object mapped)) copy = mapped;
                return true;
            }
            if (type.IsValueType || type == typeof(string)) return true;
            if (type.IsArray || IsList(type))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = new List<object>();
                foreach (object item in (IEnumerable)value ?? new object[0])
                    if (Copy(item, element, map, out object itemCopy)) items.Add(itemCopy);
                IList list = type.IsArray ? Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Count; i++) if (type.IsArray) list[i] = items[i]; else list.Add(items[i]);
                copy = list;
                return true;
            }
            if (!type.IsDefined(typeof(SerializableAttribute), false) || typeof(Delegate).IsAssignableFrom(type)) return false;
            if (value == null) return true;
            copy = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, copy, map);
            return true;
        }

        static bool IsList(Type type) { return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>); }

        /// <summary>Unity never leaves a public List or array null in a scene or prefab.</summary>
        static void FillLists(Component c)
        {
            for (Type t = c.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    if (f.GetValue(c) == null && (f.FieldType.IsArray || IsList(f.FieldType)) && !f.IsInitOnly)
                        f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
        }
    }
}
