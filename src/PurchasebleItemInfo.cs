/*
 * Describes shop entries and virtual currencies as serialized data. A purchasable item records its
 * price amount, the currency it is paid in, flags for real-money, consumable and ad-unlock
 * purchases, and catalog and store identifiers. Its read-only properties expose these private
 * fields. A currency holds a current amount and a serialized maximum.
 */
using UnityEngine;
using System;

public class PurchasebleItemInfo : GameResourceInfo 
{
	public bool IsBestPrice;
	public bool IsRMPurchase;
	public bool isConsumable;
	public bool canBeBoughtwithAdsWatching;


	public DBItem resorceToBuy;
	public int resourceAmountToBuy;

	//These are fields that are set when we receive the item catalog, or that we need to fill when we create items using the editor
	[SerializeField]
	private VirtualCurrencyInfo priceResource;
	[SerializeField]
	private float priceAmount;
	[SerializeField]
	private string PlayFabItemKey;
	[SerializeField]
	private string storeName;
	[SerializeField]
	private string catalogId;
	[SerializeField]
	private string GPIAPKey;
	[SerializeField]
	private string GCIAPKey;

	public bool IsBought;

	public float Price
	{
		get { return priceAmount; }
	}

	public static event Action<PurchasebleItemInfo> onSuccesfullPurchase;


	public string currencyKey
	{
		// Reads the name of the assigned currency asset, so priceResource must be set or this will
		// throw.
		get { return priceResource.name; }
	}

	public string itemId
	{
		get { return PlayFabItemKey; }
	}

	public string catalogVersion
	{
		get {  return catalogId; }
	}

	public string storeID
	{
		get {  return storeName; }
	}

	/// <summary>
	/// Returns only the GPIAPKey field.
	/// </summary>
	public string GetIAPKey()
	{
		return GPIAPKey;
	}

	public VirtualCurrencyInfo GetPriceResource()
	{
		return priceResource;
	}
}

/// <summary>
/// maxAmount is a read-only view of baseMaxAmount, which defaults to 35. amount is public and is
/// not capped against it here.
/// </summary>
public class VirtualCurrencyInfo : DBItem
{
	public int amount;
	
	[SerializeField]
	private int baseMaxAmount = 35;
	
	public int maxAmount
	{
		get { return baseMaxAmount; }
	}
}
