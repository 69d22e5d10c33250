// Stand-in of the SimpleIAP billing plug-in and its IAPProduct: products load, purchases stay unpaid.
using System;
using UnityEngine;

public class IAPProduct
{
	internal string productId;
	internal IAPProductType productType;

	public IAPProduct(string productId, IAPProductType productType)
	{
		this.productId = productId;
		this.productType = productType;
	}
}

public static class SimpleIAP
{
	public static Action<IAPProduct> productPurchased;

	static IAPProduct[] _products = new IAPProduct[0];
	static bool _productsLoaded;

	public static bool IsProductsLoaded
	{
		get { return _productsLoaded; }
	}

	public static void Initialize(string base64Key, IAPProduct[] products)
	{
		_products = products;
		Debug.Log("SimpleIAP: initialize with " + products.Length + " product(s)");
	}

	public static void LoadProducts()
	{
		_productsLoaded = true;
		foreach (IAPProduct product in _products)
			Debug.Log("SimpleIAP: product loaded " + product.productId + " (" + product.productType + ")");
	}

	public static void PurchaseProduct(IAPProduct product)
	{
		Debug.Log("SimpleIAP: purchase " + product.productId + " not paid");
	}

	public static void RestorePurchases()
	{
		Debug.Log("SimpleIAP: restore purchases, nothing restored");
	}
}
