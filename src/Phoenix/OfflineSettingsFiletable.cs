/*
 * Holds bundled settings files per platform and picks one for the running player. iOS and WP8 get
 * their own file; every other platform, the editor included, gets AndroidGoogleSettings.
 */
using System;
using UnityEngine;

namespace Phoenix
{
    [Serializable]
    public class OfflineSettingsFiletable
    {
        public TextAsset AndroidGoogleSettings;
        public TextAsset IosSettings;
        public TextAsset WP8Settings;

        public TextAsset GetSettings()
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
                return IosSettings;
            if (Application.platform == RuntimePlatform.WP8Player)
                return WP8Settings;
            return AndroidGoogleSettings;
        }
    }
}
