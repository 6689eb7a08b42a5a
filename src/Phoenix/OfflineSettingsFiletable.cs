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
            return AndroidGoogleSettings;
        }
    }
}
