using System;
using System.IO;
using Phoenix;
using Phoenix.Ads;
using Phoenix.Ads.AdProviders;
using Phoenix.Ads.AdProviders.Fuse;
using Phoenix.Billing;
using Unibill;
using UnityEngine;
using Object = UnityEngine.Object;
using Parts = global::Example.Parts;

namespace Tests.Phoenix
{
    // The example's Boot scene in a fresh world, with the given settings text (null: no settings file) and start scene
    // (null: none). Nothing wakes before the first Host.Step, so a test may add to it first.
    class PhoenixBoot
    {
        public static readonly string Shipped = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "Phoenix", "OfflineSettings.xml"));

        public PhoenixCore Core;
        public AdProviderManager Providers;
        public FuseAdProvider Fuse;
        public GetMoreGamesAdProvider Gmg;
        public Purchase Purchase;

        public static PhoenixBoot Build(string settings, string startScene = null)
        {
            // The game never unsubscribes from the SDKs' static events, so a fresh world clears them too.
            Host.Reset();
            FuseSDK.Reset();
            Unibiller.Reset();
            global::Example.Boot.Build(settings != null ? Host.MakeTextAsset("OfflineSettings", settings) : null);

            PhoenixBoot b = new PhoenixBoot();
            b.Core = Object.FindObjectOfType<PhoenixCore>();
            b.Core.LoadStartScene = startScene != null;
            b.Core.StartScene = startScene;
            b.Providers = b.Core.AdManager.AdProviderManager;
            b.Fuse = Object.FindObjectOfType<FuseAdProvider>();
            b.Gmg = Object.FindObjectOfType<GetMoreGamesAdProvider>();
            b.Purchase = Object.FindObjectOfType<Purchase>();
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
