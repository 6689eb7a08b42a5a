/*
 * Treats a link to more games as an ad network tagged gmg: it reports success immediately on
 * start, always counts as loaded, and showing opens the URL from setting pf-gmg-link.
 */
using Phoenix.Ads.AdProviders;
using UnityEngine;

namespace Phoenix.Ads.AdProviders.Fuse
{
	public class GetMoreGamesAdProvider : AdProvider
	{
		public const string Tag = "gmg";

		private const string settingsKeyUrl = "pf-gmg-link";

		public string url = string.Empty;

		public override void Initialize()
		{
			base.Initialize();

			LoadSettings();
			// Reported synchronously, so AdProviderManager moves on without waiting, even if no
			// URL is set yet.
			FireInitializedEvent(InitializationResult.Successful);
		}

		private void LoadSettings()
		{
			PhoenixCore phoenix = PhoenixCore.Instance;
			SettingsDatabase settings = phoenix.Settings;

			settings.Subscribe(settingsKeyUrl, (string newUrl) =>
			{
				url = newUrl;
			});

			Debug.Log("GetMoreGames url: " + url);
		}

		public override string GetTag()
		{
			return Tag;
		}

		public override InitializationPriority GetInitializationPriority()
		{
			return InitializationPriority.Low;
		}

		protected override bool SDK_CanShowAd(AdPlacement adPlacement)
		{
			return url != null && url.Length > 0;
		}

		protected override void SDK_ShowAd(AdPlacement adPlacement)
		{
			if (!SDK_CanShowAd(adPlacement))
			{
				return;
			}

			Application.OpenURL(url);
		}

		protected override void SDK_CacheAd(AdPlacement adPlacement)
		{
			FireCachedEvent(adPlacement);
		}

		protected override bool SDK_IsAdCached(AdPlacement adPlacement)
		{
			// Always ready, so ShowAd goes straight to SDK_ShowAd and Ad.Cache never starts a
			// preload.
			return true;
		}
	}
}
