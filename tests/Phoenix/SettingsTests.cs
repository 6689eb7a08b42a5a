/*
 * Tests the settings database that PhoenixCore fills at boot. Covered are reading the shipped
 * file, picking a file per platform, culture-independent float parsing, pushing values to
 * subscribers such as TestTarget, dropping destroyed subscribers, and reporting missing or
 * malformed files. Each test builds a fresh world, runs it so the settings load, then reads values
 * through GetSetting or TryGetSetting, or through the fields pushed into TestTarget.
 */
using System.Globalization;
using Phoenix;
using UnityEngine;
using Xunit;

namespace Tests.Phoenix
{
    public class SettingsTests
    {
        [Fact] // Job 32
        public void ShippedSettingsAreReadAndSubscribersToldOfCurrentAndLaterValues()
        {
            PhoenixBoot boot = PhoenixBoot.Build(PhoenixBoot.Shipped);
            // TestTarget subscribes to the test keys; it is found before the first Run so its
            // fields reflect every value it is told.
            TestTarget target = Object.FindObjectOfType<TestTarget>();
            Host.Run(2f);

            SettingsDatabase settings = boot.Core.Settings;
            Assert.True(settings.AreSettingsLoaded);
            Assert.Equal("gameover=fuse", settings.GetSetting("pf-ad-0"));
            // GetMoreGames subscribed to its link after the file was read: told of the current value.
            Assert.Equal(settings.GetSetting("pf-gmg-link"), boot.Gmg.url);

            boot.Core.Test(); // "Force refresh": later values of the test keys
            Assert.Equal(5f, target.TestFloat);
            Assert.Equal("String2", target.TestString);
        }

        [Theory]
        [InlineData(RuntimePlatform.Android, "android")]
        [InlineData(RuntimePlatform.IPhonePlayer, "ios")]
        [InlineData(RuntimePlatform.WP8Player, "wp8")]
        public void EachPlatformReadsItsOwnSettingsFile(RuntimePlatform platform, string file)
        {
            // The default file and each platform's file carry a different "file" prop, so
            // GetSetting("file") shows which one was read.
            PhoenixBoot boot = PhoenixBoot.Build(PhoenixBoot.ShippedWith("<prop name=\"file\" value=\"android\"/>"));
            boot.Core.OfflineSettings.IosSettings = Host.MakeTextAsset("Ios", PhoenixBoot.ShippedWith("<prop name=\"file\" value=\"ios\"/>"));
            boot.Core.OfflineSettings.WP8Settings = Host.MakeTextAsset("WP8", PhoenixBoot.ShippedWith("<prop name=\"file\" value=\"wp8\"/>"));
            // The file is chosen when settings load, so the platform and the extra files are set
            // before the first Run.
            Host.Platform = platform;
            Host.Run(1f);
            Assert.Equal(file, boot.Core.Settings.GetSetting("file"));
        }

        [Fact]
        public void FloatsWrittenWithADotAreReadOnADeviceWithADecimalComma()
        {
            // The current culture is saved here and restored in finally, so the comma culture
            // cannot leak into later tests.
            CultureInfo culture = CultureInfo.CurrentCulture;
            // InvariantCulture is read-only, so a clone is needed to change its separators.
            CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            // With a comma decimal and dot grouping, a culture-dependent parse would not read
            // "2.5" as 2.5, so an exact 2.5 shows the value is parsed independently of culture.
            comma.NumberFormat.NumberDecimalSeparator = ",";
            comma.NumberFormat.NumberGroupSeparator = ".";
            CultureInfo.CurrentCulture = comma;
            try
            {
                PhoenixBoot boot = PhoenixBoot.Build(PhoenixBoot.ShippedWith("<prop name=\"pf-test-float\" value=\"2.5\"/>"));
                TestTarget target = Object.FindObjectOfType<TestTarget>();
                Host.Run(1f);
                Assert.Equal(2.5f, target.TestFloat);
                float read;
                // Both paths are checked: the value pushed to a subscriber and the typed read
                // through TryGetSetting.
                Assert.True(boot.Core.Settings.TryGetSetting("pf-test-float", out read));
                Assert.Equal(2.5f, read);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void SubscriberWhoseObjectIsDestroyedIsNoLongerTold()
        {
            PhoenixBoot boot = PhoenixBoot.Build(PhoenixBoot.Shipped);
            TestTarget target = Object.FindObjectOfType<TestTarget>();
            Host.Run(1f);
            // Destroy takes effect at the end of the frame, hence the Step before Test.
            Object.Destroy(target.gameObject);
            Host.Step();

            boot.Core.Test();
            // The values stay the ones told before the destroy, not Test's later 5 and "String2".
            Assert.Equal(15f, target.TestFloat);
            Assert.Equal("String1", target.TestString);
        }

        /// <summary>
        /// Cases: no file at all, XML that does not close, the wrong root node, and a Phoenix root
        /// with no Configuration node.
        /// </summary>
        [Theory]
        [InlineData(null, "Warning: No Phoenix settings could be found")]
        [InlineData("<Phoenix><Configuration>", "File can't be parsed")]
        [InlineData("<Settings/>", "Root node \"Phoenix\" could not be found")]
        [InlineData("<Phoenix/>", "Configuration node \"Configuration\" could not be found")]
        public void MissingOrBadSettingsAreReportedAndPhoenixStartsWithoutSlots(string file, string report)
        {
            PhoenixBoot boot = PhoenixBoot.Build(file);
            Host.Run(2f);

            Assert.Contains(Host.Log, line => line.Contains(report));
            Assert.False(boot.Core.Settings.AreSettingsLoaded);
            // Without settings no placements exist, yet Phoenix still finishes initializing.
            Assert.Null(boot.Core.AdManager.GetAdPlacement("moregames"));
            Assert.Contains("--- Phoenix initialized ---", Host.Log);
        }
    }
}
