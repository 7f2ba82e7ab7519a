/*
 * Drives a single-product purchase screen through Google Play billing. Showing the screen
 * subscribes the billing handlers and initializes the service, the billing-supported callback
 * queries inventory, and the inventory result fills in the price and enables buying. Taps on the
 * purchase or restore colliders start a request, and the shared purchasing flag lets only one run
 * at a time. A successful purchase or restore sets isPro, stores it in PlayerPrefs and hides both
 * buttons. Hiding the screen removes the handlers and unbinds the service.
 */
using UnityEngine;
using System.Collections.Generic;

public class Purchase : SceneBase
{
	private TextMesh price;

	private string[] productIdentifiers;

	private bool isOk;

	private string[] prodIdList;

	private bool purchasing;

	private Transform restoreButton;

	private Transform purchaseButton, messageText;

	private TextMesh message;

	protected override void OnShown ()
	{
		// refresh
		productIdentifiers = new string[] { "pro_pack_ball_soccer" };
		// Subscribes before RequestProductsInfo initializes billing, so the billing-supported
		// callback that starts the inventory query has a listener.
		StartIt();
		RequestProductsInfo();
	}

	protected override void OnHide ()
	{
		// always invoke
		FinalizeIt();
	}

	protected override void Tick ()
	{
		if (Input.GetMouseButtonUp(0) || Input.GetKeyDown (KeyCode.Escape)) {
			switch (GetMouseCollider()) {
				case "Back" :
					LoadNewLevel("Menu", 0.2f);
					break;
				case "Pro" :
					// Index 0 is the only identifier set in OnShown.
					PurchaseProduct(productIdentifiers[0]);
					break;
				case "Restore" :
					RestoreProducts();
					break;
			}
		}
	}

	/**
	 * UI
	 */
	protected override void ArrangeScreen ()
	{
		price = GameObject.Find("Purchase").transform.FindChild("Price").GetComponent<TextMesh>();

		// load cached parent
		restoreButton = GameObject.Find("Restore").transform;
		purchaseButton = GameObject.Find("Purchase").transform;

		messageText = GameObject.Find("Message").transform;
		message = messageText.GetComponent<TextMesh>();

		SettleGO(GameObject.Find("Back").transform, -0.5f, 0, 1.01f, 0, 1.0f, false, true, HorizontalAlign.LEFT, VerticalAlign.NONE);
		// Puts the button's left edge just past the screen's left edge, e.g. scrSize.x 10 and
		// scale.x 1 give -5.05 + 0.5 = -4.55.
		GameObject.Find("BackButton").transform.position = new Vector3(-scrSize.x / 2.0f * 1.01f + GameObject.Find("BackButton").transform.localScale.x / 2.0f, 0.9f, 0.98f);

		SettleGO(purchaseButton, 0.48f, -0.35f, 0.98f, 0f, 0.17f, false, true, HorizontalAlign.RIGHT, VerticalAlign.NONE);

		SettleGO(restoreButton, 0.48f, 0.5f, 0.98f, 0f, 0.1f, false, true, HorizontalAlign.RIGHT, VerticalAlign.TOP);

		messageText.position = new Vector3(-scrSize.x / 2.0f * 0.95f, -0.53f, 0.98f);
			
		// A player who is already pro sees neither button.
		if (isPro) {
			purchaseButton.gameObject.SetActive(false);
			restoreButton.gameObject.SetActive(false);
		}
	}

	/****************************
	 * Purchase
	 ***************************/
	private void RestoreProducts () 
	{
		// isOk becomes true only after an inventory query returns SKU info, so restore and
		// purchase do nothing until the price has loaded.
		if (isOk && productIdentifiers != null && !purchasing) {
			purchasing = true;
			Restore();
		}
	}

	private void PurchaseProduct (string product)
	{
		if (isOk && !purchasing && !isPro) {
			purchasing = true;
			PurchaseIt(product);
		}
	}

	private void Purchased (string productCode)
	{
		isPro = true;
		PlayerPrefs.SetInt("IsPro", 1);
		restoreButton.gameObject.SetActive(false);
		purchaseButton.gameObject.SetActive(false);
		ShowMessage("Purchase Successful");
		AdMob.destroyBanner();
	}

	private void ShowMessage (string text)
	{
		message.text = text;
	}

	private void StartIt ()
	{
		GoogleIABManager.billingSupportedEvent += BillingSupportedEvent;
		GoogleIABManager.purchaseSucceededEvent += PurchaseSucceededEvent;
		GoogleIABManager.queryInventorySucceededEvent += QueryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += QueryInventoryFailedEvent;
		GoogleIABManager.purchaseFailedEvent += PurchaseFailedEvent;
	}

	private void PurchaseFailedEvent (string error)
	{
		// leave market
		purchasing = false;
		ShowMessage("Purchase Failed : " + error);
	}

	private void QueryInventoryFailedEvent (string error)
	{
		price.text = "ERROR";
		message.text = "Error Occured. Can't get product info.";
		purchasing = false;
	}

	private void PurchaseSucceededEvent (GooglePurchase purchase)
	{
		Purchased(purchase.productId);
	}
	
	private void BillingSupportedEvent ()
	{
		GoogleIAB.queryInventory(productIdentifiers);
	}

	private void QueryInventorySucceededEvent (List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		for (int i = 0; i < purchases.Count; i++) {
			var prod = purchases[i];
			// The first query after init runs with purchasing false, so owned purchases it returns
			// unlock nothing. Only a query started by Restore, with purchasing true, turns them
			// into pro status.
			if (purchasing && !isPro) {
				// restore!
				isPro = true;
				HideAdmobBanner();
				PlayerPrefs.SetInt("IsPro", 1);
				ShowMessage("#restoreok");
				restoreButton.gameObject.SetActive(false);
				purchaseButton.gameObject.SetActive(false);
			}
		}
		// Each SKU overwrites the price text, so the last one shown wins. With no SKUs, isOk stays
		// false and buying stays disabled.
		for (int i = 0; i < skus.Count; i++) {
			var sku = skus[i];
			price.text = sku.price;
			message.text = "Products loaded. You can purchase now.";
			isOk = true;
		}
		// Cleared after both the initial query and restore queries, so the buttons accept a new
		// request.
		purchasing = false;
	}

	private void RequestProductsInfo ()
	{
		GoogleIAB.init ("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
		GoogleIAB.enableLogging(false);
		GoogleIAB.setAutoVerifySignatures(true);
	}

	private void FinalizeIt () 
	{
		GoogleIABManager.billingSupportedEvent -= BillingSupportedEvent;
		GoogleIABManager.purchaseSucceededEvent -= PurchaseSucceededEvent;
		GoogleIABManager.queryInventorySucceededEvent -= QueryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= QueryInventoryFailedEvent;
		GoogleIABManager.purchaseFailedEvent -= PurchaseFailedEvent;
		// Unbinds only after every handler is removed, so no callback reaches this screen once it
		// is hidden.
		GoogleIAB.unbindService();
	}

	private void PurchaseIt (string product)
	{
		GoogleIAB.purchaseProduct(product);
	}

	/// <summary>
	/// Restores by re-querying inventory while purchasing is already true, which
	/// QueryInventorySucceededEvent treats as a restore.
	/// </summary>
	private void Restore ()
	{
		// "inventory" queries ALL products
		GoogleIAB.queryInventory(productIdentifiers);
	}

}
