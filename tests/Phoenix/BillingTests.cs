/*
 * Tests the Unibill-backed biller that Phoenix starts. Covered are the inventory file it writes
 * from Purchase parts, title and price lookups, the events it raises for purchase and restore, and
 * waiting out a biller that fails to start before the start scene loads. Listen turns each biller
 * event into a short string in arrival order, so one assertion checks both which events fired and
 * their order.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Phoenix.Billing;
using Phoenix.Billing.Integrations.Unibill;
using Unibill;
using Unibill.Impl;
using UnityEngine;
using Parts = global::Example.Parts;
using Xunit;

namespace Tests.Phoenix
{
    public class BillingTests
    {
        [Fact] // Job 35
        public void BillerStartsOnTheWrittenInventoryAndTheStoreAnswersUnpaid()
        {
            PhoenixBoot boot = PhoenixBoot.Build(PhoenixBoot.Shipped);
            string id = boot.Purchase.ID;
            // Set before the first Run, so the written inventory carries "removeads" as the Google
            // Play id of this purchase.
            boot.Purchase.GooglePlay.Override = true;
            boot.Purchase.GooglePlay.ID = "removeads";
            Host.Run(3f);

            Biller biller = boot.Core.Biller;
            Assert.IsType<UnibillIntegration>(biller);
            Assert.Equal(new[] { boot.Purchase }, boot.Core.BillerManager.Purchases);
            Assert.Contains("Biller initialized.", Host.Log);
            // The inventory is read back as JSON from persistentDataPath and the purchase is found
            // under its own ID.
            using (JsonDocument inventory = JsonDocument.Parse(File.ReadAllText(Application.persistentDataPath + "/unibillInventory.json.txt")))
            {
                JsonElement item = inventory.RootElement.GetProperty("purchasableItems").GetProperty(id);
                Assert.Equal("removeads", item.GetProperty("platforms").GetProperty("GooglePlay").GetProperty("GooglePlay.Id").GetString());
            }
            // The Unibill utility object is placed under the biller's transform.
            Assert.Same(biller.transform, Object.FindObjectOfType<UnibillUnityUtil>().transform.parent);
            Assert.Equal("RemoveAds", biller.GetPurchaseTitle(id));
            Assert.Equal("1", biller.GetPurchasePrice(id));

            // Answers are checked right after the calls with no frames run, so the biller raises
            // these events during the calls themselves.
            List<string> answers = Listen(biller);
            biller.InitiatePurchase(id);
            biller.RestoreTransactions();
            // Unpaid store: the purchase fails, the restore still reports success, and the
            // purchase count stays 0.
            Assert.Equal(new[] { "failed " + id, "restored True" }, answers);
            Assert.Equal(0, biller.GetPurchaseCount(id));
        }

        [Fact]
        public void PaidStorePurchaseCompletesThroughTheBillersEventWithItsId()
        {
            PhoenixBoot boot = PhoenixBoot.Build(PhoenixBoot.Shipped);
            Host.Run(3f);
            // Set after startup; it only affects purchases made from here on.
            Unibiller.Paid = true; // test-only switch: the stand-in answers unpaid otherwise

            List<string> answers = Listen(boot.Core.Biller);
            boot.Core.Biller.InitiatePurchase(boot.Purchase.ID);
            Assert.Equal(new[] { "complete " + boot.Purchase.ID }, answers);
        }

        [Fact]
        public void BillerThatFailsToStartIsWaitedForUntilItsTimeoutThenTheStartSceneLoads()
        {
            PhoenixBoot boot = PhoenixBoot.Build(PhoenixBoot.Shipped, "Game");
            Host.RegisterScene("Game", () => { });
            // A second Purchase with the same ID makes billing initialization throw, which the
            // first 4 s show as a logged error with the start scene held back.
            Parts.Add<Purchase>("Duplicate", boot.Core.BillerManager.PurchasesRoot).ID = boot.Purchase.ID;
            Host.Run(4f);
            Assert.Contains(Host.Log, line => line.StartsWith("Error: Critical exception whilst initializing billing"));
            Assert.NotEqual("Game", Application.loadedLevelName);

            // At 8 s the 5 s timeout named in the warning has passed, and the start scene loads
            // despite the failed biller.
            Host.Run(4f);
            Assert.Contains("Warning: Biller took too long to initialize! (timout = 5 seconds)", Host.Log);
            Assert.Equal("Game", Application.loadedLevelName);
        }

        /// <summary>
        /// Subscribes to every biller event and returns the list those events append to, so a
        /// caller must call this before starting a purchase or restore.
        /// </summary>
        static List<string> Listen(Biller biller)
        {
            List<string> answers = new List<string>();
            biller.OnPurchaseComplete += (id, receipt) => answers.Add("complete " + id);
            biller.OnPurchaseFailed += id => answers.Add("failed " + id);
            biller.OnPurchaseCancelled += id => answers.Add("cancelled " + id);
            biller.OnTransactionsRestored += ok => answers.Add("restored " + ok);
            return answers;
        }
    }
}
