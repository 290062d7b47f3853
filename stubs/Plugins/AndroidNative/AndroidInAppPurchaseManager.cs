// Stand-in for the Android native plug-in (billing): AndroidInAppPurchaseManager, AndroidInventory, BillingResult and the templates.
// The stand-in store answers unpaid. Setup (LoadStore) and product retrieval (RetrieveProducDetails) report success; the
// store holds no product details, so GetProductDetails gives null and the game shows its own price. No product is ever
// purchased. Purchase reports that the purchase dialog closed unpaid (IABHELPER_USER_CANCELLED, -1005) and grants nothing.
// Consume of a product that is not owned reports ITEM_NOT_OWNED. As in the plug-in, where they come back from Java, the
// answers arrive on a later frame (in this object's Update), never inside the call.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
	// Google Play's billing response codes and the IabHelper code the stand-in answers with.
	const int BILLING_RESPONSE_RESULT_OK = 0;
	const int BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED = 8;
	const int IABHELPER_USER_CANCELLED = -1005;

	public static event Action<BillingResult> ActionBillingSetupFinished;
	public static event Action<BillingResult> ActionRetrieveProducsFinished;
	public static event Action<BillingResult> ActionProductPurchased;
	public static event Action<BillingResult> ActionProductConsumed;

	// An answer waiting for a frame after the one it was asked in.
	sealed class PendingAnswer
	{
		public int frame;
		public Action answer;
	}

	List<string> m_products = new List<string>();
	AndroidInventory m_inventory = new AndroidInventory();
	bool m_inventoryLoaded;
	bool m_retrieving;
	List<PendingAnswer> m_pending = new List<PendingAnswer>();

	public AndroidInventory Inventory
	{
		get { return m_inventory; }
	}

	public bool IsInventoryLoaded
	{
		get { return m_inventoryLoaded; }
	}

	public bool IsProductRetrievingInProcess
	{
		get { return m_retrieving; }
	}

	public void AddProduct(string SKU)
	{
		if (!m_products.Contains(SKU))
			m_products.Add(SKU);
	}

	public void LoadStore()
	{
		Debug.Log("AndroidInAppPurchaseManager: LoadStore (" + m_products.Count + " products)");
		Later(delegate
		{
			Raise(ActionBillingSetupFinished, new BillingResult(BILLING_RESPONSE_RESULT_OK));
		});
	}

	public void RetrieveProducDetails()
	{
		m_retrieving = true;
		Later(delegate
		{
			m_retrieving = false;
			m_inventoryLoaded = true;
			Raise(ActionRetrieveProducsFinished, new BillingResult(BILLING_RESPONSE_RESULT_OK));
		});
	}

	public void Purchase(string SKU, string DeveloperPayload)
	{
		BillingResult result = new BillingResult(IABHELPER_USER_CANCELLED);
		Debug.Log("AndroidInAppPurchaseManager: Purchase " + SKU + " -> response " + result.response);
		Later(delegate
		{
			Raise(ActionProductPurchased, result);
		});
	}

	public void Consume(string SKU)
	{
		Debug.Log("AndroidInAppPurchaseManager: Consume " + SKU);
		Later(delegate
		{
			Raise(ActionProductConsumed, new BillingResult(BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED));
		});
	}

	void Later(Action answer)
	{
		PendingAnswer p = new PendingAnswer();
		p.frame = Time.frameCount;
		p.answer = answer;
		m_pending.Add(p);
	}

	void Update()
	{
		foreach (PendingAnswer p in m_pending.ToArray())
		{
			if (p.frame >= Time.frameCount)
				continue;
			m_pending.Remove(p);
			p.answer();
		}
	}

	static void Raise(Action<BillingResult> action, BillingResult result)
	{
		if (action != null)
			action(result);
	}
}

// The purchases the store holds for this account: none, as no purchase is ever made.
public class AndroidInventory
{
	public bool IsProductPurchased(string SKU)
	{
		return false;
	}

	public GooglePurchaseTemplate GetPurchaseDetails(string SKU)
	{
		return null;
	}

	// The stand-in store holds no product details (price, title).
	public GoogleProductTemplate GetProductDetails(string SKU)
	{
		return null;
	}
}

public class BillingResult
{
	int m_response;

	// The stand-in's answers carry no purchase.
	public BillingResult(int response)
	{
		m_response = response;
	}

	public int response
	{
		get { return m_response; }
	}

	public GooglePurchaseTemplate purchase
	{
		get { return null; }
	}

	public bool isSuccess
	{
		get { return m_response == 0; }	// BILLING_RESPONSE_RESULT_OK
	}
}

public class GooglePurchaseTemplate
{
	public string SKU;
	public string orderId;
	public string developerPayload;
	public string signature;
}

public class GoogleProductTemplate
{
	public string Price;
	public string Title;
}
