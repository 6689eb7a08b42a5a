// Part of the Unity stand-in, not Unity's code: the host driver (scenes, templates, input, the frame loop and its lifecycle messages).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        // INFO :: world state

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<MonoBehaviour> pendingWake = new List<MonoBehaviour>();
        private static readonly List<string> sceneNames = new List<string>();
        private static readonly Dictionary<string, Action> sceneBuilds = new Dictionary<string, Action>();
        private static readonly List<PendingLoad> pendingLoads = new List<PendingLoad>();
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messageCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        private static readonly List<string> labels = new List<string>();
        private static readonly List<string> log = new List<string>();
        private static int buildDepth;
        private static int wakeNow;
        private static bool inFrame;

        private class PendingLoad
        {
            public string Name;
            public bool Additive;
            public AsyncOperation Operation;
        }

        // Awake/OnEnable wait while a scene is being built, and while host code (not a frame) creates objects:
        // they run when the build returns, or at the start of the next Step.
        private static bool Deferred
        {
            get { return wakeNow == 0 && (buildDepth > 0 || !inFrame); }
        }

        // INFO :: settings the game reads

        public static RuntimePlatform Platform { get; set; }
        public static bool IsEditor { get; set; }
        public static string PersistentDataPath { get; set; }
        public static string StreamingAssetsPath { get; set; }
        public static IList<string> Labels { get { return labels; } }
        public static IList<string> Log { get { return log; } }
        public static bool QuitRequested { get; set; }

        static Host()
        {
            Reset();
        }

        // Drops every object, scene, template, input, time and setting: a fresh world. PlayerPrefs stay in their file (see ClearPrefs).
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            pendingWake.Clear();
            sceneNames.Clear();
            sceneBuilds.Clear();
            pendingLoads.Clear();
            labels.Clear();
            log.Clear();
            buildDepth = 0;
            wakeNow = 0;
            inFrame = false;
            QuitRequested = false;
            Platform = RuntimePlatform.Android;
            IsEditor = false;
            string data = Environment.GetEnvironmentVariable("UNITY_STANDIN_DATA");
            if (string.IsNullOrEmpty(data))
            {
                data = Path.Combine(Path.GetTempPath(), "unity-standin");
            }
            PersistentDataPath = Path.Combine(data, "persistent");
            StreamingAssetsPath = Path.Combine(data, "StreamingAssets");
            Time.Reset();
            Application.Reset();
            Input.Reset();
            Screen.Reset();
            PlayerPrefs.Reset();
            Physics.Reset();
            LightmapSettings.Reset();
            AudioListener.volume = 1f;
        }

        // Deletes the saved PlayerPrefs file under PersistentDataPath and forgets the loaded values.
        public static void ClearPrefs()
        {
            PlayerPrefs.Clear();
        }

        // INFO :: scenes and templates

        public static void RegisterScene(string name, Action build)
        {
            if (!sceneBuilds.ContainsKey(name))
            {
                sceneNames.Add(name);
            }
            sceneBuilds[name] = build;
        }

        public static void LoadScene(string name)
        {
            LoadLevelNow(name, false);
        }

        public static void MarkTemplate(GameObject go)
        {
            go.transform.SetParentRaw(null);
            go.template = true;
        }

        public static TextAsset MakeTextAsset(string name, string text)
        {
            return new TextAsset(name, text);
        }

        internal static int SceneIndex(string name)
        {
            return sceneNames.IndexOf(name);
        }

        internal static void QueueLoad(string name, bool additive, AsyncOperation operation)
        {
            pendingLoads.Add(new PendingLoad { Name = name, Additive = additive, Operation = operation });
        }

        private static bool LoadLevelNow(string name, bool additive)
        {
            Action build;
            if (name == null || !sceneBuilds.TryGetValue(name, out build))
            {
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                return false;
            }
            int index = SceneIndex(name);
            if (!additive)
            {
                foreach (GameObject go in objects.ToArray())
                {
                    if (!go.destroyed && go.transform.parentTransform == null && !go.template && !go.dontDestroyOnLoad)
                    {
                        DestroyNow(go);
                    }
                }
                Application.loadedLevelName = name;
            }
            buildDepth++;
            try
            {
                build();
            }
            catch (Exception e)
            {
                LogException(e);
            }
            finally
            {
                buildDepth--;
            }
            FlushWakes();
            if (!additive)
            {
                Time.timeSinceLevelLoad = 0f;
                foreach (MonoBehaviour b in behaviours.ToArray())
                {
                    if (!b.destroyed && b.awoken && b.owner.activeInHierarchy && !b.owner.IsTemplate)
                    {
                        Send(b, "OnLevelWasLoaded", index);
                    }
                }
            }
            return true;
        }

        // INFO :: input for the next frames

        public static void SetKey(KeyCode key, bool held)
        {
            Input.SetKey(key, held);
        }

        public static void PressKey(KeyCode key)
        {
            Input.PressKey(key);
        }

        public static void SetButton(string name, bool held)
        {
            Input.SetButton(name, held);
        }

        public static void SetMouse(bool held, Vector3 position)
        {
            Input.SetMouse(held, position);
        }

        public static void SetTouches(params Touch[] touches)
        {
            Input.SetTouches(touches);
        }

        public static void SetAcceleration(Vector3 a)
        {
            Input.acceleration = a;
        }

        public static void SetGyroAttitude(Quaternion q)
        {
            Input.gyro.attitudeValue = q;
        }

        public static void SetScreen(int width, int height, float dpi)
        {
            Screen.width = width;
            Screen.height = height;
            Screen.dpi = dpi;
        }

        // INFO :: frames

        public static void Run(float seconds, float frame = 1f / 30f)
        {
            double elapsed = 0;
            while (elapsed < seconds - 1e-6 && !QuitRequested)
            {
                Step(frame);
                elapsed += frame;
            }
        }

        public static void Step(float seconds = 1f / 30f)
        {
            inFrame = true;
            try
            {
                FlushWakes();
                bool mouseWentDown = Input.BeginFrame();
                Time.BeginFrame(seconds);

                RunStarts();
                Time.fixedAccumulator += Time.deltaTime;
                float frameDelta = Time.deltaTime;
                while (Time.fixedAccumulator >= Time.fixedDeltaTime - 1e-6f && Time.fixedDeltaTime > 0f)
                {
                    Time.fixedAccumulator -= Time.fixedDeltaTime;
                    Time.deltaTime = Time.fixedDeltaTime;
                    try
                    {
                        Physics.Simulate(Time.fixedDeltaTime);
                    }
                    catch (Exception e)
                    {
                        LogException(e);
                    }
                    Broadcast("FixedUpdate");
                }
                Time.deltaTime = frameDelta;

                if (mouseWentDown)
                {
                    try
                    {
                        Physics.SendMouseDown(Input.mousePosition);
                    }
                    catch (Exception e)
                    {
                        LogException(e);
                    }
                }

                RunStarts();
                Broadcast("Update");
                StepCoroutines();
                Broadcast("LateUpdate");
                labels.Clear();
                // OnGUI runs once per Step here, after the previous frame's labels are cleared,
                // while Unity calls OnGUI several times per frame, once for each GUI event such as
                // layout and repaint.
                Broadcast("OnGUI");

                FlushDestroyQueue();
                RunPendingLoads();
                objects.RemoveAll(g => g.destroyed);
                behaviours.RemoveAll(b => b.destroyed);
            }
            finally
            {
                inFrame = false;
            }
        }

        private static void RunStarts()
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.started && IsRunning(b))
                {
                    b.started = true;
                    Send(b, "Start", null);
                }
            }
        }

        private static bool IsRunning(MonoBehaviour b)
        {
            return !b.destroyed && b.awoken && b.enabledField && b.owner.activeInHierarchy && !b.owner.IsTemplate;
        }

        private static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in behaviours.FindAll(running => running.started && IsRunning(running)))
            {
                if (IsRunning(b))
                {
                    MethodInfo method = FindMessage(b.GetType(), message);
                    if (method != null)
                    {
                        Invoke(b, method, null);
                    }
                }
            }
        }

        private static void FlushDestroyQueue()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] queue = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in queue)
                {
                    DestroyNow(o);
                }
            }
        }

        private static void RunPendingLoads()
        {
            // a load asked for by a scene that is loading now waits for the next frame, as in Unity
            for (int count = pendingLoads.Count; count > 0; count--)
            {
                PendingLoad load = pendingLoads[0];
                pendingLoads.RemoveAt(0);
                LoadLevelNow(load.Name, load.Additive);
                if (load.Operation != null)
                {
                    load.Operation.done = true;
                }
                FlushDestroyQueue();
            }
        }

        // INFO :: lifecycle

        internal static void RequestWake(MonoBehaviour b)
        {
            if (Deferred)
            {
                if (!pendingWake.Contains(b))
                {
                    pendingWake.Add(b);
                }
            }
            else
            {
                Wake(b);
            }
        }

        private static void FlushWakes()
        {
            wakeNow++;
            try
            {
                while (pendingWake.Count > 0)
                {
                    MonoBehaviour[] pending = pendingWake.ToArray();
                    pendingWake.Clear();
                    foreach (MonoBehaviour b in pending)
                    {
                        Wake(b);
                    }
                }
            }
            finally
            {
                wakeNow--;
            }
        }

        private static void Wake(MonoBehaviour b)
        {
            if (b.destroyed || b.awoken || !b.owner.activeInHierarchy || b.owner.IsTemplate)
            {
                return;
            }
            b.awoken = true;
            Send(b, "Awake", null);
            if (!b.destroyed && b.enabledField && !b.enableSent && b.owner.activeInHierarchy)
            {
                b.enableSent = true;
                Send(b, "OnEnable", null);
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            MonoBehaviour b = behaviour as MonoBehaviour;
            if (b == null || !b.awoken || !b.owner.activeInHierarchy || b.owner.IsTemplate)
            {
                return;
            }
            if (b.enabledField && !b.enableSent)
            {
                b.enableSent = true;
                Send(b, "OnEnable", null);
            }
            else if (!b.enabledField && b.enableSent)
            {
                b.enableSent = false;
                Send(b, "OnDisable", null);
            }
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.activeSelfField == value)
            {
                return;
            }
            bool wasActive = go.activeInHierarchy;
            go.activeSelfField = value;
            if (wasActive == go.activeInHierarchy || go.IsTemplate)
            {
                return;
            }
            List<MonoBehaviour> hierarchy = new List<MonoBehaviour>();
            CollectBehaviours(go, hierarchy);
            foreach (MonoBehaviour b in hierarchy)
            {
                if (b.destroyed)
                {
                    continue;
                }
                if (!value)
                {
                    StopCoroutines(b);
                    if (b.enableSent)
                    {
                        b.enableSent = false;
                        Send(b, "OnDisable", null);
                    }
                }
                else if (b.owner.activeInHierarchy)
                {
                    if (!b.awoken)
                    {
                        RequestWake(b);
                    }
                    else if (b.enabledField && !b.enableSent)
                    {
                        b.enableSent = true;
                        Send(b, "OnEnable", null);
                    }
                }
            }
        }

        private static void CollectBehaviours(GameObject go, List<MonoBehaviour> found)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null)
                {
                    found.Add(b);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                CollectBehaviours(child.gameObject, found);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (Object.IsNull(o))
            {
                return;
            }
            GameObject go = o as GameObject;
            if (go != null)
            {
                List<MonoBehaviour> hierarchy = new List<MonoBehaviour>();
                CollectBehaviours(go, hierarchy);
                foreach (MonoBehaviour b in hierarchy)
                {
                    if (b.enableSent && !b.destroyed)
                    {
                        b.enableSent = false;
                        Send(b, "OnDisable", null);
                    }
                }
                foreach (MonoBehaviour b in hierarchy)
                {
                    StopCoroutines(b);
                    if (b.awoken && !b.destroyed)
                    {
                        Send(b, "OnDestroy", null);
                    }
                }
                MarkDestroyed(go);
                go.transform.SetParentRaw(null);
                return;
            }
            if (o is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + o.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                return;
            }
            Component component = o as Component;
            if (component != null)
            {
                MonoBehaviour b = component as MonoBehaviour;
                if (b != null)
                {
                    if (b.enableSent)
                    {
                        b.enableSent = false;
                        Send(b, "OnDisable", null);
                    }
                    StopCoroutines(b);
                    if (b.awoken)
                    {
                        Send(b, "OnDestroy", null);
                    }
                }
                component.destroyed = true;
                component.owner.components.Remove(component);
                return;
            }
            o.destroyed = true;
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
            }
            foreach (Transform child in go.transform.children)
            {
                MarkDestroyed(child.gameObject);
            }
        }

        // INFO :: messages

        internal static MethodInfo FindMessage(Type type, string name)
        {
            Dictionary<string, MethodInfo> methods;
            if (!messageCache.TryGetValue(type, out methods))
            {
                methods = new Dictionary<string, MethodInfo>();
                messageCache[type] = methods;
            }
            MethodInfo found;
            if (methods.TryGetValue(name, out found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && !m.IsAbstract && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
                    {
                        found = m;
                        break;
                    }
                }
            }
            methods[name] = found;
            return found;
        }

        private static void Send(MonoBehaviour b, string message, object value)
        {
            MethodInfo method = FindMessage(b.GetType(), message);
            if (method != null)
            {
                Invoke(b, method, value);
            }
        }

        // Calls a message with the value if it takes one parameter; a returned IEnumerator runs as a coroutine.
        internal static object Invoke(MonoBehaviour b, MethodInfo method, object value, bool startCoroutine = true)
        {
            if (method == null)
            {
                return null;
            }
            object result;
            try
            {
                ParameterInfo[] parameters = method.GetParameters();
                object[] args = null;
                if (parameters.Length == 1)
                {
                    Type parameterType = parameters[0].ParameterType;
                    object arg = value;
                    if (arg != null && !parameterType.IsInstanceOfType(arg))
                    {
                        arg = Convert.ChangeType(arg, parameterType);
                    }
                    if (arg == null && parameterType.IsValueType)
                    {
                        arg = Activator.CreateInstance(parameterType);
                    }
                    args = new[] { arg };
                }
                result = method.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException ?? e);
                return null;
            }
            catch (Exception e)
            {
                LogException(e);
                return null;
            }
            IEnumerator routine = result as IEnumerator;
            if (routine != null && startCoroutine)
            {
                // Start, OnTriggerEnter, ... written as coroutines
                StartCoroutine(b, routine);
                return null;
            }
            return result;
        }

        internal static void SendQuit()
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.destroyed && b.awoken && b.owner.activeInHierarchy && !b.owner.IsTemplate)
                {
                    Send(b, "OnApplicationQuit", null);
                }
            }
        }

        internal static void SendMessage(GameObject go, string methodName, object value)
        {
            if (!go.destroyed && go.activeInHierarchy && !go.IsTemplate)
            {
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    // Disabled behaviours are skipped here, unlike Unity, whose SendMessage also
                    // reaches disabled scripts on an active object.
                    if (b == null || b.destroyed || !b.enabledField)
                    {
                        continue;
                    }
                    Invoke(b, FindMessage(b.GetType(), methodName), value);
                }
            }
        }

        internal static void LogException(Exception e)
        {
            string where = "";
            if (e.StackTrace != null)
            {
                string[] lines = e.StackTrace.Split('\n');
                where = " (" + lines[0].Trim() + ")";
            }
            Debug.LogError(e.GetType().Name + ": " + e.Message + where);
        }

        // INFO :: coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null || owner.destroyed)
            {
                return null;
            }
            if (!owner.owner.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        // All of the owner's coroutines, or only the one running the given routine.
        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine = null)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (ReferenceEquals(c.owner, owner) && (routine == null || ReferenceEquals(c.routine, routine)))
                {
                    c.done = true;
                    coroutines.Remove(c);
                }
            }
        }

        private static void Advance(Coroutine c)
        {
            object current;
            try
            {
                if (!c.routine.MoveNext())
                {
                    Finish(c);
                    return;
                }
                current = c.routine.Current;
            }
            catch (Exception e)
            {
                LogException(e);
                Finish(c);
                return;
            }
            if (c.done)
            {
                return;
            }
            IEnumerator nested = current as IEnumerator;
            if (nested != null)
            {
                current = StartCoroutine(c.owner, nested);
            }
            c.waitingFor = current;
            c.waitFrame = Time.frameCount;
            WaitForSeconds wait = current as WaitForSeconds;
            if (wait != null)
            {
                c.waitUntil = Time.timeValue + wait.seconds;
            }
        }

        private static void Finish(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
        }

        private static bool IsReady(Coroutine c)
        {
            if (Time.frameCount <= c.waitFrame)
            {
                return false;
            }
            object wait = c.waitingFor;
            if (wait is WaitForSeconds)
            {
                return Time.timeValue >= c.waitUntil - 1e-5;
            }
            if (wait is AsyncOperation)
            {
                return ((AsyncOperation)wait).isDone;
            }
            if (wait is WWW)
            {
                return ((WWW)wait).isDone;
            }
            if (wait is Coroutine)
            {
                return ((Coroutine)wait).done;
            }
            // Any other yielded value, including WaitForEndOfFrame or WaitForFixedUpdate, resumes
            // in the next frame's coroutine pass after Update, whereas Unity resumes those after
            // rendering and after FixedUpdate respectively.
            return true;
        }

        private static void StepCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && IsReady(c))
                {
                    Advance(c);
                }
            }
        }
    }
}
