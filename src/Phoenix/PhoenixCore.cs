/*
 * A singleton that survives scene loads and starts the framework in a fixed order in Awake.
 * Settings load synchronously, then ad providers and then billing run, each awaited as a
 * coroutine, and finally an optional start scene loads. Other code reaches this object through
 * Instance, which is set only in Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Phoenix.Ads;
using Phoenix.Billing;
using UnityEngine;

namespace Phoenix
{
    public class PhoenixCore : MonoBehaviour
    {
        public static PhoenixCore Instance { get; private set; }

        public bool UseOfflineSettings = true;

        public OfflineSettingsFiletable OfflineSettings;

        public AdManager AdManager;

        public BillerManager BillerManager;

        public SettingsDatabase Settings { get; private set; }

        /// <summary>
        /// Null when no BillerManager is assigned or when it found no biller.
        /// </summary>
        public Biller Biller { get { return BillerManager == null ? null : BillerManager.Biller; } }

        public AndroidStore AndroidStore { get { return androidStore; } }

        public bool LoadStartScene = false;

        public string StartScene = "MainMenu";

        public Dictionary<string, string> properties = new Dictionary<string, string>();

        const float billerTimeout = 5f;   //Time to wait for biller to initialize (in sec)
        AndroidStore androidStore;

        void Awake()
        {
            DontDestroyOnLoad(gameObject);
            // Instance is set before the coroutine starts. The coroutine runs up to its first
            // yield inside Awake, and SettingsDatabase.LoadSettings reads PhoenixCore.Instance
            // during that time.
            Instance = this;
            StartCoroutine(Initialize());
        }

        private IEnumerator Initialize()
        {
            Debug.Log("--- Phoenix initializing ---");

            LoadSettings();
            yield return StartCoroutine(InitializeAdProviders());
            yield return StartCoroutine(InitializeBilling());

            Debug.Log("--- Phoenix initialized ---");

            // The scene loads only after billing has finished or timed out.
            if (LoadStartScene)
                Application.LoadLevel(StartScene);
        }

        private IEnumerator InitializeBilling()
        {
            Debug.Log("Initializing billing...");
            // The wait loop sits outside the try because C# forbids yield return inside a try
            // block that has a catch clause; yield break is allowed there.
            bool isBillerInitializing = true;
            try
            {
                BillerManager.Initialize();

                Biller biller = BillerManager.Biller;
                if (biller == null)
                {
                    Debug.Log("No billers found. Skipping billing.");
                    yield break;
                }

                // Subscribed before InitializeBiller so a ready event raised during that call is
                // still seen. The flag clears for every result, error results included.
                biller.OnInitialized += (result) =>
                {
                    Debug.Log("Biller initialized.");
                    isBillerInitializing = false;
                };

                BillerManager.InitializeBiller();
            }
            catch (Exception ex)
            {
                Debug.LogError("Critical exception whilst initializing billing: " + ex, this);
            }

            // Polls in 0.5 s steps: after the tenth wait totalTimeWaited reaches 5, which meets
            // billerTimeout, so billing gives up after about 5 seconds.
            float totalTimeWaited = 0;
            while (isBillerInitializing)
            {
                yield return new WaitForSeconds(0.5f);
                totalTimeWaited += 0.5f;
                if (totalTimeWaited >= billerTimeout)
                {
                    Debug.LogWarning("Biller took too long to initialize! (timout = " + billerTimeout + " seconds)");
                    break;
                }
            }
        }

        private IEnumerator InitializeAdProviders()
        {
            Debug.Log("Initializing ad providers...");
            yield return StartCoroutine(AdManager.Initialize());
        }

        private void LoadSettings()
        {
            Settings = new SettingsDatabase();
            Settings.LoadSettings();
        }

        /// <summary>
        /// Pushes new values to the two test keys' subscribers without storing them, so GetSetting
        /// still returns the loaded values.
        /// </summary>
        [ContextMenu("Force refresh")]
        public void Test()
        {
            Settings.NotifyVariableUpdated("pf-test-float", "5");
            Settings.NotifyVariableUpdated("pf-test-string", "String2");
        }
    }
}
