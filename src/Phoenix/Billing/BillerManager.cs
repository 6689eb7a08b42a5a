/*
 * Gathers the Biller and Purchase components found under two assigned roots and makes the first
 * biller found the active one. Initialize must run before InitializeBiller, which passes this
 * manager to the chosen biller so the biller can read Purchases.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Phoenix.Billing
{
    public class BillerManager : MonoBehaviour
    {
        public List<Biller> Billers { get; private set; }

        public Biller Biller { get; private set; }

        public List<Purchase> Purchases { get; private set; }

        public Transform BillersRoot;
        public Transform PurchasesRoot;

        public void Initialize()
        {
            LoadBillers();
            LoadPurchases();

            // With no billers found, Biller stays null, so callers check Biller before calling
            // InitializeBiller.
            if (Billers.Count > 0)
                Biller = Billers[0];
        }

        public void InitializeBiller()
        {
            Biller.Initialize(this);
        }

        private void LoadPurchases()
        {
            Purchases = new List<Purchase>();
            if (PurchasesRoot != null)
                Purchases.AddRange(PurchasesRoot.GetComponentsInChildren<Purchase>());
        }

        private void LoadBillers()
        {
            // Both lists are rebuilt from scratch, and a root left unassigned just gives an empty
            // list.
            Billers = new List<Biller>();
            if (BillersRoot != null)
                Billers.AddRange(BillersRoot.GetComponentsInChildren<Biller>());
        }
    }
}
