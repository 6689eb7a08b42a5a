/*
 * Boots the Phoenix ad setup from a configuration text and checks how ad providers start.
 * PhoenixBoot.Build creates the core and providers. Host.Run then advances time while providers
 * initialize in priority order, one waiting on another, and each success, failure or timeout is
 * logged. The tests read the order of those log lines, each provider's InitializationResult and
 * the AdManager's placements.
 */
using Phoenix.Ads;
using Phoenix.Ads.AdProviders;
using UnityEngine;
using Parts = global::Example.Parts;
using Xunit;

namespace Tests.Phoenix
{
    public class AdNetworkTests
    {
        [Fact] // Job 33
        public void ProvidersStartByPriorityFuseJoinsItsConfigurationAndGetMoreGamesOpensItsLink()
        {
            PhoenixBoot boot = PhoenixBoot.Build(PhoenixBoot.Shipped);
            // Set before running, so this value replaces the configured zone for the gameover
            // placement, while retry keeps its configured zone.
            FuseSDK.GameConfiguration["pf-fuse-zoneid-gameover"] = "zone-remote";
            Host.Run(3f);

            // Fuse (High) starts before GetMoreGames (Low).
            Assert.Equal(new AdProvider[] { boot.Fuse, boot.Gmg }, boot.Providers.AdProviders);
            // The log order shows boot.Fuse finished initializing before boot.Gmg.
            Assert.True(Host.Log.IndexOf("AdProvider \"fuse\" initialized successfully.") < Host.Log.IndexOf("AdProvider \"gmg\" initialized successfully."));
            Assert.True(boot.Fuse.InitializationResult.WasSuccessful);
            Assert.Equal("fuse-app-0", boot.Fuse.FuseSDKObject.AndroidAppID);

            AdManager ads = boot.Core.AdManager;
            Assert.Equal("zone-remote", boot.Fuse.GetZoneID(ads.GetAdPlacement("gameover")));
            Assert.Equal("zone-1", boot.Fuse.GetZoneID(ads.GetAdPlacement("retry")));

            // Showing a boot.Gmg ad logs an OpenURL line as the last entry.
            boot.Gmg.ShowAd(ads.GetAdPlacement("moregames"));
            Assert.Equal("OpenURL: http://example.com/more-games", Host.Log[Host.Log.Count - 1]);
        }

        [Fact]
        public void FuseLoginErrorFailsFuseAloneAndItsSlotsGetNoProvider()
        {
            // With the app id key renamed in the configuration, boot.Fuse fails its login and is
            // disabled. Its gameover placement gets no provider, while boot.Gmg still serves
            // moregames.
            PhoenixBoot boot = PhoenixBoot.Build(PhoenixBoot.Shipped.Replace("pf-fuse-appid", "unused"));
            Host.Run(3f);

            Assert.False(boot.Fuse.InitializationResult.WasSuccessful);
            Assert.False(boot.Fuse.enabled);
            Assert.Contains("Warning: AdProvider \"fuse\" initialization failed. Message: Fuse error: InvalidAppID", Host.Log);
            AdManager ads = boot.Core.AdManager;
            Assert.Null(ads.GetAdProviderByPlacement(ads.GetAdPlacement("gameover")));
            Assert.Same(boot.Gmg, ads.GetAdProviderByPlacement(ads.GetAdPlacement("moregames")));
        }

        [Fact]
        public void ProviderThatNeverAnswersTimesOutThenTheNextStarts()
        {
            PhoenixBoot boot = PhoenixBoot.Build(PhoenixBoot.Shipped);
            // A High-priority provider that never reports back. After eight seconds boot.Gmg is
            // still waiting and moregames is not yet registered.
            Parts.Add<SilentProvider>("Silent", boot.Providers.AdProvidersRoot);
            Host.Run(8f);
            Assert.False(boot.Gmg.Initialized);
            Assert.Null(boot.Core.AdManager.GetAdPlacement("moregames"));

            // Four more seconds pass the 10-second timeout, after which boot.Gmg starts and
            // moregames appears.
            Host.Run(4f);
            Assert.Contains("Warning: AdProvider \"Silent\" with tag \"silent\" timed out whilst initializing (timeout = 10 seconds).", Host.Log);
            Assert.True(boot.Gmg.Initialized);
            Assert.NotNull(boot.Core.AdManager.GetAdPlacement("moregames"));
        }

        // An ad network whose SDK never reports back.
        class SilentProvider : AdProvider
        {
            public override string GetTag() { return "silent"; }
            public override InitializationPriority GetInitializationPriority() { return InitializationPriority.High; }
            protected override bool SDK_CanShowAd(AdPlacement adPlacement) { return false; }
            protected override void SDK_ShowAd(AdPlacement adPlacement) { }
            protected override void SDK_CacheAd(AdPlacement adPlacement) { }
            protected override bool SDK_IsAdCached(AdPlacement adPlacement) { return false; }
        }
    }
}
