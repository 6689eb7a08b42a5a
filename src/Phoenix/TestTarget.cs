/*
 * A demo component that binds two fields to the test settings keys and logs each change. It reads
 * PhoenixCore.Instance in Start, so PhoenixCore must already have woken. Subscribing applies any
 * loaded value at once, and PhoenixCore's "Force refresh" menu item later pushes new values.
 */
using UnityEngine;

namespace Phoenix
{
    public class TestTarget : MonoBehaviour
    {
        public const string SettingKeyTestFloat = "pf-test-float";
        public const string SettingKeyTestString = "pf-test-string";

        public float TestFloat = 15f;

        public string TestString = "String1";

        void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        void Start()
        {
            PhoenixCore instance = PhoenixCore.Instance;
            if (instance == null)
            {
                Debug.LogWarning("Test can't init: Phoenix instance not available.");
                return;
            }

            //Subscribe to test settings
            SettingsDatabase settings = instance.Settings;
            settings.Subscribe(SettingKeyTestFloat, (float newVar) =>
            {
                TestFloat = newVar;
                Debug.Log("TestFloat set to " + TestFloat);
            });
            // SetString's target is this component, so the subscription is removed once this
            // component is destroyed.
            settings.Subscribe(SettingKeyTestString, SetString);
        }

        public void SetString(string test)
        {
            TestString = test;
            Debug.Log("TestString set to " + TestString);
        }
    }
}
