/*
 * Builds the table of ad slots from remote settings once the ad networks are up. Initialize must
 * run as a coroutine: it starts the networks, waits for all of them, and only then reads the
 * numbered slot settings, since each slot names its network by tag and that lookup needs the
 * networks registered.
 */
using Phoenix.Ads.AdProviders;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Phoenix.Ads
{
	public class AdManager : MonoBehaviour
	{
		public AdProviderManager AdProviderManager;
		private Dictionary<string, AdPlacement> adPlacementsByID;

		public List<AdPlacement> AdPlacements { get; private set; }

		public const string settingKeyAdPlacement = "pf-ad";

		public IEnumerator Initialize()
		{
			adPlacementsByID = new Dictionary<string, AdPlacement>();
			AdPlacements = new List<AdPlacement>();
			yield return StartCoroutine(AdProviderManager.Initialize());

			LoadAdPlacements();
		}

		public void AddAdPlacement(string placementSyntax)
		{
			// The limit of 2 keeps later '=' in the value: "menu=fuse,gmg" gives id "menu" and
			// "fuse,gmg"; "a=b=c" gives "a" and "b=c".
			string[] idSplit = placementSyntax.Split(new char[] { '=' }, 2);

			if (idSplit.Length == 1)
			{
				Debug.LogWarning("Invalid placement syntax: \"" + placementSyntax + "\". Ignoring placement.");
				return;
			}

			string id = idSplit[0];
			string adsInfo = idSplit[1];

			string[] adsSplit = adsInfo.Split(',');
			// Only the first tag is used, so "fuse,gmg" binds the slot to fuse alone; an unknown
			// tag drops the slot without a warning.
			string firstProviderTag = adsSplit[0];

			AdProvider adProvider = GetAdProviderByTag(firstProviderTag);

			if (adProvider != null)
			{
				AdPlacement newPlacement = new AdPlacement
				{
					ID = id,
					AdProviders = new List<AdProvider> { adProvider }
				};

				AddAdPlacement(newPlacement);
			}
		}

		public void AddAdPlacement(AdPlacement adPlacement)
		{
			// A repeated ID replaces the earlier slot.
			AdPlacements.Remove(GetAdPlacement(adPlacement.ID));
			adPlacementsByID[adPlacement.ID] = adPlacement;
			AdPlacements.Add(adPlacement);
		}

		private void LoadAdPlacements()
		{
			PhoenixCore phoenix = PhoenixCore.Instance;
			SettingsDatabase settings = phoenix.Settings;

			int count = 0;
			// Reads pf-ad-0, pf-ad-1 and so on, stopping at the first missing index, so a gap
			// hides every later slot.
			while (true)
			{
				string key = settingKeyAdPlacement + "-" + count;
				string placementSyntax;

				if (settings.TryGetSetting(key, out placementSyntax))
				{
					AddAdPlacement(placementSyntax);
				}
				else
				{
					break;
				}

				count++;
			}
		}

		public AdPlacement GetAdPlacement(string placementID)
		{
			AdPlacement adPlacement;
			if (adPlacementsByID.TryGetValue(placementID, out adPlacement))
			{
				return adPlacement;
			}

			return null;
		}

		public AdProvider GetAdProviderByTag(string adProviderTag)
		{
			return AdProviderManager.GetProvider(adProviderTag);
		}

		public AdProvider GetAdProviderByPlacement(AdPlacement adPlacement)
		{
			if (adPlacement.AdProviders.Count == 0)
			{
				return null;
			}

			AdProvider firstProvider = adPlacement.AdProviders[0];
			if (firstProvider.Initialized)
			{
				if (firstProvider.InitializationResult.WasSuccessful)
				{
					return firstProvider;
				}
			}

			return null;
		}
	}
}
