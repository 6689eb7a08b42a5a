/*
 * Stores string settings by key and pushes values to typed subscribers. Settings come from a
 * platform XML file chosen through PhoenixCore or from AddSetting/AddSettings, and each added
 * value is stored and then sent to that key's subscribers. Subscribers register a float, int or
 * string callback per key and get the current value at once if one exists. Subscribers whose Unity
 * object was destroyed are removed before each notification. Typed reads parse the stored string
 * on demand and return false instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using UnityEngine;

namespace Phoenix
{
    public class SettingsDatabase
    {
        public bool AreSettingsLoaded { get; private set; }

        /// <summary>
        /// Raw values as read, keyed by setting name. The field is public, so writing to it
        /// directly skips subscriber notification.
        /// </summary>
        public Dictionary<string, string> settings = new Dictionary<string, string>();
        /// <summary>
        /// One bucket per key that has ever had a subscriber; buckets are created on demand and
        /// never removed.
        /// </summary>
        private Dictionary<string, SubscriptionBucket> buckets = new Dictionary<string, SubscriptionBucket>();

        /// <summary>
        /// Settings load only from the bundled asset. With UseOfflineSettings false, or no asset
        /// for this platform, nothing loads and AreSettingsLoaded stays false.
        /// </summary>
        public void LoadSettings()
        {
            Debug.Log("Loading Phoenix settings...");

            PhoenixCore core = PhoenixCore.Instance;

            TextAsset config = null;
            if (core.UseOfflineSettings)
            {
                config = core.OfflineSettings.GetSettings();
            }

            if (config == null)
            {
                Debug.LogWarning("No Phoenix settings could be found. Offline mode = " + core.UseOfflineSettings);
                return;
            }

            LoadSettings(config);
        }

        /// <summary>
        /// Expects &lt;Phoenix&gt;&lt;Configuration&gt;&lt;prop name="..."
        /// value="..."/&gt;...&lt;/Configuration&gt;&lt;/Phoenix&gt;. A failed structural check
        /// logs an error and returns before any setting is added.
        /// </summary>
        public void LoadSettings(TextAsset settingsFile)
        {
            if (settingsFile == null)
            {
                ReportSettingsParseError("File is null.");
                return;
            }

            XDocument xml = null;
            try
            {
                xml = XDocument.Parse(settingsFile.text);
            }
            catch (Exception ex)
            {
                ReportSettingsParseError("File can't be parsed. File name: " + settingsFile.name + ". Exception: " + ex);
                return;
            }

            // XName.ToString includes any namespace as {uri}Phoenix, so a root element in an XML
            // namespace fails this check.
            if (!xml.Root.Name.ToString().Equals("Phoenix"))
            {
                ReportSettingsParseError("Root node \"Phoenix\" could not be found.");
                return;
            }

            XElement configElement = xml.Root.Element("Configuration");
            if (configElement == null)
            {
                ReportSettingsParseError("Configuration node \"Configuration\" could not be found.");
                return;
            }

            IEnumerable<XElement> properties = configElement.Elements("prop");
            if (properties == null)
            {
                ReportSettingsParseError("Unable to find settings in configuration node. Please make sure your properties use the element name \"prop\".");
            }

            foreach (XElement property in properties)
            {
                if(property.Attributes() != null)
                {
                    XAttribute name = property.Attribute("name");
                    XAttribute value = property.Attribute("value");

                    // A prop missing either attribute is skipped without a message. A later prop
                    // with the same name overwrites the earlier one and notifies subscribers
                    // again.
                    if(name != null && value != null)
                        AddSetting(name.Value, value.Value);
                }
            }

            // Loaded values are merged into the existing ones rather than replacing them, so a
            // second load keeps keys the new file lacks.
            AreSettingsLoaded = true;
            Debug.Log("Loaded " + settings.Count + " settings.");
        }

        public void AddSetting(string key, string value)
        {
            // The indexer overwrites an existing key instead of throwing. Subscribers are notified
            // on every call, even when the value is unchanged.
            settings[key] = value;
            NotifyVariableUpdated(key, value);
        }

        public void AddSettings(Dictionary<string, string> settings)
        {
            foreach (KeyValuePair<string, string> setting in settings)
            {
                AddSetting(setting.Key, setting.Value);
            }
        }

        /// <summary>
        /// A missing key and a key stored with an empty value both return string.Empty; use
        /// TryGetSetting to tell them apart.
        /// </summary>
        public string GetSetting(string key)
        {
            string value;
            if (settings.TryGetValue(key, out value))
                return value;

            return string.Empty;
        }

        public bool TryGetSetting(string settingKey, out string settingValue)
        {
            return settings.TryGetValue(settingKey, out settingValue);
        }

        public bool TryGetSetting(string settingKey, out float settingValue)
        {
            string temp;
            // The invariant culture makes "1.5" and "1,000.5" parse the same way on every device
            // locale. A stored "abc" returns false with 0.
            if (TryGetSetting(settingKey, out temp) && float.TryParse(temp, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out settingValue))
            {
                return true;
            }
            settingValue = 0;
            return false;
        }

        public bool TryGetSetting(string settingKey, out int settingValue)
        {
            string temp;
            // Unlike the float overload, this parse uses the current culture and allows no
            // thousands separators, so "1,000" fails.
            if (TryGetSetting(settingKey, out temp) && int.TryParse(temp, out settingValue))
            {
                return true;
            }
            settingValue = 0;
            return false;
        }

        /// <summary>
        /// Subscribers are not told and stay registered, so a later load notifies them again.
        /// </summary>
        public void ClearSettings()
        {
            settings.Clear();
            AreSettingsLoaded = false;
        }

        private void ReportSettingsParseError(string reason)
        {
            Debug.LogError("Unable to process the provided Phoenix settings file: " + reason, PhoenixCore.Instance);
        }

        /// <summary>
        /// Sends the value without storing it, so GetSetting still returns the old value
        /// afterwards. Keys with no bucket are ignored. Dead subscriptions are removed first so
        /// only live callbacks run.
        /// </summary>
        public void NotifyVariableUpdated(string settingKey, string newValue)
        {
            SubscriptionBucket bucket;
            if (buckets.TryGetValue(settingKey, out bucket))
            {
                bucket.Clean();
                for (int i = 0; i < bucket.Subscriptions.Count; i++)
                {
                    Subscription sub = bucket.Subscriptions[i];
                    sub.Notify(newValue);
                }
            }
        }

        public void Subscribe(string settingKey, Action<float> setter)
        {
            AddSubscription(settingKey, new Subscription { FloatSetter = setter });
        }

        public void Subscribe(string settingKey, Action<int> setter)
        {
            AddSubscription(settingKey, new Subscription { IntSetter = setter });
        }

        public void Subscribe(string settingKey, Action<string> setter)
        {
            AddSubscription(settingKey, new Subscription { StringSetter = setter });
        }

        /// <summary>
        /// Example: if "pf-test-float" is stored as "5", a new float subscriber gets 5 at once and
        /// then again on every later update.
        /// </summary>
        private void AddSubscription(string settingKey, Subscription subscription)
        {
            SubscriptionBucket bucket = GetBucket(settingKey);
            bucket.AddSubscription(subscription);

            string currentValue;
            //Notify the subscription of the current value immediately
            if (TryGetSetting(settingKey, out currentValue))
            {
                subscription.Notify(currentValue);
            }
        }

        private SubscriptionBucket GetBucket(string settingKey)
        {
            SubscriptionBucket bucket;
            if (!buckets.TryGetValue(settingKey, out bucket))
            {
                bucket = new SubscriptionBucket();
                buckets[settingKey] = bucket;
            }
            return bucket;
        }

        private class SubscriptionBucket
        {
            private List<Subscription> cleanBuffer = new List<Subscription>();
            public List<Subscription> Subscriptions = new List<Subscription>();

            public void Clean()
            {
                //This function is used to clean any dead references such as listeners with destroyed game objects.
                cleanBuffer.Clear();
                // Removal happens in a second pass over cleanBuffer because removing from
                // Subscriptions while indexing forward would skip the entry after each removed
                // one.
                for (int i = 0; i < Subscriptions.Count; i++)
                {
                    Subscription sub = Subscriptions[i];
                    if (!sub.DoesCallbackObjectExist())
                    {
                        cleanBuffer.Add(sub);
                    }
                }
                for (int i = 0; i < cleanBuffer.Count; i++)
                {
                    Subscriptions.Remove(cleanBuffer[i]);
                }
                cleanBuffer.Clear();
            }

            public void AddSubscription(Subscription subscription)
            {
                Subscriptions.Add(subscription);
            }
        }

        /// <summary>
        /// Each Subscribe overload sets exactly one setter; Notify checks them in float, int,
        /// string order.
        /// </summary>
        private class Subscription
        {
            public Action<float> FloatSetter;
            public Action<int> IntSetter;
            public Action<string> StringSetter;

            public bool DoesCallbackObjectExist()
            {
                // A subscription counts as alive if any assigned setter's target has not been
                // destroyed. A static method's null target counts as alive.
                return (FloatSetter != null && !IsTargetNull(FloatSetter.Target)) || (IntSetter != null && !IsTargetNull(IntSetter.Target)) || (StringSetter != null && !IsTargetNull(StringSetter.Target));
            }

            public void Notify(string newValue)
            {
                if (!DoesCallbackObjectExist())
                    return;

                if (FloatSetter != null)
                {
                    //Do float setter callback
                    float x;
                    // A value that doesn't parse, such as "abc" for a float subscriber, is dropped
                    // without a message and the subscriber keeps its last value.
                    if (float.TryParse(newValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out x))
                    {
                        FloatSetter(x);
                    }
                }
                else if (IntSetter != null)
                {
                    //Do int setter callback
                    int x;
                    if (int.TryParse(newValue, out x))
                    {
                        IntSetter(x);
                    }
                }
                else if (StringSetter != null)
                {
                    //Do string setter callback
                    StringSetter(newValue);
                }
            }

            /// <summary>
            /// target.Equals(null) reaches UnityEngine.Object's override, which reports a destroyed
            /// object as equal to null. Other objects return false and stay alive.
            /// </summary>
            private bool IsTargetNull(object target)
            {
                //GameObject may be a null object reference but Unity still sees this obj as not null and references still remain.
                //A static method has no target, so it is never dead.
                return target != null && target.Equals(null);
            }
        }
    }
}
