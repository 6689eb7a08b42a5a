/*
 * A base for store integrations, in which callers ask for setup, purchases and restores and hear
 * the outcomes later through events, not return values. A subclass fills in the abstract calls and
 * reports back only through the protected Fire helpers, because C# lets a derived class subscribe
 * to an inherited event but not raise it. Handlers must be attached before the subclass fires,
 * since a raised event reaches only its current subscribers.
 */
using System;
using UnityEngine;

namespace Phoenix.Billing
{
    /// <summary>
    /// Base for a store integration. BillerManager hands itself to Initialize; the subclass raises
    /// OnInitialized when its store is ready (PhoenixCore waits for it) and answers purchases,
    /// refunds and restores through the Fire methods.
    /// </summary>
    public abstract class Biller : MonoBehaviour
    {
        public event Action<BillerInitializationResult> OnInitialized;
        /// <summary>
        /// The purchase id comes first and the receipt second, the order FirePurchaseCompleteEvent
        /// passes them in.
        /// </summary>
        public event Action<string, string> OnPurchaseComplete;
        public event Action<string> OnPurchaseCancelled;
        public event Action<string> OnPurchaseFailed;
        public event Action<string> OnPurchaseRefunded;
        public event Action<bool> OnTransactionsRestored;

        public abstract void Initialize(BillerManager billerManager);

        public abstract void InitiatePurchase(string purchaseId);

        public abstract string GetPurchasePrice(string purchaseId);

        public abstract string GetPurchaseTitle(string purchaseId);

        public abstract int GetPurchaseCount(string purchaseId);

        public abstract void RestoreTransactions();

        protected void FireInitializedEvent(BillerInitializationResult result)
        {
            // With no subscribers the event is null, so this check keeps an unheard result from
            // throwing.
            if (OnInitialized != null)
                OnInitialized(result);
        }

        protected void FirePurchaseCompleteEvent(string purchaseId, string receipt)
        {
            if (OnPurchaseComplete != null)
                OnPurchaseComplete(purchaseId, receipt);
        }

        protected void FirePurchaseCancelledEvent(string purchaseId)
        {
            if (OnPurchaseCancelled != null)
                OnPurchaseCancelled(purchaseId);
        }

        protected void FirePurchaseFailedEvent(string purchaseId)
        {
            if (OnPurchaseFailed != null)
                OnPurchaseFailed(purchaseId);
        }

        protected void FirePurchaseRefundedEvent(string purchaseId)
        {
            if (OnPurchaseRefunded != null)
                OnPurchaseRefunded(purchaseId);
        }

        /// <summary>
        /// The flag tells listeners whether restoring transactions succeeded.
        /// </summary>
        protected void FireTransactionsRestoredEvent(bool success)
        {
            if (OnTransactionsRestored != null)
                OnTransactionsRestored(success);
        }
    }
}
