/*
 * Base for an ad network: subclasses supply the SDK_ calls, a tag and a start priority, and must
 * call FireInitializedEvent when setup ends, which AdProviderManager waits for. The base handles
 * the show and preload flow: showing an ad that is not ready preloads it first, and each preload
 * is watched by a coroutine that checks readiness once a second until the ad is ready or
 * AdCacheTimeout seconds pass, then raises the matching event. adsBeingCached is shared between
 * that coroutine and CacheAd to keep one watch per slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Phoenix.Ads.AdProviders
{
	public abstract class AdProvider : MonoBehaviour
	{
		public float AdCacheTimeout
		{
			get { return adCacheTimeout; }
			set { adCacheTimeout = value; }
		}

		public bool Initialized { get; protected set; }
		public InitializationResult InitializationResult { get; protected set; }
		protected HashSet<AdPlacement> adsBeingCached = new HashSet<AdPlacement>();

		private float adCacheTimeout = 20.0f;
		private float initializationTimeout = 10.0f;

		protected string settingsKeyAdCacheTimeout = "pf-ad-cache-timeout";
		protected string settingsKeyAdCacheTimeoutSpecific = "pf-ad-cache-timeout-{0}";

		public float InitializationTimeout
		{
			get { return initializationTimeout; }
			protected set { initializationTimeout = value; }
		}

		public event Action<InitializationResult> OnInitialized;

		public event Action<AdPlacement> OnAdCached;
		public event Action<AdPlacement> OnAdCacheFailed;

		public virtual void Initialize()
		{
			LoadSettings();
		}

		private void LoadSettings()
		{
			PhoenixCore phoenix = PhoenixCore.Instance;
			if (phoenix == null)
			{
				return;
			}

			SettingsDatabase settings = phoenix.Settings;

			// Both the general and the tag-specific key write the same field, so whichever setting
			// arrives last wins; for tag "fuse" the specific key is pf-ad-cache-timeout-fuse.
			settings.Subscribe(settingsKeyAdCacheTimeout, (float newValue) =>
			{
				AdCacheTimeout = newValue;
			});

			string specific = string.Format(settingsKeyAdCacheTimeoutSpecific, GetTag());
			settings.Subscribe(specific, (float newValue) =>
			{
				AdCacheTimeout = newValue;
			});
		}

		#region Show Caching Code
		public virtual void ShowAd(AdPlacement adPlacement)
		{
			if (!SDK_IsAdCached(adPlacement))
			{
				CacheAd(adPlacement, true);
			}
			else
			{
				SDK_ShowAd(adPlacement);
			}
		}

		public virtual void CacheAd(AdPlacement adPlacement)
		{
			CacheAd(adPlacement, false);
		}

		public virtual void CacheAd(AdPlacement adPlacement, bool showAfterCache)
		{
			// A second request while a slot is loading is dropped, including its show flag, so a
			// show requested now happens only if the first request asked for one.
			if (IsAdBeingCached(adPlacement))
			{
				Debug.Log("Ignoring CacheAd for AdPlacement \"" + adPlacement.ID + "\" because it's already being cached.");
				return;
			}

			SDK_CacheAd(adPlacement);

			ListenForCacheCompletion(adPlacement, showAfterCache);
		}

		public virtual bool IsAdBeingCached(AdPlacement adPlacement)
		{
			return adsBeingCached.Contains(adPlacement);
		}

		public bool IsAdCached(AdPlacement adPlacement)
		{
			return SDK_IsAdCached(adPlacement);
		}

		protected void ListenForCacheCompletion(AdPlacement adPlacement, bool autoShow)
		{
			// Marked before the coroutine starts so repeat CacheAd calls in the same frame are
			// ignored.
			adsBeingCached.Add(adPlacement);
			StartCoroutine(UpdateCacheListen(adPlacement, autoShow));
		}

		private IEnumerator UpdateCacheListen(AdPlacement adPlacement, bool autoShow)
		{
			float currentTime = 0.0f;
			bool isCaching = true;

			while (isCaching)
			{
				yield return new WaitForSeconds(1.0f);

				bool isDoneCaching = SDK_IsAdCached(adPlacement);
				if (isDoneCaching)
				{
					isCaching = false;
					adsBeingCached.Remove(adPlacement);
					OnCached(adPlacement, autoShow);
					break;
				}
				else
				{
					// Counts whole one-second checks: with timeout 20 the slot fails after the
					// 20th not-ready check, about 20 seconds; 2.5 allows 3 checks.
					currentTime++;
					isCaching = currentTime < AdCacheTimeout;

					if (!isCaching)
					{
						adsBeingCached.Remove(adPlacement);
						OnCacheFailed(adPlacement);
					}
				}
			}
		}

		protected virtual void OnCached(AdPlacement adPlacement, bool autoShow)
		{
			Debug.Log("Ad cache done for AdPlacement \"" + adPlacement.ID + "\".");
			FireCachedEvent(adPlacement);

			if (autoShow)
			{
				// The ad is normally ready now, so this reaches SDK_ShowAd; if it has gone again,
				// loading restarts.
				ShowAd(adPlacement);
			}
		}

		protected virtual void OnCacheFailed(AdPlacement adPlacement)
		{
			Debug.LogWarning("Cache failed for AdPlacement \"" + adPlacement.ID + "\" using AdProvider \"" + GetTag() + "\".");
			FireCacheFailedEvent(adPlacement);
		}

		protected abstract bool SDK_CanShowAd(AdPlacement adPlacement);
		protected abstract void SDK_ShowAd(AdPlacement adPlacement);
		protected abstract void SDK_CacheAd(AdPlacement adPlacement);
		protected abstract bool SDK_IsAdCached(AdPlacement adPlacement);
		#endregion
		#region Event Fire Methods

		protected void FireInitializedEvent(InitializationResult result)
		{
			// State is set before listeners run so GetAdProviderByPlacement already sees the
			// result inside them.
			Initialized = true;
			this.InitializationResult = result;

			if (OnInitialized != null)
			{
				OnInitialized(result);
			}
		}

		protected void FireCachedEvent(AdPlacement adPlacement)
		{
			if (OnAdCached != null)
			{
				OnAdCached(adPlacement);
			}
		}

		protected void FireCacheFailedEvent(AdPlacement adPlacement)
		{
			if (OnAdCacheFailed != null)
			{
				OnAdCacheFailed(adPlacement);
			}
		}
		#endregion
		public abstract string GetTag();
		public abstract InitializationPriority GetInitializationPriority();
	}
}
