// Stand-in for the game engine: the player loop. Life cycle messages in the engine's order
// (Awake/OnEnable, Start, FixedUpdate, physics step, Update, coroutines, end of frame,
// deferred Destroy, scene loads), coroutines, Instantiate, and scenes built by the host side.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal const int DontDestroyHandle = -1;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
        static readonly List<KeyValuePair<string, LoadSceneMode>> pendingLoads = new List<KeyValuePair<string, LoadSceneMode>>();
        static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();

        internal static readonly Dictionary<int, string> scenes = new Dictionary<int, string>();
        internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly Stack<int> loadingScenes = new Stack<int>();
        static readonly Stack<List<GameObject>> buildLists = new Stack<List<GameObject>>();
        internal static int activeScene;
        static int nextScene;

        internal static int assetMode;
        static int building, copying;
        internal static bool inFrame;
        internal static int frame;
        internal static double time;
        internal static float deltaTime = 1f / 60f;

        static Engine()
        {
            activeScene = ++nextScene;
            scenes[activeScene] = "Untitled";
        }

        #region Objects
        internal static void Register(GameObject go)
        {
            if (go.isAsset) return;
            objects.Add(go);
            go.sceneHandle = loadingScenes.Count > 0 ? loadingScenes.Peek() : activeScene;
            if (buildLists.Count > 0) buildLists.Peek().Add(go);
        }

        internal static void ComponentAdded(Component c)
        {
            var go = c.gameObject;
            if (go.isAsset) return;
            if (c is Rigidbody2D rb) bodies.Add(rb);
            if (!(c is MonoBehaviour mb)) return;
            behaviours.Add(mb);
            if (building == 0 && copying == 0 && go.activeInHierarchy) WakeUp(mb);
        }

        static void WakeUp(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        static void WakeUpAll(List<GameObject> created)
        {
            foreach (var go in created)
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed && go.activeInHierarchy) WakeUp(mb);
        }

        static void Hierarchy(Transform t, List<GameObject> list, bool activeOnly)
        {
            if (activeOnly && !t.gameObject.activeInHierarchy) return;
            list.Add(t.gameObject);
            foreach (var child in t.children)
                Hierarchy(child, list, activeOnly);
        }

        internal static List<GameObject> ActiveObjects(GameObject go)
        {
            var list = new List<GameObject>();
            Hierarchy(go.transform, list, true);
            return list;
        }

        /// <summary>
        /// Stops the coroutines of what left the active hierarchy, and sends Awake/OnEnable to what
        /// entered it.
        /// </summary>
        internal static void ActivationChanged(GameObject go, List<GameObject> before)
        {
            if (go.isAsset || building > 0 || copying > 0) return;
            var after = ActiveObjects(go);
            // Objects that leave the active hierarchy only lose their coroutines here, while Unity
            // also sends them OnDisable.
            foreach (var g in before)
            {
                if (after.Contains(g)) continue;
                foreach (var c in g.components.ToArray())
                    if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            }
            foreach (var g in after)
            {
                if (before.Contains(g)) continue;
                foreach (var c in g.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed && g.activeInHierarchy) WakeUp(mb);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || !mb.awoken || mb.gameObject.isAsset || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabled) Call(mb, "OnEnable");
        }
        #endregion

        #region Messages
        static MethodInfo FindMessage(Type type, string name, Type argument)
        {
            var key = type.FullName + "." + name + "/" + argument;
            if (messages.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    var p = m.GetParameters();
                    if (p.Length == 0 || (argument != null && p.Length == 1 && p[0].ParameterType.IsAssignableFrom(argument)))
                    {
                        if (found == null || p.Length == 1) found = m;
                    }
                }
                if (found != null) break;
            }
            messages[key] = found;
            return found;
        }

        static bool Call(MonoBehaviour mb, string name, object argument = null, bool hasArgument = false)
        {
            var m = FindMessage(mb.GetType(), name, hasArgument ? (argument?.GetType() ?? typeof(object)) : null);
            if (m == null) return false;
            try
            {
                var result = m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { argument } : null);
                if (result is IEnumerator routine) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        internal static void SendMessage(GameObject go, string name, object argument, bool hasArgument)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            var received = false;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) received |= Call(mb, name, argument, hasArgument);
            if (!received) Debug.LogError("SendMessage " + name + " has no receiver!");
        }
        #endregion

        #region Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, root = routine };
            c.stack.Push(routine);
            owner.coroutines.Add(c);
            coroutines.Add(c);
            Resume(c);
            return c;
        }

        static void Resume(Coroutine c)
        {
            c.endOfFrame = false;
            c.resumeAt = 0;
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    StopCoroutine(c);
                    return;
                }
                if (c.done) return;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) StopCoroutine(c);
                    continue;
                }

                var yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }

                // Any other yielded value, null or a Coroutine included, only waits until a later
                // Step, while Unity makes a yielded Coroutine wait until that coroutine has
                // finished.
                c.yieldFrame = frame;
                if (yielded is WaitForSeconds wait) c.resumeAt = time + wait.seconds;
                else if (yielded is WaitForEndOfFrame) c.endOfFrame = true;
                return;
            }
        }

        internal static void StopCoroutine(Coroutine c)
        {
            c.done = true;
            c.owner.coroutines.Remove(c);
            coroutines.Remove(c);
        }
        #endregion

        #region Destroy
        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            pendingDestroy.Add(new KeyValuePair<Object, double>(obj, time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            else if (obj is Component c) DestroyComponent(c);
            else obj.destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            var all = new List<GameObject>();
            Hierarchy(go.transform, all, false);
            // Only awoken behaviours get OnDestroy and none gets OnDisable, while Unity first
            // sends OnDisable to components that were enabled on an active object.
            foreach (var g in all)
                foreach (var c in g.components.ToArray())
                    if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");

            if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
            foreach (var g in all)
            {
                g.destroyed = true;
                foreach (var c in g.components)
                {
                    c.destroyed = true;
                    if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                }
                objects.Remove(g);
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken) Call(mb, "OnDestroy");
                mb.StopAllCoroutines();
            }
            c.gameObject.components.Remove(c);
            c.destroyed = true;
        }
        #endregion

        #region Instantiate
        internal static Object Instantiate(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var asset = original.CloneAsset();
                asset.name = original.name + "(Clone)";
                return asset;
            }

            var map = new Dictionary<Object, Object>();
            var created = new List<GameObject>();
            GameObject root;
            copying++;
            try
            {
                root = CloneTree(source.transform, map, created);
                foreach (var pair in map)
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map, 0);
            }
            finally
            {
                copying--;
            }

            root.name = source.name + "(Clone)";
            var t = root.transform;
            if (parent != null)
            {
                t.parentTransform = parent;
                parent.children.Add(t);
            }
            if (placed)
            {
                t.position = position;
                t.rotation = rotation;
            }
            else if (parent == null)
            {
                t.position = source.transform.position;
                t.rotation = source.transform.rotation;
            }

            if (building == 0 && !root.isAsset) WakeUpAll(created);
            return original is GameObject ? root : map[original];
        }

        static GameObject CloneTree(Transform source, Dictionary<Object, Object> map, List<GameObject> created)
        {
            var from = source.gameObject;
            var go = new GameObject(from.name, source is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.activeSelfValue = from.activeSelfValue;
            go.tag = from.tag;
            go.transform.CopyFrom(source);
            map[from] = go;
            map[source] = go.transform;
            created.Add(go);
            foreach (var c in from.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.components.Add(copy);
                ComponentAdded(copy);
                map[c] = copy;
            }
            foreach (var child in source.children)
            {
                var clone = CloneTree(child, map, created).transform;
                clone.parentTransform = go.transform;
                go.transform.children.Add(clone);
            }
            return go;
        }

        static bool EngineType(Type t)
        {
            return t.Assembly == typeof(Engine).Assembly;
        }

        /// <summary>
        /// Copies what the engine serializes: public fields of the project's
        /// types, every field of the engine's own components. References into the copied hierarchy
        /// are re-pointed to the copies.
        /// </summary>
        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
            for (var t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    // Private fields of the project's types are skipped even when marked
                    // SerializeField, which Unity copies.
                    if (!EngineType(t) && !f.IsPublic) continue;
                    // UnityEvent fields keep whatever the new component's constructor gave them,
                    // while Unity copies their persistent listeners.
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(UnityEventBase).IsAssignableFrom(f.FieldType)) continue;
                    if (CopyValue(f.GetValue(from), f.FieldType, map, EngineType(t), depth, out var value)) f.SetValue(to, value);
                }
            }
        }

        static bool CopyValue(object value, Type type, Dictionary<Object, Object> map, bool engine, int depth, out object copy)
        {
            copy = value;
            if (value == null || type.IsPrimitive || type.IsEnum || type.IsValueType || type == typeof(string)) return true;
            if (value is Object obj)
            {
                if (map.TryGetValue(obj, out var mapped)) copy = mapped;
                return true;
            }
            if (depth > 10) return false;
            if (value is Array array)
            {
                var element = type.GetElementType() ?? typeof(object);
                var result = Array.CreateInstance(element, array.Length);
                for (var i = 0; i < array.Length; i++)
                    if (CopyValue(array.GetValue(i), element, map, engine, depth + 1, out var item)) result.SetValue(item, i);
                copy = result;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var element = type.GetGenericArguments()[0];
                var result = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value)
                    result.Add(CopyValue(item, element, map, engine, depth + 1, out var c) ? c : null);
                copy = result;
                return true;
            }
            if (value.GetType().IsDefined(typeof(SerializableAttribute), false))
            {
                var t = value.GetType();
                var instance = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true)
                    : RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(value, instance, map, depth + 1);
                copy = instance;
                return true;
            }
            return engine;
        }
        #endregion

        #region Scenes
        internal static Scene SceneOf(int handle)
        {
            return new Scene(handle);
        }

        internal static void LoadScene(string name, LoadSceneMode mode)
        {
            // Outside a Step the scene is built at once, and inside one at the end of that Step,
            // while Unity's LoadScene always completes in the next frame.
            if (inFrame) pendingLoads.Add(new KeyValuePair<string, LoadSceneMode>(name, mode));
            else DoLoad(name, mode);
        }

        static void DoLoad(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in objects.ToArray())
                    if (!go.destroyed && go.transform.parentTransform == null && go.sceneHandle != DontDestroyHandle) DestroyGameObject(go);
                scenes.Clear();
            }
            var handle = ++nextScene;
            scenes[handle] = name;
            if (mode == LoadSceneMode.Single) activeScene = handle;

            // A name with no registered builder gives an empty scene with no error, where Unity
            // logs that the scene cannot be loaded.
            sceneBuilders.TryGetValue(name, out var build);
            var created = new List<GameObject>();
            loadingScenes.Push(handle);
            buildLists.Push(created);
            building++;
            try
            {
                if (build != null) build();
            }
            finally
            {
                building--;
                buildLists.Pop();
                loadingScenes.Pop();
            }
            WakeUpAll(created);
            SceneManager.RaiseLoaded(new Scene(handle), mode);
        }

        internal static void MergeScenes(Scene source, Scene destination)
        {
            foreach (var go in objects)
                if (go.transform.parentTransform == null && go.sceneHandle == source.handle) go.sceneHandle = destination.handle;
            scenes.Remove(source.handle);
        }
        #endregion

        #region Frame
        static bool Runs(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        internal static void Step(float dt)
        {
            inFrame = true;
            frame++;
            deltaTime = dt;
            time += dt;
            try
            {
                behaviours.RemoveAll(b => b.destroyed);
                var snapshot = behaviours.ToArray();
                foreach (var mb in snapshot)
                    if (!mb.started && Runs(mb))
                    {
                        mb.started = true;
                        Call(mb, "Start");
                    }

                // FixedUpdate and the physics step run exactly once per Step with the same dt,
                // while Unity runs them zero or more times per frame on a fixed timestep, and no
                // LateUpdate pass is made here.
                Pass("FixedUpdate");
                bodies.RemoveAll(b => b.destroyed);
                foreach (var rb in bodies.ToArray())
                    if (!rb.destroyed && rb.gameObject.activeInHierarchy) rb.Simulate(dt);
                Pass("Update");

                foreach (var c in coroutines.ToArray())
                {
                    if (c.done || c.endOfFrame || c.yieldFrame >= frame) continue;
                    if (time + 1e-6 >= c.resumeAt) Resume(c);
                }

                foreach (var c in coroutines.ToArray())
                    if (!c.done && c.endOfFrame) Resume(c);

                do
                {
                    foreach (var pending in pendingDestroy.ToArray())
                        if (time + 1e-6 >= pending.Value)
                        {
                            pendingDestroy.Remove(pending);
                            DestroyNow(pending.Key);
                        }
                    var loads = pendingLoads.ToArray();
                    pendingLoads.Clear();
                    foreach (var load in loads)
                        DoLoad(load.Key, load.Value);
                }
                while (pendingLoads.Count > 0);
            }
            finally
            {
                Input.EndFrame();
                inFrame = false;
            }
        }

        static void Pass(string message)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.started && Runs(mb)) Call(mb, message);
        }

        internal static void Reset()
        {
            foreach (var go in objects)
            {
                go.destroyed = true;
                foreach (var c in go.components)
                    c.destroyed = true;
            }
            foreach (var c in coroutines)
                c.done = true;
            objects.Clear();
            behaviours.Clear();
            bodies.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            pendingLoads.Clear();
            scenes.Clear();
            sceneBuilders.Clear();
            loadingScenes.Clear();
            buildLists.Clear();
            building = copying = assetMode = 0;
            inFrame = false;
            frame = 0;
            time = 0;
            deltaTime = 1f / 60f;
            activeScene = ++nextScene;
            scenes[activeScene] = "Untitled";
        }
        #endregion
    }
}
