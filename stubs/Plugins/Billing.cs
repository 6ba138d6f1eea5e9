// Stand-in for Ultimate Mobile billing (UM_InAppPurchaseManager, UM_PurchaseResult, UM_BillingConnectionResult, UM_InAppProduct, UltimateMobileSettings, IOSInAppPurchaseManager): answers unpaid.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The store connects, but no purchase is ever paid: Purchase answers a failed result unless a
/// test has set TestPurchasePaid itself.
/// </summary>
public class UM_InAppPurchaseManager : SA_Singleton<UM_InAppPurchaseManager> {
	/// <summary>Only a test's own call sets this; while false every purchase fails.</summary>
	public static bool TestPurchasePaid = false;

	private bool connected;
	internal readonly List<string> paidProducts = new List<string>();

	public void Init() {
		connected = true;
		dispatch("on_billing_connect_finished", new UM_BillingConnectionResult(true, "connected"));
	}

	public void Purchase(string productId) {
		UM_InAppProduct product = UltimateMobileSettings.Instance.GetProductById(productId);
		bool paid = connected && TestPurchasePaid;
		if (paid && !paidProducts.Contains(productId)) paidProducts.Add(productId);
		Debug.Log("Billing: purchase of " + productId + (paid ? " paid" : " not paid"));
		dispatch("on_purchase_flow_finished", new UM_PurchaseResult(paid, product));
	}
}

public class UM_PurchaseResult {
	public readonly bool isSuccess;
	public readonly UM_InAppProduct product;

	public UM_PurchaseResult(bool isSuccess, UM_InAppProduct product) {
		this.isSuccess = isSuccess;
		this.product = product;
	}
}

public class UM_BillingConnectionResult {
	public readonly bool isSuccess;
	public readonly string message;

	public UM_BillingConnectionResult(bool isSuccess, string message) {
		this.isSuccess = isSuccess;
		this.message = message;
	}
}

public class UM_InAppProduct {
	public string id;
}

/// <summary>The products configured for the game; empty until something adds them.</summary>
public class UltimateMobileSettings {
	public static readonly UltimateMobileSettings Instance = new UltimateMobileSettings();

	public List<UM_InAppProduct> InAppProducts = new List<UM_InAppProduct>();

	/// <summary>The configured product with that id, or a bare product when none is configured.</summary>
	public UM_InAppProduct GetProductById(string id) {
		foreach (UM_InAppProduct p in InAppProducts) {
			if (p.id == id) return p;
		}
		UM_InAppProduct bare = new UM_InAppProduct();
		bare.id = id;
		return bare;
	}
}

public class IOSInAppPurchaseManager : SA_Singleton<IOSInAppPurchaseManager> {
	/// <summary>Restores what was paid before: only products bought while TestPurchasePaid was set.</summary>
	public void restorePurchases() {
		List<string> paid = UM_InAppPurchaseManager.instance.paidProducts;
		Debug.Log("Billing: restored " + paid.Count + " purchases" + (paid.Count > 0 ? ": " + string.Join(", ", paid.ToArray()) : string.Empty));
		dispatch("restore_purchases_finished", paid.ToArray());
	}
}
