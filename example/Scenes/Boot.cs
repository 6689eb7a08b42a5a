// The "Boot" scene: Phoenix (settings, ads, billing) starts, then loads the main menu.
using Phoenix;
using Phoenix.Ads;
using Phoenix.Ads.AdProviders;
using Phoenix.Ads.AdProviders.Fuse;
using Phoenix.Billing;
using Phoenix.Billing.Integrations.Unibill;
using UnityEngine;

namespace Example
{
    public static class Boot
    {
        public static void Build()
        {
            Build(Parts.Data("Phoenix/OfflineSettings.xml"));
        }

        // The scene with another offline settings file (null: none).
        public static void Build(TextAsset settings)
        {
            PhoenixCore phoenix = Parts.Add<PhoenixCore>("Phoenix", null);
            phoenix.UseOfflineSettings = true;
            phoenix.OfflineSettings = new OfflineSettingsFiletable { AndroidGoogleSettings = settings };
            phoenix.LoadStartScene = true;
            phoenix.StartScene = "MainMenu";
            Transform root = phoenix.transform;

            // ads: the providers under their root, the Fuse SDK object switched on by its provider
            phoenix.AdManager = Parts.Add<AdManager>("AdManager", root);
            AdProviderManager providers = phoenix.AdManager.gameObject.AddComponent<AdProviderManager>();
            phoenix.AdManager.AdProviderManager = providers;
            providers.AdProvidersRoot = Parts.Obj("AdProviders", providers.transform).transform;
            FuseSDK sdk = Parts.Add<FuseSDK>("FuseSDK", root);
            sdk.StartAutomatically = true;
            sdk.gameObject.SetActive(false);
            Parts.Add<FuseAdProvider>("Fuse", providers.AdProvidersRoot).FuseSDKObject = sdk;
            Parts.Add<GetMoreGamesAdProvider>("GetMoreGames", providers.AdProvidersRoot);

            // billing: the Unibill biller and one purchase
            phoenix.BillerManager = Parts.Add<BillerManager>("BillerManager", root);
            phoenix.BillerManager.BillersRoot = Parts.Obj("Billers", phoenix.BillerManager.transform).transform;
            Parts.Add<UnibillIntegration>("Unibill", phoenix.BillerManager.BillersRoot);
            phoenix.BillerManager.PurchasesRoot = Parts.Obj("Purchases", phoenix.BillerManager.transform).transform;
            Purchase removeAds = Parts.Add<Purchase>("RemoveAds", phoenix.BillerManager.PurchasesRoot);
            removeAds.ID = "com.example.removeads";
            removeAds.IsCurrency = false;
            removeAds.IsConsumable = false;

            Parts.Add<TestTarget>("TestTarget", null);
        }
    }
}
