// Billing stand-in for Prime31's in-app purchase plugin (IAP, GoogleIAB and their types).
// It answers unpaid: a purchase fails and nothing is bought, unless a test's own call makes it pay.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31 {
	public class MonoBehaviourGUI : MonoBehaviour {
	}
}

public class IAPProduct {
	public string productId;
}

public class GooglePurchase {
	public string productId;
}

public class GoogleIABEventListener : MonoBehaviour {
	public static Action<GooglePurchase> consumePurchaseSucceededEventCallBack = (purchase) => { };
	internal static List<GooglePurchase> consumed = new List<GooglePurchase>();

	// 消費の成功は端末と同じく後のフレームで届く
	void Update() {
		foreach (GooglePurchase purchase in consumed.ToArray()) {
			consumed.Remove(purchase);
			consumePurchaseSucceededEventCallBack(purchase);
		}
	}
}

public static class GoogleIAB {
	public static void consumeProduct(string productId) {
		GooglePurchase purchase = IAP.purchases.Find(p => p.productId == productId);
		if (purchase == null) {
			return;
		}
		IAP.purchases.Remove(purchase);
		GoogleIABEventListener.consumed.Add(purchase);
		// 受け取り役がシーンに無ければ置く
		GameObject.Find("GoogleIABEventListener").GetComponent<GoogleIABEventListener>();
	}
}

public static class IAP {
	internal static List<GooglePurchase> purchases = new List<GooglePurchase>();
	private static bool paying;
	private static string publicKey;
	private static Action<bool, string> purchaseCompletionAction;

	// テスト専用：購入を成功させる
	public static void SetPayingForTest(bool pays) {
		paying = pays;
	}

	// テスト専用：消費されていない購入を残す
	public static void AddUnconsumedPurchaseForTest(string productId) {
		purchases.Add(new GooglePurchase() { productId = productId });
	}

	public static void init(string androidPublicKey) {
		publicKey = androidPublicKey;
	}

	public static List<GooglePurchase> androidPurchasedItems {
		get { return new List<GooglePurchase>(purchases); }
	}

	public static void purchaseConsumableProduct(string productId, Action<bool, string> completionHandler) {
		purchaseCompletionAction = completionHandler;
		if (!paying || publicKey == null) {
			purchaseCompletionAction(false, "billing unavailable: not paid");
			return;
		}
		purchases.Add(new GooglePurchase() { productId = productId });
		GoogleIAB.consumeProduct(productId);
		purchaseCompletionAction(true, null);
	}

	public static void ClearPurchaseCompletionAction() {
		purchaseCompletionAction = null;
	}

	public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler) {
		List<IAPProduct> products = new List<IAPProduct>();
		foreach (string sku in androidSkus) {
			products.Add(new IAPProduct() { productId = sku });
		}
		completionHandler(products);
	}
}
