/*
 * Stand-in for the engine's core: the objects of the loaded scene, the messages sent to scripts
 * (found by name at any access level, most-derived class first), activation, coroutines, copies made
 * by Instantiate (an event's listeners that call an Object's method go along, re-pointed at the copy
 * when that Object lies in the copied tree), destruction at the end of the frame, scene loading
 * through the builders the host registers, and the frame itself. The host drives it through Player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<KeyValuePair<int, Action>> later = new List<KeyValuePair<int, Action>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

        internal static int frame;
        internal static string sceneName = "";
        static int deferring;
        static string pendingScene;
        static int pendingFrame;
        static AsyncOperation pendingOperation;

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static List<GameObject> SceneObjects()
        {
            var found = new List<GameObject>();
            foreach (var go in objects)
                if (!go.destroyed && !go.isPrefab)
                    found.Add(go);
            return found;
        }

        /// <summary>Runs the action at the start of a later frame, never inside the call.</summary>
        internal static void Later(Action action, int frames = 1)
        {
            later.Add(new KeyValuePair<int, Action>(frame + frames, action));
        }

        // ---- messages ----

        internal static object Send(Component c, string name, params object[] args)
        {
            MethodInfo m = FindMethod(c.GetType(), name, args.Length);
            if (m == null)
                return null;
            try
            {
                object result = m.Invoke(c, m.GetParameters().Length == 0 ? null : args);
                if (name == "Start" && result is IEnumerator)
                    StartCoroutine((MonoBehaviour)c, (IEnumerator)result);
                return result;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        static MethodInfo FindMethod(Type type, string name, int argc)
        {
            string key = type.FullName + ":" + name + ":" + argc;
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
                return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo empty = null;
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name)
                        continue;
                    int n = m.GetParameters().Length;
                    if (n == argc)
                        found = m;
                    else if (n == 0)
                        empty = m;
                }
                if (found == null)
                    found = empty;
            }
            methods[key] = found;
            return found;
        }

        // ---- components and activation ----

        internal static Component AddComponent(GameObject go, Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (go.GetComponent(r.m_Type0) == null)
                    AddComponent(go, r.m_Type0);
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(go.transform is RectTransform))
                    UseRectTransform(go);
                return go.transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            go.components.Add(c);
            Reconcile(go);
            return c;
        }

        static void UseRectTransform(GameObject go)
        {
            Transform old = go.transform;
            var rt = new RectTransform();
            rt.gameObject = go;
            rt.m_LocalPosition = old.m_LocalPosition;
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            rt.parentTransform = old.parentTransform;
            if (rt.parentTransform != null)
                rt.parentTransform.children[rt.parentTransform.children.IndexOf(old)] = rt;
            rt.children.AddRange(old.children);
            foreach (var child in rt.children)
                child.parentTransform = rt;
            go.components[0] = rt;
            old.destroyed = true;
        }

        /// <summary>
        /// Brings the scripts of an object and its children in line with its state: Awake then
        /// OnEnable once it is live (active, in the scene, not being built), OnDisable and the end
        /// of its coroutines once it is not.
        /// </summary>
        internal static void Reconcile(GameObject go)
        {
            if ((object)go == null || go.destroyed)
                return;
            bool live = !go.isPrefab && go.activeInHierarchy;
            if (live && deferring > 0)
                return;
            foreach (var c in go.components.ToArray())
            {
                if (c.destroyed)
                    continue;
                var b = c as Behaviour;
                if (!live || !go.activeInHierarchy)
                {
                    if (b != null && b.notifiedEnabled)
                    {
                        b.notifiedEnabled = false;
                        Send(c, "OnDisable");
                    }
                    StopCoroutines(c);
                    continue;
                }
                if (!c.awoken)
                {
                    c.awoken = true;
                    if (c is MonoBehaviour)
                        Send(c, "Awake");
                }
                if (b == null || c.destroyed || !go.activeInHierarchy)
                    continue;
                if (b.enabled && !b.notifiedEnabled)
                {
                    b.notifiedEnabled = true;
                    Send(c, "OnEnable");
                }
                else if (!b.enabled && b.notifiedEnabled)
                {
                    b.notifiedEnabled = false;
                    Send(c, "OnDisable");
                }
            }
            foreach (var child in go.transform.children.ToArray())
                Reconcile(child.gameObject);
        }

        static bool Live(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.awoken && mb.enabled && !mb.gameObject.isPrefab && mb.gameObject.activeInHierarchy;
        }

        static List<MonoBehaviour> LiveBehaviours()
        {
            var found = new List<MonoBehaviour>();
            foreach (var go in objects.ToArray())
                if (!go.destroyed && !go.isPrefab && go.activeInHierarchy)
                    foreach (var c in go.components)
                    {
                        var mb = c as MonoBehaviour;
                        if (mb != null && Live(mb))
                            found.Add(mb);
                    }
            return found;
        }

        /// <summary>Sends a message to every live script, as the app's pause and quit do.</summary>
        internal static void Broadcast(string name, params object[] args)
        {
            foreach (var mb in LiveBehaviours())
                if (Live(mb))
                    Send(mb, name, args);
        }

        static void Tick(string name)
        {
            foreach (var mb in LiveBehaviours())
                if (mb.started && Live(mb))
                    Send(mb, name);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more || co.done)
            {
                co.done = true;
                coroutines.Remove(co);
                return;
            }
            object y = co.routine.Current;
            co.waitingOn = y;
            co.yieldedFrame = frame;
            if (y is WaitForSeconds)
                co.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
            else if (y is IEnumerator)
                co.waitingOn = StartCoroutine(co.owner, (IEnumerator)y);
        }

        static bool Ready(Coroutine co)
        {
            if (co.yieldedFrame >= frame)
                return false;
            object w = co.waitingOn;
            if (w is WaitForSeconds)
                return Time.time >= co.resumeAt;
            if (w is AsyncOperation)
                return ((AsyncOperation)w).isDone;
            if (w is WWW)
                return ((WWW)w).isDone;
            if (w is Coroutine)
                return ((Coroutine)w).done;
            return true;
        }

        static void RunCoroutines()
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done)
                    continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                    StopCoroutines(co.owner);
                else if (Ready(co))
                    Step(co);
            }
        }

        static void StopCoroutines(Component owner)
        {
            foreach (var co in coroutines.ToArray())
                if (co.owner == (object)owner)
                {
                    co.done = true;
                    coroutines.Remove(co);
                }
        }

        // ---- copies ----

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone;
            deferring++;
            try
            {
                clone = CloneTree(source, null, map);
                clone.name = source.name + "(Clone)";
                foreach (var pair in map)
                    if (pair.Key is Component)
                        CopyFields(pair.Key, pair.Value, map);
                if (position.HasValue)
                {
                    clone.transform.position = position.Value;
                    clone.transform.rotation = rotation.Value;
                }
            }
            finally
            {
                deferring--;
            }
            Reconcile(clone);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name);
            go.tag = source.tag;
            go.active = source.active;
            if (source.transform is RectTransform)
                UseRectTransform(go);
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.parentTransform = parent;
            if (parent != null)
                parent.children.Add(go.transform);
            for (int i = 1; i < source.components.Count; i++)
            {
                var c = (Component)Activator.CreateInstance(source.components[i].GetType(), true);
                c.gameObject = go;
                go.components.Add(c);
                map[source.components[i]] = c;
            }
            foreach (var child in source.transform.children)
                CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        /// <summary>
        /// Copies what the engine serializes: public and [SerializeField] fields of serializable
        /// types. Everything else stays as the constructor left it.
        /// </summary>
        static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            for (Type t = source.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))
                        f.SetValue(target, CopyValue(f.GetValue(source), f.FieldType, map));
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            if (t.IsArray)
                return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return Serializable(t.GetGenericArguments()[0]);
            return (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Delegate).IsAssignableFrom(t)
                && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        static object CopyValue(object value, Type type, Dictionary<object, object> map)
        {
            if (value == null)
                return null;
            object mapped;
            if (value is Object)
                return map.TryGetValue(value, out mapped) ? mapped : value;
            if (type.IsArray)
            {
                var source = (Array)value;
                Type e = type.GetElementType();
                Array copy = Array.CreateInstance(e, source.Length);
                for (int i = 0; i < source.Length; i++)
                    copy.SetValue(CopyValue(source.GetValue(i), e, map), i);
                return copy;
            }
            if (value is IList)
            {
                Type e = type.GetGenericArguments()[0];
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value)
                    copy.Add(CopyValue(item, e, map));
                return copy;
            }
            if (type.IsClass && type != typeof(string))
            {
                object copy = Activator.CreateInstance(value.GetType(), true);
                CopyFields(value, copy, map);
                if (value is Events.UnityEvent)
                    foreach (var call in ((Events.UnityEvent)value).listeners)
                        if (call.Target is Object)
                            ((Events.UnityEvent)copy).listeners.Add((Events.UnityAction)Delegate.CreateDelegate(typeof(Events.UnityAction),
                                map.TryGetValue(call.Target, out mapped) ? mapped : call.Target, call.Method));
                return copy;
            }
            return value;
        }

        // ---- destruction ----

        internal static void Destroy(Object obj, bool now)
        {
            if (obj == null)
                return;
            if (!now)
            {
                if (!destroyQueue.Contains(obj))
                    destroyQueue.Add(obj);
                return;
            }
            if (obj is GameObject)
            {
                var go = (GameObject)obj;
                DestroyTree(go);
                if (go.transform.parentTransform != null)
                    go.transform.parentTransform.children.Remove(go.transform);
            }
            else if (obj is Transform)
                Debug.LogError("Destroying the transform component is not permitted.");
            else if (obj is Component)
            {
                var c = (Component)obj;
                Finish(c);
                c.owner.components.Remove(c);
            }
            else
                obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                Finish(c);
            foreach (var child in go.transform.children.ToArray())
                DestroyTree(child.gameObject);
            go.destroyed = true;
            objects.Remove(go);
        }

        static void Finish(Component c)
        {
            if (c.destroyed)
                return;
            var b = c as Behaviour;
            if (b != null && b.notifiedEnabled)
            {
                b.notifiedEnabled = false;
                Send(c, "OnDisable");
            }
            if (c.awoken && c is MonoBehaviour)
                Send(c, "OnDestroy");
            StopCoroutines(c);
            c.destroyed = true;
        }

        // ---- scenes and the frame ----

        internal static void RequestScene(string name, AsyncOperation operation)
        {
            pendingScene = name;
            pendingOperation = operation;
            pendingFrame = operation == null ? frame : frame + 1;
        }

        static void SwitchScene(string name)
        {
            Action builder;
            if (!builders.TryGetValue(name, out builder))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: no builder is registered for it.");
                return;
            }
            foreach (var go in SceneObjects())
                if (go.transform.parent == null)
                    Destroy(go, true);
            sceneName = name;
            deferring++;
            try
            {
                builder();
            }
            finally
            {
                deferring--;
            }
            foreach (var go in SceneObjects())
                if (go.transform.parent == null)
                    Reconcile(go);
        }

        internal static void Frame(float deltaTime)
        {
            frame++;
            Time.Advance(deltaTime);
            Input.BeginFrame();
            foreach (var item in later.ToArray())
                if (item.Key <= frame)
                {
                    later.Remove(item);
                    item.Value();
                }
            for (var fresh = StartPending(); fresh.Count > 0; fresh = StartPending())
                foreach (var mb in fresh)
                    if (!mb.started && Live(mb))
                    {
                        mb.started = true;
                        Send(mb, "Start");
                    }
            if (Time.timeScale > 0)
                Tick("FixedUpdate");
            Tick("Update");
            RunCoroutines();
            Tick("LateUpdate");
            Graphics.blits.Clear();
            foreach (var cam in Camera.Live())
                Render(cam);
            GUI.labels.Clear();
            Tick("OnGUI");
            while (destroyQueue.Count > 0)
            {
                Object obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                Destroy(obj, true);
            }
            if (pendingScene != null && pendingOperation != null && !pendingOperation.isDone)
                pendingOperation.Finish();
            if (pendingScene != null && pendingFrame <= frame)
            {
                string name = pendingScene;
                pendingScene = null;
                SwitchScene(name);
            }
        }

        static List<MonoBehaviour> StartPending()
        {
            return LiveBehaviours().FindAll(mb => !mb.started);
        }

        /// <summary>Sends OnPostRender and OnRenderImage to the scripts on the camera's object.</summary>
        internal static void Render(Camera cam)
        {
            var source = new RenderTexture((int)cam.pixelRect.width, (int)cam.pixelRect.height, 24);
            foreach (var c in cam.gameObject.components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null || !Live(mb))
                    continue;
                Send(mb, "OnPostRender");
                Send(mb, "OnRenderImage", source, cam.targetTexture);
            }
        }

        /// <summary>Forgets all a process holds, as a restart of the app would.</summary>
        internal static void Reset()
        {
            foreach (var go in objects)
            {
                go.destroyed = true;
                foreach (var c in go.components)
                    c.destroyed = true;
            }
            objects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            later.Clear();
            pendingScene = null;
            sceneName = "";
        }
    }
}
