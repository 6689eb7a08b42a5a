/*
 * Connects the Fuse SDK as the ad network tagged fuse. Starting subscribes to Fuse's static
 * session and configuration events and activates the SDK object; a login error fails and disables
 * the provider, while a started session waits up to gameConfigurationRetrievalTimeout for Fuse's
 * game configuration, which is merged into the settings database, before reporting success. Each
 * slot maps to a Fuse zone through the setting pf-fuse-zoneid-<slot ID>, and all show and preload
 * calls go through that zone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Phoenix.Ads.AdProviders.Fuse
{
	public class FuseAdProvider : AdProvider
	{
		private const string settingKeyAppID = "pf-fuse-appid";
		private const string settingKeyInitTimeout = "pf-fuse-init-timeout";
		private const string settingKeyZoneID = "pf-fuse-zoneid";

		public const string DefaultZoneID = "";

		public static string Tag = "fuse";

		private bool initialGameConfigurationReceived;

		private float gameConfigurationRetrievalTimeout = 5.0f;

		public FuseSDK FuseSDKObject;

		public override void Initialize()
		{
			base.Initialize();

			// platform may not be supported
			if (!enabled)
			{
				InitializationResult failedResult = new InitializationResult(InitializationResultType.Failed, "Platform not supported.");
				FireInitializedEvent(failedResult);
				return;
			}

			// Calls this class's own LoadSettings; the base one is private and already ran inside
			// base.Initialize.
			LoadSettings();

			FuseSDK.SessionStartReceived += FuseOnSessionStartReceived;
			FuseSDK.SessionLoginError += FuseSessionLoginError;
			FuseSDK.GameConfigurationReceived += FuseGameConfigurationReceived;

			FuseSDKObject.gameObject.SetActive(true);

			if (!FuseSDKObject.StartAutomatically)
			{
				FuseSDK.StartSession();
			}
		}

		public override string GetTag()
		{
			return Tag;
		}

		public override InitializationPriority GetInitializationPriority()
		{
			return InitializationPriority.High;
		}

		private void LoadSettings()
		{
			// Without the SDK object, the app ID, the timeout subscription and the timeout
			// adjustment are all skipped.
			if (FuseSDKObject == null)
			{
				Debug.LogWarning("Couldn't configure FuseSDK because its GameObject has not been linked in the FuseIntegration object.");
				return;
			}

			PhoenixCore phoenix = PhoenixCore.Instance;
			SettingsDatabase settings = phoenix.Settings;

			string appId;
			if (settings.TryGetSetting(settingKeyAppID, out appId))
			{
				FuseSDKObject.AndroidAppID = appId;
				FuseSDKObject.iOSAppID = appId;
			}
			else
			{
				Debug.LogWarning("Couldn't insert Fuse app ID into FuseSDK because the app ID setting (" + settingKeyAppID + ") could not be found.");
			}

			settings.Subscribe(settingKeyInitTimeout, (float newVal) =>
			{
				InitializationTimeout = newVal;
			});

			// ensure game configuration timeout is less than fuse timeout
			if (gameConfigurationRetrievalTimeout >= InitializationTimeout)
			{
				// Takes one second off the old value, kept within 1 and InitializationTimeout:
				// with an init timeout of 3 the new value is 4 clamped to 3.
				float newConfigTimeout = Mathf.Clamp(gameConfigurationRetrievalTimeout - 1.0f, 1.0f, InitializationTimeout);
				Debug.LogWarning("The game configuration retrieval timeout is longer than the Fuse initialization timeout. Changing the game configuration retrieval timeout from " + gameConfigurationRetrievalTimeout + " to " + newConfigTimeout + ".");
				gameConfigurationRetrievalTimeout = newConfigTimeout;
			}
		}

		public string GetZoneID(AdPlacement adPlacement)
		{
			PhoenixCore phoenix = PhoenixCore.Instance;
			SettingsDatabase settings = phoenix.Settings;

			// For slot "menu" the key is pf-fuse-zoneid-menu; a missing key gives an empty zone
			// ID.
			string adZoneKey = settingKeyZoneID + "-" + adPlacement.ID;
			string zoneId;

			if (settings.TryGetSetting(adZoneKey, out zoneId))
			{
				return zoneId;
			}

			return string.Empty;
		}

		private IEnumerator WaitForGameConfiguration()
		{
			float currentTime = 0.0f;
			while (!initialGameConfigurationReceived)
			{
				// Time is counted after each wait, so with the default 5 seconds the flag must be
				// seen within about 4.5 seconds; the tenth wait ends in SuccessfulWithErrors.
				yield return new WaitForSeconds(0.5f);

				currentTime += 0.5f;
				if (currentTime >= gameConfigurationRetrievalTimeout)
				{
					InitializationResult result = new InitializationResult(InitializationResultType.SuccessfulWithErrors, "Game configuration could not be loaded.");
					FireInitializedEvent(result);

					yield break;
				}
			}

			FireInitializedEvent(new InitializationResult(InitializationResultType.Successful));
		}

		#region AdInterface Methods

		protected override bool SDK_CanShowAd(AdPlacement adPlacement)
		{
			string zoneId = GetZoneID(adPlacement);
			// A slot without a zone setting counts as showable.
			if (zoneId.Equals(string.Empty))
			{
				return true;
			}

			return FuseSDK.IsAdAvailableForZoneID(zoneId);
		}

		protected override void SDK_ShowAd(AdPlacement adPlacement)
		{
			string zoneId = GetZoneID(adPlacement);
			Debug.Log("Showing Fuse ad with zone ID \"" + zoneId + "\".");

			FuseSDK.ShowAdForZoneID(zoneId, null);
		}

		protected override bool SDK_IsAdCached(AdPlacement adPlacement)
		{
			return FuseSDK.IsAdAvailableForZoneID(GetZoneID(adPlacement));
		}

		protected override void SDK_CacheAd(AdPlacement adPlacement)
		{
			FuseSDK.PreloadAdForZoneID(GetZoneID(adPlacement));
		}

		#endregion

		#region Event Methods

		private void FuseOnSessionStartReceived()
		{
			Debug.Log("Fuse session successfully started.");

			StartCoroutine(WaitForGameConfiguration());
		}

		private void FuseSessionLoginError(FuseMisc.FuseError fuseError)
		{
			Debug.LogWarning("Fuse login error: " + fuseError);
			// Disabling the component makes a later Initialize report failure right away.
			enabled = false;

			FireInitializedEvent(new InitializationResult(InitializationResultType.Failed, "Fuse error: " + fuseError));
		}

		private void FuseGameConfigurationReceived()
		{
			// Set before the PhoenixCore check so the waiting coroutine finishes even when
			// settings cannot be merged.
			initialGameConfigurationReceived = true;

			PhoenixCore phoenix = PhoenixCore.Instance;
			if (phoenix == null)
			{
				return;
			}

			SettingsDatabase settings = phoenix.Settings;
			Dictionary<string, string> fuseSettings = FuseSDK.GetGameConfiguration();

			// Fuse's remote configuration joins the shared settings, so later lookups such as
			// GetZoneID can read keys supplied by Fuse.
			settings.AddSettings(fuseSettings);
		}

		#endregion
	}
}
