/*
 * Collects every AdProvider under AdProvidersRoot, indexes them by tag and starts them one by one
 * in priority order, each finishing or timing out before the next. Initialize is a coroutine
 * AdManager waits on; GetProvider needs its first step, which builds the tag table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Phoenix.Ads.AdProviders
{
	public class AdProviderManager : MonoBehaviour
	{
		public Transform AdProvidersRoot;

		private Dictionary<string, AdProvider> adProvidersByTag;
		public List<AdProvider> AdProviders { get; private set; }

		public IEnumerator Initialize()
		{
			LoadAdProviders();
			yield return StartCoroutine(InitializeAdProviders());
		}

		private void LoadAdProviders()
		{
			adProvidersByTag = new Dictionary<string, AdProvider>();
			AdProviders = new List<AdProvider>();

			if (AdProvidersRoot != null)
			{
				AdProvider[] adProviders = AdProvidersRoot.GetComponentsInChildren<AdProvider>();
				AdProviders.AddRange(adProviders);
			}

			// create lookup
			for (int i = 0; i < this.AdProviders.Count; i++)
			{
				AdProvider adProvider = this.AdProviders[i];
				string tag = adProvider.GetTag();

				// For a repeated tag the first provider found keeps the lookup, but the duplicate
				// stays in AdProviders and is still started.
				if (adProvidersByTag.ContainsKey(tag))
				{
					AdProvider conflict = adProvidersByTag[tag];

					Debug.Log("Provider \"" + adProvider.name + "\" has a tag (" + tag + ") that is already in use by "
						+ (conflict != null ? conflict.name : "null") + ". Ignoring.");
					continue;
				}

				adProvidersByTag[tag] = adProvider;
			}

			SortAdProvidersByPriority();
		}

		private void SortAdProvidersByPriority()
		{
			// Ascending by the enum's value; List.Sort is unstable, so providers of equal priority
			// may change order.
			this.AdProviders.Sort((x, y) =>
			{
				var xInitOrder = x.GetInitializationPriority();
				var yInitOrder = y.GetInitializationPriority();

				return xInitOrder.CompareTo(yInitOrder);
			});
		}

		private IEnumerator InitializeAdProviders()
		{
			for (int i = 0; i < this.AdProviders.Count; i++)
			{
				yield return StartCoroutine(InitializeAdProvider(this.AdProviders[i]));
			}
		}

		private IEnumerator InitializeAdProvider(AdProvider adProvider)
		{
			float totalTime = 0.0f;
			bool isInitializing = true;
			// Read before Initialize, so a timeout the provider loads from settings while starting
			// applies only to later waits.
			float timeout = adProvider.InitializationTimeout;

			Action<InitializationResult> initDel = result =>
			{
				string logMessage = null;

				if (result.WasSuccessful)
				{
					logMessage = "AdProvider \"" + adProvider.GetTag() + "\" initialized successfully.";
				}
				else
				{
					logMessage = "AdProvider \"" + adProvider.GetTag() + "\" initialization failed.";
				}

				if (result.HasMessage)
				{
					logMessage += " Message: " + result.Message;
				}

				if (result.WasSuccessful)
				{
					Debug.Log(logMessage);
				}
				else
				{
					Debug.LogWarning(logMessage);
				}

				isInitializing = false;
			};
			// Subscribed before Initialize so a provider that reports its result synchronously,
			// like a disabled Fuse or GetMoreGames, ends the wait before any delay.
			adProvider.OnInitialized += initDel;

			adProvider.Initialize();

			while (isInitializing)
			{
				// Time is added before waiting: with timeout 10 the loop waits 19 half-seconds,
				// about 9.5 seconds, before giving up.
				totalTime += 0.5f;
				if (totalTime >= timeout)
				{
					Debug.LogWarning("AdProvider \"" + adProvider.name + "\" with tag \"" + adProvider.GetTag() + "\" timed out whilst initializing (timeout = " + timeout + " seconds).");
					break;
				}

				yield return new WaitForSeconds(0.5f);
			}

			adProvider.OnInitialized -= initDel;
		}

		public AdProvider GetProvider(string providerTag)
		{
			AdProvider adProvider;
			if (adProvidersByTag.TryGetValue(providerTag, out adProvider))
			{
				return adProvider;
			}

			return null;
		}
	}
}
