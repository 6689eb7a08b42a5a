/*
 * Scene component that shows or preloads one named ad slot. Each call looks up the slot and its
 * provider afresh through PhoenixCore's AdManager, so nothing is held between calls and no call
 * does anything before PhoenixCore exists. Start either shows at once or preloads, depending on
 * the inspector fields.
 */
using Phoenix.Ads;
using Phoenix.Ads.AdProviders;
using UnityEngine;

namespace Phoenix.Ads
{
	/// <summary>
	/// Convenience class for other scripts to show/cache AdPlacements.
	/// 
	/// The `PlacementID` property should match a `AdPlacement` when it's loaded from
	/// the SettingsDatabase.
	/// </summary>
	public class Ad : MonoBehaviour
	{
		public string PlacementID;
		public AdType AdType;

		public AdShowMode AdShowMode;
		public bool CacheOnStart;

		private void Start()
		{
			// Showing already loads the ad first when needed, so CacheOnStart is not consulted in
			// this mode.
			if (AdShowMode == AdShowMode.OnStart)
			{
				Show();
			}
			else if (CacheOnStart)
			{
				Cache();
			}
		}

		/// <summary>
		/// Shows the ad using the AdProvider specified in the settings database.
		/// </summary>
		public void Show()
		{
			if (PhoenixCore.Instance == null)
			{
				return;
			}

			AdProvider adProvider = GetCurrentAdProvider();
			AdPlacement adPlacement = GetAdPlacement();

			// An unknown PlacementID also yields a null provider, so that case is logged by the
			// first warning below.
			if (adProvider != null && adPlacement != null)
			{
				Debug.Log("Showing ad \"" + PlacementID + "\" using AdProvider \"" + adProvider.GetTag() + "\".");
				adProvider.ShowAd(adPlacement);
			}
			else if (adProvider == null)
			{
				Debug.LogWarning("Couldn't show AdPlacement \"" + PlacementID + "\" because no associated AdProvider could be found.");
			}
			else if (adPlacement == null)
			{
				Debug.LogWarning("Couldn't show AdPlacement \"" + PlacementID + "\" because it is unknown.");
			}
		}

		/// <summary>
		/// Caches the ad using the AdProvider specified in the settings database.
		/// </summary>
		public void Cache()
		{
			if (PhoenixCore.Instance == null)
			{
				return;
			}

			AdProvider adProvider = GetCurrentAdProvider();
			AdPlacement adPlacement = GetAdPlacement();

			// Nothing happens, and nothing is logged, when the ad is already loaded; the provider
			// itself also ignores a slot that is still loading.
			if (adProvider != null && adPlacement != null && !adProvider.IsAdCached(adPlacement))
			{
				Debug.Log("Caching ad \"" + PlacementID + "\" using AdProvider \"" + adProvider.GetTag() + "\".");
				adProvider.CacheAd(adPlacement);
			}
			else if (adProvider == null)
			{
				Debug.LogWarning("Couldn't cache AdPlacement \"" + PlacementID + "\" because no associated AdProvider could be found.");
			}
			else if (adPlacement == null)
			{
				Debug.LogWarning("Couldn't cache AdPlacement \"" + PlacementID + "\" because the AdPlacement is unknown.");
			}
		}

		private AdPlacement GetAdPlacement()
		{
			PhoenixCore phoenix = PhoenixCore.Instance;
			if (phoenix == null)
			{
				return null;
			}

			AdManager adManager = phoenix.AdManager;
			// Throws if AdManager has not run Initialize yet, since its lookup table is created
			// there, or if PlacementID is null.
			return adManager.GetAdPlacement(PlacementID);
		}

		/// <summary>
		/// Do not cache the return value of this method, because the
		/// provider can change via the settings database.
		/// </summary>
		public AdProvider GetCurrentAdProvider()
		{
			PhoenixCore phoenix = PhoenixCore.Instance;
			if (phoenix == null)
			{
				return null;
			}

			AdPlacement adPlacement = GetAdPlacement();
			if (adPlacement == null)
			{
				return null;
			}

			AdManager adManager = phoenix.AdManager;
			// Null when the slot lists no provider or its first provider has not finished starting
			// successfully.
			return adManager.GetAdProviderByPlacement(adPlacement);
		}
	}

}
