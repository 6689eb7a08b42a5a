using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Phoenix.Billing;
using Unibill;
using Unibill.Impl;
using UnityEngine;
using Parts = global::Example.Parts;
using Xunit;

namespace Tests.Phoenix
{
    public class BillingTests : PhoenixTest
    {
        [Fact] // Job 35
        public void BillerStartsOnTheWrittenInventoryAndTheStoreAnswersUnpaid()
        {
            PhoenixBoot boot = PhoenixBoot.Build(PhoenixBoot.Shipped);
            Host.Run(3f);

            Biller biller = boot.Core.Biller;
            Assert.Same(boot.Unibill, biller);
            Assert.Equal(new[] { boot.Coins }, boot.Core.BillerManager.Purchases);
            Assert.Contains("Biller initialized.", Host.Log);
            using (JsonDocument inventory = JsonDocument.Parse(File.ReadAllText(Application.persistentDataPath + "/unibillInventory.json.txt")))
            {
                JsonElement coins = inventory.RootElement.GetProperty("purchasableItems").GetProperty("coins-100");
                Assert.Equal("coins_100", coins.GetProperty("platforms").GetProperty("GooglePlay").GetProperty("GooglePlay.Id").GetString());
            }
            Assert.Same(biller.transform, Object.FindObjectOfType<UnibillUnityUtil>().transform.parent);
            Assert.Equal("Coins", biller.GetPurchaseTitle("coins-100"));
            Assert.Equal("1", biller.GetPurchasePrice("coins-100"));

            List<string> answers = Listen(biller);
            biller.InitiatePurchase("coins-100");
            biller.RestoreTransactions();
            Assert.Equal(new[] { "failed coins-100", "restored True" }, answers);
            Assert.Equal(0, biller.GetPurchaseCount("coins-100"));
        }

        [Fact]
        public void PaidStorePurchaseCompletesWithReceiptAndCounts()
        {
            PhoenixBoot boot = PhoenixBoot.Build(PhoenixBoot.Shipped);
            Host.Run(3f);
            Unibiller.Paid = true; // test-only switch: the stand-in answers unpaid otherwise

            List<string> answers = Listen(boot.Core.Biller);
            boot.Core.Biller.InitiatePurchase("coins-100");
            Assert.Equal(new[] { "complete coins-100 receipt-coins-100-1" }, answers);
            Assert.Equal(1, boot.Core.Biller.GetPurchaseCount("coins-100"));
        }

        [Fact]
        public void BillerThatFailsToStartIsWaitedForUntilItsTimeoutThenTheStartSceneLoads()
        {
            PhoenixBoot boot = PhoenixBoot.Build(PhoenixBoot.Shipped, "Game");
            Host.RegisterScene("Game", () => { });
            Parts.Add<Purchase>("MoreCoins", boot.Core.BillerManager.PurchasesRoot).ID = "coins-100";
            Host.Run(4f);
            Assert.Contains(Host.Log, line => line.StartsWith("Error: Critical exception whilst initializing billing"));
            Assert.NotEqual("Game", Application.loadedLevelName);

            Host.Run(4f);
            Assert.Contains("Warning: Biller took too long to initialize! (timout = 5 seconds)", Host.Log);
            Assert.Equal("Game", Application.loadedLevelName);
        }

        static List<string> Listen(Biller biller)
        {
            List<string> answers = new List<string>();
            biller.OnPurchaseComplete += (id, receipt) => answers.Add("complete " + id + " " + receipt);
            biller.OnPurchaseFailed += id => answers.Add("failed " + id);
            biller.OnPurchaseCancelled += id => answers.Add("cancelled " + id);
            biller.OnTransactionsRestored += ok => answers.Add("restored " + ok);
            return answers;
        }
    }
}
