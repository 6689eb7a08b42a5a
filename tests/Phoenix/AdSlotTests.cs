/*
 * Tests ad slots in a booted Phoenix world: which placements the settings create, and how ads
 * added as parts show or preload through their slot's provider. Each test builds a fresh world
 * with PhoenixBoot.Build, adds Ad parts before the first Host.Run so they wake with it, then
 * advances time and checks Host.Log and FuseSDK zone availability. The second test also times a
 * slot that never loads against the fuse cache timeout.
 */
using System.Collections.Generic;
using System.Linq;
using Phoenix.Ads;
using UnityEngine;
using Xunit;

namespace Tests.Phoenix
{
    public class AdSlotTests
    {
        /// <summary>
        /// The log line expected once Fuse shows an ad in that zone; its presence or absence tells
        /// whether a Show reached the SDK.
        /// </summary>
        const string ShownZone0 = "FuseSDK: ad shown for zone \"zone-0\".";
        const string ShownZone1 = "FuseSDK: ad shown for zone \"zone-1\".";

        [Fact] // Job 34
        public void AdsInTheStartSceneShowOrPreloadTheirSlotsThroughTheSlotsProvider()
        {
            PhoenixBoot boot = PhoenixBoot.Build(PhoenixBoot.Shipped, "Game");
            Ad gameOver = null;
            // The Game scene's ads are created only when Phoenix loads it as the start scene.
            Host.RegisterScene("Game", () =>
            {
                // Manual with cacheOnStart true, so zone-0 is preloaded but not shown; moregames
                // is OnStart, which is what produces the OpenURL line.
                gameOver = PhoenixBoot.AddAd("gameover", AdShowMode.Manual, true);
                PhoenixBoot.AddAd("moregames", AdShowMode.OnStart, false);
            });
            Host.Run(4f);

            Assert.Contains("OpenURL: http://example.com/more-games", Host.Log);
            // The retry placement is listed though no Ad for it was added, so placements come from
            // settings, not from Ad parts.
            Assert.Equal(new[] { "gameover", "retry", "moregames" }, boot.Core.AdManager.AdPlacements.Select(p => p.ID));
            Assert.True(FuseSDK.IsAdAvailableForZoneID("zone-0"));
            Assert.DoesNotContain(ShownZone0, Host.Log);

            gameOver.Show();
            Assert.Contains(ShownZone0, Host.Log);
            Assert.False(FuseSDK.IsAdAvailableForZoneID("zone-0"));
        }

        [Fact]
        public void ShowBeforeLoadLoadsThenShowsAndASlotThatNeverLoadsFailsAfterItsCacheTimeout()
        {
            // pf-ad-3 adds a placement with no zone on fuse, pf-ad-5 names a placement "late", and
            // the fuse cache timeout becomes 3 seconds.
            PhoenixBoot boot = PhoenixBoot.Build(PhoenixBoot.ShippedWith(
                "<prop name=\"pf-ad-3\" value=\"nozone=fuse\"/><prop name=\"pf-ad-5\" value=\"late=gmg\"/>" +
                "<prop name=\"pf-ad-cache-timeout-fuse\" value=\"3\"/>"));
            Ad retry = PhoenixBoot.AddAd("retry", AdShowMode.Manual, false);
            Ad noZone = PhoenixBoot.AddAd("nozone", AdShowMode.Manual, false);
            Host.Run(3f);
            // pf-ad-4 is missing, so pf-ad-5 is never read.
            Assert.Null(boot.Core.AdManager.GetAdPlacement("late"));
            List<string> failed = new List<string>();
            // Subscribed after startup, so only failures caused by the Show and Cache below are
            // recorded.
            boot.Fuse.OnAdCacheFailed += placement => failed.Add(placement.ID);

            // Show before the ad has loaded starts the load and shows once loaded: nothing at
            // first, the zone-1 line after 1.5 s.
            retry.Show();
            noZone.Cache();
            Assert.DoesNotContain(ShownZone1, Host.Log);
            Host.Run(1.5f);
            Assert.Contains(ShownZone1, Host.Log);
            Assert.Empty(failed);

            // Now 3.5 s have passed since Cache, beyond the 3 s timeout, so only nozone fails;
            // retry had already loaded.
            Host.Run(2f);
            Assert.Equal(new[] { "nozone" }, failed);
        }
    }
}
