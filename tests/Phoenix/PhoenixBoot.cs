using System;
using System.IO;
using Phoenix;
using Phoenix.Ads;
using Phoenix.Ads.AdProviders;
using Phoenix.Ads.AdProviders.Fuse;
using Phoenix.Billing;
using Phoenix.Billing.Integrations.Unibill;
using Unibill;
using UnityEngine;
using Parts = global::Example.Parts;

namespace Tests.Phoenix
{
    // Each test leaves the SDK stand-ins' static state clean for whatever test runs next.
    public abstract class PhoenixTest : IDisposable
    {
        public void Dispose()
        {
            FuseSDK.Reset();
            Unibiller.Reset();
        }
    }

    // The Phoenix objects of a Boot scene, in a fresh world: PhoenixCore reading the shipped settings file, the ad
    // providers under their root (GetMoreGames first, Fuse with its SDK object switched off), the Unibill biller and
    // one purchase. Nothing wakes before the first Host.Step, so a test may add to it first.
    class PhoenixBoot
    {
        public static readonly string Shipped = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "Phoenix", "OfflineSettings.xml"));

        public PhoenixCore Core;
        public AdProviderManager Providers;
        public FuseAdProvider Fuse;
        public FuseSDK Sdk;
        public GetMoreGamesAdProvider Gmg;
        public UnibillIntegration Unibill;
        public Purchase Coins;

        public static PhoenixBoot Build(string settings, string startScene = null)
        {
            // The game never unsubscribes from the SDKs' static events, so a fresh world clears them too.
            Host.Reset();
            FuseSDK.Reset();
            Unibiller.Reset();

            PhoenixBoot b = new PhoenixBoot();
            b.Core = Parts.Add<PhoenixCore>("Phoenix", null);
            b.Core.OfflineSettings = new OfflineSettingsFiletable();
            if (settings != null)
                b.Core.OfflineSettings.AndroidGoogleSettings = Host.MakeTextAsset("OfflineSettings", settings);
            b.Core.LoadStartScene = startScene != null;
            b.Core.StartScene = startScene;
            Transform root = b.Core.transform;

            b.Core.AdManager = Parts.Add<AdManager>("Ads", root);
            b.Providers = b.Core.AdManager.gameObject.AddComponent<AdProviderManager>();
            b.Core.AdManager.AdProviderManager = b.Providers;
            b.Providers.AdProvidersRoot = Parts.Obj("Providers", root).transform;
            b.Gmg = Parts.Add<GetMoreGamesAdProvider>("GetMoreGames", b.Providers.AdProvidersRoot);
            b.Fuse = Parts.Add<FuseAdProvider>("Fuse", b.Providers.AdProvidersRoot);
            b.Sdk = Parts.Add<FuseSDK>("FuseSDK", root);
            b.Sdk.gameObject.SetActive(false);
            b.Fuse.FuseSDKObject = b.Sdk;

            b.Core.BillerManager = Parts.Add<BillerManager>("Billing", root);
            b.Core.BillerManager.BillersRoot = b.Core.BillerManager.transform;
            b.Unibill = Parts.Add<UnibillIntegration>("Unibill", b.Core.BillerManager.BillersRoot);
            b.Core.BillerManager.PurchasesRoot = Parts.Obj("Purchases", root).transform;
            b.Coins = Parts.Add<Purchase>("Coins", b.Core.BillerManager.PurchasesRoot);
            b.Coins.ID = "coins-100";
            b.Coins.GooglePlay.Override = true;
            b.Coins.GooglePlay.ID = "coins_100";
            return b;
        }

        public static Ad AddAd(string placementId, AdShowMode mode, bool cacheOnStart)
        {
            Ad ad = Parts.Add<Ad>(placementId + "Ad", null);
            ad.PlacementID = placementId;
            ad.AdShowMode = mode;
            ad.CacheOnStart = cacheOnStart;
            return ad;
        }

        // Settings with the shipped ones plus more props.
        public static string ShippedWith(string props)
        {
            return Shipped.Replace("</Configuration>", props + "</Configuration>");
        }
    }
}
