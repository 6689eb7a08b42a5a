/*
 * Keeps one persistent core object that holds a registry of manager components keyed by runtime
 * type, plus a set of named root transforms. The static Instance getter creates the core on demand
 * from the prefab referenced by the scene's AwesomeScene. Every access also compares the loaded
 * level name with the last one seen, and a difference starts the scene-change sequence. On first
 * Awake the core finds or creates the roots, clones the configured manager prefabs, initializes
 * them and registers the managers listed by the current AwesomeScene. On a scene change the
 * previous scene's managers leave the registry, the roots are found again and the new scene's
 * managers are registered before the core managers are notified.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using AwesomeEngine.Core.Managers;

namespace AwesomeEngine.Core
{
    public class AwesomeCore : MonoBehaviour
    {
        // INFO :: consts

        private const string awesomeEngineScene = "AwesomeEngine";
        /// <summary>
        /// Name of the intermediate scene that LoadLevel opens; because it is public, it can be set
        /// per core prefab in the inspector.
        /// </summary>
        public string LoadingScene = "LoadingScreen";

        // INFO :: variables

        private static AwesomeCore instance;

        /// <summary>
        /// Initialize returns early while this is true; OnScriptsReloaded clears it.
        /// </summary>
        private bool isInitialized;
        /// <summary>
        /// The last level handled; comparing it with the loaded level name is how a scene change is
        /// detected.
        /// </summary>
        private string lastScene = string.Empty;

        /// <summary>
        /// Types added from the current AwesomeScene, kept so that UnloadAwesomeScene removes
        /// exactly those entries on the next scene change.
        /// </summary>
        private List<Type> sceneManagerInstances = new List<Type>();
        public List<CoreComponent> managers;
        /// <summary>
        /// Holds the live manager for each exact runtime type, core and scene alike;
        /// GetManager&lt;T&gt; looks up typeof(T), so asking for a base type does not find a
        /// derived one.
        /// </summary>
        private Dictionary<Type, CoreComponent> managerInstances = new Dictionary<Type, CoreComponent>();

        /// <summary>
        /// Keyed by GameObject name and rebuilt on each scene change.
        /// </summary>
        private Dictionary<string, Transform> coreTransforms = new Dictionary<string, Transform>();
        private Dictionary<CoreTransforms, string> coreTransformNames = new Dictionary<CoreTransforms, string>()
        {
            { CoreTransforms.Managers, "CoreManagers" },
            { CoreTransforms.SceneManagers, "SceneManagers" },
            { CoreTransforms.Gui, "Gui" },
            { CoreTransforms.Players, "Players" }
        };
        
        // INFO :: properties
        
        public static AwesomeCore Instance
        {
            // Because every access doubles as the scene-change check, the first call after a level
            // load runs OnSceneChanged before returning.
            get
            {
                // prevent the creation of a new instance when it isn't running
                if (!Application.isPlaying)
                {
                    Debug.LogWarning("Instance request not allowed in Editor mode.");
                    return null;
                }

                // create instance
                if (instance == null)
                {
                    // Stays null when the scene has no AwesomeScene, so callers such as GetManager
                    // must handle a null core.
                    AssignNewInstance();
                }
                
                // detect scene change (no instance without an AwesomeScene)
                if (instance != null && instance.HasSceneChanged)
                {
                    instance.OnSceneChanged();
                }

                return instance;
            }
        }

        /// <summary>
        /// Static, so the loading scene can still read the target after LoadLevel has switched
        /// scenes; only LoadLevel sets it.
        /// </summary>
        public static string PendingScene { get; private set; }

        public bool IsPaused
        {
            // Paused means a time scale of exactly zero; unpausing sets 1 rather than any earlier
            // scale.
            get { return Time.timeScale == 0; }
            set { SetPaused(value); }
        }

        /// <summary>
        /// True from LoadLevel until the next scene change resets it.
        /// </summary>
        public bool IsExiting { get; private set; }

        private bool HasSceneChanged { get { return !Application.loadedLevelName.Equals(lastScene); } }
        public AwesomeScene AwesomeScene { get; private set; }
        
        // INFO :: methods

        // INFO :: General

        private static void AssignNewInstance()
        {
            // detect existing AwesomeCore instances

            AwesomeCore oldCore = FindObjectOfType<AwesomeCore>();
            if (oldCore != null)
            {
                Debug.LogWarning("Disposing old AwesomeCore...");
                // The stale core is destroyed at once, so it is gone before the new clone runs its
                // Awake.
                DestroyImmediate(oldCore.gameObject);
            }

            // detect AwesomeScene

            AwesomeScene awesomeScene = FindObjectOfType<AwesomeScene>();
            // When the prefab is active, Unity runs the clone's Awake inside Instantiate, so
            // Initialize has already stored it in instance before this assignment.
            if (awesomeScene != null)
            {
                // instantiate core in first scene
                instance = (AwesomeCore) Instantiate(awesomeScene.awesomeCorePrefab);
            }
        }

        private void Awake()
        {
            // support for spanning into multiple scenes
            DontDestroyOnLoad(this.gameObject);
            Initialize();
        }

        private void OnLevelWasLoaded(int sceneIndex)
        {
            if (HasSceneChanged)
            {
                OnSceneChanged();
            }
        }

        private void OnSceneChanged()
        {
            if (!Application.isPlaying)
            {
                return;
            }

            Debug.Log("Scene changed to " + Application.loadedLevelName + ".");
            // lastScene is updated first because the steps below reach GetTransform, which goes
            // through Instance; with the old name still stored, Instance would see a change again
            // and re-enter this method.
            lastScene = Application.loadedLevelName;
            IsExiting = false;
            coreTransforms = new Dictionary<string, Transform>();
            // The order matters: old scene managers are removed first, then the roots are
            // recreated, and only after that are new managers parented under the SceneManagers
            // root.
            UnloadAwesomeScene();
            VerifyTransforms();
            LoadAwesomeScene();
        }
        
        private void LoadAwesomeScene()
        {
            AwesomeScene awesomeScene = FindObjectOfType<AwesomeScene>();
            if (awesomeScene != null)
            {
                LoadAwesomeScene(awesomeScene);
            }
        }
        
        private void LoadAwesomeScene(AwesomeScene awesomeScene)
        {
            // load managers specified by the AwesomeScene
            foreach (CoreComponent coreComponent in awesomeScene.managerInstances)
            {
                Type type = coreComponent.GetType();
                // A type that is already registered keeps its existing instance, whether it came
                // from a core manager or from an earlier entry of this list.
                if (managerInstances.ContainsKey(type))
                {
                    // ignore AwesomeScene managers that have overlapping types
                    Debug.LogWarning("Ignoring AwesomeScene manager instance \"" + coreComponent.name + "\" because it has" +
                        "already been registered.");
                    continue;
                }
                
                CoreComponent manager = coreComponent.GetComponent<CoreComponent>();
                manager.transform.parent = GetTransform(CoreTransforms.SceneManagers);
                // Recorded so that UnloadAwesomeScene can drop this entry later.
                sceneManagerInstances.Add(type);
                managerInstances[type] = manager;
            }

            this.AwesomeScene = awesomeScene;

            // inform managers a scene change has occurred
            foreach (CoreComponent manager in managers)
            {
                // Notification walks the core prefab list and looks up each live instance by type,
                // so scene-only manager types are not notified here.
                CoreComponent managerInstance = managerInstances[manager.GetType()];
                if (managerInstance != null)
                {
                    managerInstance.OnSceneChanged();
                }
            }

            Debug.Log("AwesomeScene of scene \"" + Application.loadedLevelName + "\" loaded.");
        }

        private void UnloadAwesomeScene()
        {
            foreach (Type sceneManagerType in sceneManagerInstances)
            {
                // Only the registry entry is removed; the manager's GameObject is not destroyed
                // here.
                bool success = managerInstances.Remove(sceneManagerType);
                Debug.Log(success ? "Unloaded " + sceneManagerType + "." : "Failed to unload " + sceneManagerType + ".");
            }

            sceneManagerInstances.Clear();
            AwesomeScene = null;
        }

        // INFO :: Initialization

        private void Initialize()
        {
            // save instance first in case this function recalls Instance

            instance = this;
            // lastScene is stored before verification, so any Instance calls made during it see no
            // scene change and do not start OnSceneChanged.
            lastScene = Application.loadedLevelName;

            if (isInitialized)
            {
                return;
            }
            
            // Verification must run before LoadAwesomeScene, which parents scene managers under a
            // root that VerifyTransforms creates.
            VerifyIntegrity();
            LoadAwesomeScene();
            isInitialized = true;
            Debug.Log("AwesomeCore initialized.");
        }

        private void VerifyIntegrity()
        {
            VerifyTransforms();
            VerifyManagers();
            InitializeManagers();
        }

        private void VerifyTransforms()
        {
            foreach (string transformName in coreTransformNames.Values)
            {
                // GameObject.Find searches active objects in every loaded scene, so it also finds
                // the CoreManagers root kept alive from an earlier scene.
                GameObject transformGameObject = GameObject.Find(transformName);

                // create node when it doesn't exist
                if (!transformGameObject)
                {
                    GameObject transformObject = new GameObject(transformName);
                    coreTransforms[transformName] = transformObject.transform;
                    Debug.Log("Core verification: added missing core transform \"" + transformName + "\".");
                }
                else if (transformGameObject)
                {
                    coreTransforms[transformName] = transformGameObject.transform;
                }
            }
        }

        private void VerifyManagers()
        {
            // ignore empty manager list
            if (managers == null)
            {
                return;
            }

            foreach (CoreComponent manager in managers)
            {
                VerifyManager(manager, true);
            }

            Transform managersTransform = GetTransform(CoreTransforms.Managers);
            // Keeping the managers root alive across loads is what lets later scenes find the same
            // core managers again.
            DontDestroyOnLoad(managersTransform.gameObject);
        }

        private void VerifyManager(CoreComponent manager, bool isCoreManager)
        {
            // verify manager integrity
            Type type = manager.GetType();
            Transform parent = isCoreManager ? GetTransform(CoreTransforms.Managers) : GetTransform(CoreTransforms.SceneManagers);
            // Children are named after their type, so this finds a clone from an earlier
            // verification; for example, a WorldManager prefab maps to a child named WorldManager.
            Transform managerTransform = parent.Find(type.Name);

            // check existence of instance
            if (managerTransform == null) {
                // create instance
                CoreComponent managerInstance = (CoreComponent)GameObject.Instantiate(manager);
                // Naming the clone after its type is what lets the Find above match it next time.
                managerInstance.name = type.Name;
                managerInstance.transform.parent = parent;
                managerInstances[type] = managerInstance;
                Debug.Log("Loaded " + type + ".");
            }
            else if (managerTransform)
            {
                managerInstances[type] = managerTransform.GetComponent<CoreComponent>();
            }
        }

        private void InitializeManagers()
        {
            foreach (CoreComponent manager in managerInstances.Values)
            {
                // Managers built on Manager<T> ignore repeated Initialize calls through their
                // Initialized flag.
                manager.Initialize();
            }
        }

        // INFO :: events
        private void OnScriptsReloaded()
        {
            // The next Initialize call then runs full verification again instead of returning
            // early.
            isInitialized = false;
            Debug.Log("AwesomeCore: scripts reloaded, verifying core...");
        }

        // INFO :: managers
        public static void AddManager<T>(CoreComponent manager) where T : CoreComponent
        {
            // Replaces any existing entry for T; the cast throws InvalidCastException when manager
            // is not a T.
            Instance.managerInstances[typeof(T)] = (T)manager;
        }

        public static T GetManager<T>() where T : CoreComponent
        {
            // Returns null when no core exists or when nothing is registered under exactly T.
            if (Instance == null || !Instance.managerInstances.ContainsKey(typeof(T)))
            {
                return null;
            }
            
            T manager = (T) Instance.managerInstances[typeof(T)];

            // initialize manager when it hasn't been initialized yet
            if (!manager.Initialized)
            {
                // Scene managers registered by LoadAwesomeScene skip InitializeManagers, so this
                // may be their first initialization.
                manager.Initialize();
            }

            return manager;
        }

        // INFO :: transforms

        public static string GetTransformName(CoreTransforms coreTransform)
        {
            // Returns null for an enum value that has no name mapping.
            return Instance.coreTransformNames.ContainsKey(coreTransform) ? Instance.coreTransformNames[coreTransform] : null;
        }

        public static Transform GetTransform(CoreTransforms coreTransform)
        {
            string transformName = GetTransformName(coreTransform);
            // Returns null when the root has not been verified since the last scene change.
            return Instance.coreTransforms.ContainsKey(transformName) ? Instance.coreTransforms[transformName] : null;
        }

        // INFO :: core

        public void LoadMainMenu()
        {
            Reset();
            LoadLevel("MainMenu");
        }

        public void ReloadLevel()
        {
            Reset();
            LoadLevel(Application.loadedLevelName);
        }

        public void LoadLevel(string levelName)
        {
            // PendingScene is set before the loading scene is requested; that scene then reads it
            // to load the real target.
            IsExiting = true;
            Reset();
            PendingScene = levelName;
            Application.LoadLevel(LoadingScene);
        }

        public void RestartLevel()
        {
            LoadLevel(Application.loadedLevelName);
        }

        public void SetPaused(bool paused)
        {
            Time.timeScale = paused ? 0f : 1f;
        }

        public bool IsTablet()
        {
            // Only Android and iPhone players with a positive dpi are measured; every other case
            // returns false.
            if (((Application.platform == RuntimePlatform.Android) || (Application.platform == RuntimePlatform.IPhonePlayer)) && Screen.dpi > 0)
            {
                // Pixels divided by dpi give inches; for example, 1536 by 2048 at 264 dpi is about
                // 5.82 by 7.76, a 9.7 inch diagonal and so true, while 1080 by 1920 at 441 dpi
                // gives about 5.0 and so false.
                float screenWidth = Screen.width / Screen.dpi;
                float screenHeight = Screen.height / Screen.dpi;
                double screenInches = Mathf.Sqrt(Mathf.Pow(screenWidth, 2) + Mathf.Pow(screenHeight, 2));
                if (screenInches >= 6.0)
                    return true;
                else
                    return false;
            }
            else return false;
        }

        private void Reset()
        {
            // Only the pause is cleared, by restoring a time scale of 1.
            IsPaused = false;
        }

        public static void Quit()
        {
            Application.Quit();
        }
    }
}
