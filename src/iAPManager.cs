/*
 * Grants in-app purchase rewards after base processing, choosing a handler by the product's id.
 * The diamonds product adds 300 to the stored count. Unlock-all-cars adds every car name to the
 * unlocked list and raises a storage change. The no-ads handler does nothing, and unknown ids are
 * ignored.
 */
using UnityEngine.Purchasing;
using LorvaTor;

public class iAPManager : iAPManagerBase
{
	/// <summary>
	/// These strings are compared against the purchased product's definition id, so they must match
	/// the store's ids.
	/// </summary>
	const string k_300DiamondsId = "300_diamonds";
	const string k_BuyAllCarsId = "unlock_all_cars";
	const string k_NoAdsId = "no_ads_iap";

	protected override void ProcessPurchasedProduct(Product i_Product)
	{
		base.ProcessPurchasedProduct(i_Product);

		switch (i_Product.definition.id)
		{
			case k_300DiamondsId:
				this.onPurchased300Diamonds(i_Product);
				break;
			case k_BuyAllCarsId:
				this.onPurchasedBuyAllCars(i_Product);
				break;
			case k_NoAdsId:
				this.onPurchasedNoAds(i_Product);
				break;
			default:
				break;
		}
	}

	void onPurchased300Diamonds(Product i_Product)
	{
		StorageManager.StorageData.Diamonds += 300;
	}

	void onPurchasedBuyAllCars(Product i_Product)
	{
		// loop through all the cars and add them
		foreach (var car in StorageManager.CarsData)
		{
			StorageManager.StorageData.CarsUnlocked.Add(car.name);
		}

		// refresh storage data values
		StorageManager.OnStorage_DataValueChanged();
	}

	void onPurchasedNoAds(Product i_Product)
	{ }
}
