// The engine's part that the host and the tests drive: it loads a scene (sets the active scene,
// lets the caller build it with every field assigned, then sends Awake and OnEnable object by object
// in load order), runs frames (Start, Update, coroutines, then the end-of-frame destroys), sends
// the application messages and unloads everything. Messages are found by name on a script's class
// and its base classes, private ones included, as Unity finds them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static List<GameObject> loadOrder;
        static int suspended;
        static bool paused, wasPaused;

        /// <summary>Unity logs an exception thrown by a script and goes on; tests set this to fail instead.</summary>
        public static bool RethrowErrors;

        /// <summary>Where PlayerPrefs keeps its file, one per scene.</summary>
        public static string PrefsFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "player-prefs");

        sealed class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int readyFrame;
            public float readyTime;
        }

        #region Scene
        public static void LoadScene(string sceneName, Action build)
        {
            Unload();
            SceneManagement.SceneManager.active = new SceneManagement.Scene(sceneName);
            loadOrder = new List<GameObject>();
            suspended++;
            List<GameObject> order = loadOrder;
            try
            {
                build();
            }
            finally
            {
                suspended--;
                loadOrder = null;
            }
            foreach (GameObject go in order)
            {
                foreach (Component c in go.components)
                    Deserialize(c);
            }
            foreach (GameObject go in order)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is Behaviour b)
                        Refresh(b);
                }
            }
        }

        /// <summary>
        /// What Unity's deserialization leaves in a script's serialized fields that the scene didn't
        /// set: empty strings, arrays and lists, and UnityEvents with no listeners. References to
        /// objects stay null, as do fields of classes that are not serializable.
        /// </summary>
        static void Deserialize(Component component)
        {
            // Any other class-typed field stays null here, including fields of a [Serializable]
            // class and UnityEvent subclasses, while Unity's deserializer creates an instance for
            // each of them.
            for (Type t = component.GetType(); t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((!f.IsPublic && !f.IsDefined(typeof(SerializeField))) || f.GetValue(component) != null)
                        continue;
                    Type type = f.FieldType;
                    if (type == typeof(string))
                        f.SetValue(component, string.Empty);
                    else if (type == typeof(Events.UnityEvent))
                        f.SetValue(component, new Events.UnityEvent());
                    else if (type.IsArray && !type.GetElementType().IsInterface)
                        f.SetValue(component, Array.CreateInstance(type.GetElementType(), 0));
                    else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && !type.GetGenericArguments()[0].IsInterface)
                        f.SetValue(component, Activator.CreateInstance(type));
                }
            }
        }

        /// <summary>Takes a built object out of the scene, as a prefab: it gets no messages until instantiated.</summary>
        public static void KeepOutOfScene(GameObject prefab)
        {
            prefab.isPrefab = true;
            roots.Remove(prefab);
        }

        public static void Unload()
        {
            foreach (GameObject go in roots.ToArray())
                DestroyNow(go);
            roots.Clear();
            routines.Clear();
            destroyQueue.Clear();
            Input.pressed.Clear();
            paused = wasPaused = false;
        }

        internal static void Register(GameObject go)
        {
            roots.Add(go);
            if (loadOrder != null)
                loadOrder.Add(go);
        }

        internal static void AddRoot(GameObject go)
        {
            if (!go.isPrefab && !go.destroyed && !roots.Contains(go))
                roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go)
        {
            roots.Remove(go);
        }

        internal static List<Transform> RootTransforms()
        {
            return roots.ConvertAll(go => go.transform);
        }

        static void Walk(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.children)
                Walk(child.gameObject, into);
        }

        static List<Behaviour> Behaviours(IEnumerable<GameObject> from)
        {
            var objects = new List<GameObject>();
            foreach (GameObject go in from)
                Walk(go, objects);
            var found = new List<Behaviour>();
            foreach (GameObject go in objects)
            {
                foreach (Component c in go.components)
                {
                    if (c is Behaviour b)
                        found.Add(b);
                }
            }
            return found;
        }

        internal static T Find<T>() where T : Object
        {
            var objects = new List<GameObject>();
            foreach (GameObject go in roots)
                Walk(go, objects);
            foreach (GameObject go in objects)
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component c in go.components)
                {
                    if (c is T found && !c.destroyed)
                        return found;
                }
            }
            return null;
        }
        #endregion

        #region Messages
        internal static void Send(Behaviour target, string name, params object[] args)
        {
            var key = (target.GetType(), name);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = target.GetType(); t != null && method == null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && m.GetParameters().Length == args.Length)
                        {
                            method = m;
                            break;
                        }
                    }
                }
                messages[key] = method;
            }
            if (method == null)
                return;
            try
            {
                object result = method.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour mono)
                    StartCoroutine(mono, routine);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        static void Report(Exception e)
        {
            if (RethrowErrors)
                ExceptionDispatchInfo.Capture(e).Throw();
            Debug.LogException(e);
        }

        /// <summary>Sends Awake when the object first becomes active, then OnEnable or OnDisable as its state changes.</summary>
        internal static void Refresh(Behaviour b)
        {
            if (suspended > 0 || b.destroyed)
                return;
            bool active = b.gameObject.activeInHierarchy;
            if (active && !b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            bool shouldRun = active && b.isEnabled && b.awoken && !b.destroyed;
            if (shouldRun != b.enabledState)
            {
                b.enabledState = shouldRun;
                Send(b, shouldRun ? "OnEnable" : "OnDisable");
            }
        }

        internal static void ActivationChanged(GameObject go)
        {
            foreach (Behaviour b in Behaviours(new[] { go }))
                Refresh(b);
        }

        /// <summary>Sends OnApplicationFocus, OnApplicationPause (with their flag) or OnApplicationQuit to every script, as the device does.</summary>
        public static void SendApplicationMessage(string name, params object[] args)
        {
            if (name == "OnApplicationPause")
            {
                paused = (bool)args[0];
                wasPaused |= paused;
            }
            foreach (Behaviour b in Behaviours(roots.ToArray()))
            {
                if (b.awoken && !b.destroyed && b.gameObject.activeInHierarchy)
                    Send(b, name, args);
            }
            PlayerPrefs.Save();
        }
        #endregion

        #region Frames
        public static void PressKey(KeyCode key)
        {
            Input.pressed.Add(key);
        }

        public static void SetScreen(int width, int height, ScreenOrientation orientation)
        {
            Screen.width = width;
            Screen.height = height;
            Screen.orientation = orientation;
        }

        /// <summary>
        /// Start for scripts not yet started, Update, coroutines, then the destroys of this frame.
        /// No frame runs while the application is paused; the first after it lasts at most
        /// Time.maximumDeltaTime.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            if (paused)
                return;
            // Unity caps Time.deltaTime at Time.maximumDeltaTime on every frame; here the cap
            // applies only to the first frame after a pause, so a long deltaTime passed at any
            // other time is used in full.
            if (wasPaused)
                deltaTime = Math.Min(deltaTime, Time.maximumDeltaTime);
            wasPaused = false;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;
            List<Behaviour> scripts = Behaviours(roots.ToArray());
            foreach (Behaviour b in scripts)
            {
                if (b.enabledState && !b.started && !b.destroyed)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            foreach (Behaviour b in scripts)
            {
                if (b.enabledState && b.started && !b.destroyed)
                    Send(b, "Update");
            }
            foreach (Routine r in routines.ToArray())
            {
                if (!routines.Contains(r))
                    continue;
                if (r.owner == null || !r.owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(r);
                    continue;
                }
                if (Time.frameCount >= r.readyFrame && Time.time + 1e-4f >= r.readyTime && !Step(r))
                    routines.Remove(r);
            }
            // No LateUpdate or FixedUpdate is ever sent here, unlike Unity, which sends LateUpdate
            // each frame after Update and coroutines, and FixedUpdate on its fixed timestep.
            Input.pressed.Clear();
            FlushDestroyed();
        }

        /// <summary>True while a tween runs or a coroutine waits.</summary>
        public static bool IsBusy
        {
            get
            {
                if (routines.Count > 0)
                    return true;
                foreach (Behaviour b in Behaviours(roots.ToArray()))
                {
                    if (b is iTween tween && tween.isRunning && b.enabledState)
                        return true;
                }
                return false;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            if (Step(routine))
                routines.Add(routine);
            return new Coroutine();
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            routines.RemoveAll(r => r.owner == owner && r.body == body);
        }

        static bool Step(Routine r)
        {
            try
            {
                if (!r.body.MoveNext())
                    return false;
            }
            catch (Exception e)
            {
                Report(e);
                return false;
            }
            r.readyFrame = Time.frameCount + 1;
            // Only WaitForSeconds is told apart: any other yielded value, including a nested
            // coroutine or WaitForEndOfFrame, resumes on the next frame, whereas Unity waits for a
            // yielded coroutine to finish and resumes WaitForEndOfFrame late in the same frame.
            r.readyTime = r.body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
            return true;
        }
        #endregion

        #region Destroy and Instantiate
        internal static void Destroy(Object obj)
        {
            if (obj == null || obj.pendingDestroy)
                return;
            obj.pendingDestroy = true;
            destroyQueue.Add(obj);
        }

        static void FlushDestroyed()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object obj in batch)
                    DestroyNow(obj);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is GameObject go)
            {
                var objects = new List<GameObject>();
                Walk(go, objects);
                List<Behaviour> scripts = Behaviours(new[] { go });
                foreach (Behaviour b in scripts)
                {
                    if (b.enabledState)
                    {
                        b.enabledState = false;
                        Send(b, "OnDisable");
                    }
                }
                foreach (Behaviour b in scripts)
                {
                    if (b.awoken)
                        Send(b, "OnDestroy");
                }
                if (ReferenceEquals(go.transform.parentTransform, null))
                    roots.Remove(go);
                else
                    go.transform.parentTransform.children.Remove(go.transform);
                foreach (GameObject o in objects)
                {
                    o.destroyed = true;
                    foreach (Component c in o.components)
                        c.destroyed = true;
                }
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b)
                {
                    if (b.enabledState)
                    {
                        b.enabledState = false;
                        Send(b, "OnDisable");
                    }
                    if (b.awoken)
                        Send(b, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        /// <summary>
        /// Copies a GameObject tree; every field that refers into the copied tree is pointed at the
        /// copy, as Unity does with prefabs. The copy is placed at the world position and rotation
        /// under the parent, then gets Awake and OnEnable.
        /// </summary>
        internal static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var copies = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            suspended++;
            GameObject copy;
            try
            {
                copy = CloneTree(source, copies, pairs);
                copy.name = source.name + "(Clone)";
                foreach ((Component from, Component to) in pairs)
                    CopyFields(from, to, copies);
                copy.transform.SetParent(parent, false);
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            }
            finally
            {
                suspended--;
            }
            ActivationChanged(copy);
            return (T)copies[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> copies, List<(Component, Component)> pairs)
        {
            var copy = new GameObject(source.name);
            copy.active = source.active;
            copies[source] = copy;
            Transform from = source.transform, to = copy.transform;
            copies[from] = to;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            ((RectTransform)to).sizeDelta = ((RectTransform)from).sizeDelta;
            for (int i = 1; i < source.components.Count; i++)
            {
                Component original = source.components[i];
                var component = (Component)Activator.CreateInstance(original.GetType(), true);
                copy.Attach(component);
                copies[original] = component;
                pairs.Add((original, component));
                if (original is Behaviour b)
                    ((Behaviour)component).isEnabled = b.isEnabled;
            }
            foreach (Transform child in from.children)
                CloneTree(child.gameObject, copies, pairs).transform.SetParent(to, false);
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> copies)
        {
            for (Type t = from.GetType(); t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                // Every instance field is copied, including private and non-serialized ones,
                // whereas Unity's Instantiate copies only serialized fields and leaves the rest as
                // the script's constructor set them.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(to, Remap(f.GetValue(from), copies));
            }
        }

        static object Remap(object value, Dictionary<Object, Object> copies)
        {
            if (value is Object obj)
                return copies.TryGetValue(obj, out Object copy) ? copy : obj;
            if (value is Array array)
            {
                var copied = (Array)array.Clone();
                for (int i = 0; i < copied.Length; i++)
                    copied.SetValue(Remap(array.GetValue(i), copies), i);
                return copied;
            }
            // Lists and instances of serializable classes are not copied here, so the copy shares
            // the original's object and a change made through one shows in the other, whereas
            // Unity gives the copy its own.
            return value;
        }
        #endregion
    }
}
