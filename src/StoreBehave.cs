/*
 * Connects game objects to in-app purchases through the UM_InAppPurchaseManager singleton.
 * StartIAP stores the caller and starts billing, which later answers with
 * InAppProductsReadyCallBack and a success flag. BuyProduct answers with
 * InAppProductsBoughtCallBack and the result, which is also kept in result. callBackObj is not set
 * in Awake, so a StartIAP or BuyProduct call must come before these events.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreBehave : MonoBehaviour {
	public const string CONSUMABLE_PRODUCT_ID 	 = "ConsumableExample";
	public const string NON_CONSUMABLE_PRODUCT_ID 	 = "NonConsumableExample";

	[HideInInspector]
	public GameObject callBackObj;
	[HideInInspector]public	bool ready;
	[HideInInspector] public UM_PurchaseResult result;

	void Awake () {
		SA_Singleton<UM_InAppPurchaseManager>.instance.addEventListener("on_purchase_flow_finished", OnPurchaseFinished);	
		SA_Singleton<UM_InAppPurchaseManager>.instance.addEventListener("on_billing_connect_finished", OnConnectFinished);	
	}
	
	public void StartIAP (GameObject caller) {
		callBackObj = caller;
		SA_Singleton<UM_InAppPurchaseManager>.instance.Init();	
	}
	
	public List<UM_InAppProduct> ProductResult () {
		// The list comes from the plugin's settings asset, not from the store connection.
		return UltimateMobileSettings.Instance.InAppProducts;
	}

	public void BuyProduct (string prodID, GameObject caller) {
		callBackObj = caller;
		
		SA_Singleton<UM_InAppPurchaseManager>.instance.Purchase(prodID);
	}

	public void IosRestorePurchases () {
		// Calls the iOS manager directly, and no listener here reports the outcome.
		IOSInAppPurchaseManager.instance.restorePurchases();
	}

	void OnPurchaseFinished (CEvent e) {
		UM_PurchaseResult result = e.data as UM_PurchaseResult;
		this.result = result;
		callBackObj.SendMessage("InAppProductsBoughtCallBack", result);
	}
	
	void OnConnectFinished (CEvent e) {
		UM_BillingConnectionResult result = e.data as UM_BillingConnectionResult;
		
		callBackObj.SendMessage("InAppProductsReadyCallBack", result.isSuccess);
	}
}
