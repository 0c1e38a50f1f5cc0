/*
 * Static catalog of the six purchasable packs. Init builds the ShopItems into a dictionary once,
 * and on every call passes the key list to GoogleIAP.Init. The items getter calls Init, so any
 * read builds the catalog first and also re-runs GoogleIAP.Init. Two persisted flags record
 * purchase state through SourcePreff.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Это "магазинчик" внутри игры, в котором можно покупать позитивы за тугрики
/// Он чисто для реального бизнеса
/// </summary>
public static class ShopManager
{
    #region Static Properties

    /// <summary>
    /// Set to true by PurchaseEntity.Perform.
    /// </summary>
    public static bool any_pack_purchuased {
        get {
            return SourcePreff.Static.GetBool("pack_purchuased");
        }
        set {
            SourcePreff.Static.SetBool("pack_purchuased", value, true);
        }
    }

    public static bool all_rims_unlocked {
        get {
            return SourcePreff.Static.GetBool("all_rims_unlocked");
        }
        set {
            SourcePreff.Static.SetBool("all_rims_unlocked", value, true);
        }
    }

    #endregion

    #region Methods

	/// <summary>
	/// Guards only the catalog construction; the GoogleIAP.Init call below runs on every Init.
	/// </summary>
	private static bool inicialized = false;

	public static void Init()
	{
		if(!inicialized) {
			Dictionary<string, ShopItem> dict = new Dictionary<string, ShopItem>();


//Виды позитивов
//Монетки+время
            new ShopItem(dict, "pocket_change", "pocket change", PurchaseEntity.GoldPurchase(2500), PurchaseEntity.TimeShiftPurchase(2));
            // Each constructor registers itself into dict, so the created object is not kept.
            new ShopItem(dict, "gold_stack", "gold stack", PurchaseEntity.GoldPurchase(5000), PurchaseEntity.TimeShiftPurchase(2));
            new ShopItem(dict, "trunk_full_of_gold", "trunk full of gold", PurchaseEntity.GoldPurchase(10000), PurchaseEntity.TimeShiftPurchase(3));
            new ShopItem(dict, "big_delivery", "big delivery", PurchaseEntity.GoldPurchase(30000), PurchaseEntity.TimeShiftPurchase(4), PurchaseEntity.AllRimsPurchase());
            new ShopItem(dict, "golden_vault", "golden vault", PurchaseEntity.GoldPurchase(80000), PurchaseEntity.TimeShiftPurchase(4), PurchaseEntity.AllRimsPurchase());
            new ShopItem(dict, "diamond_pack", "diamond pack", PurchaseEntity.GoldPurchase(200000), PurchaseEntity.TimeShiftPurchase(5), PurchaseEntity.AllRimsPurchase());

                _items = dict;
			inicialized = true;
		}

		// Reads allKeys, which needs _items set; the block above guarantees that.
		SingletonBehaviour<GoogleIAP>.instance.Init(allKeys);
	}

	public static Dictionary<string, ShopItem> items
	{
		get
		{
			Init();
			return _items;
		}
	}

	private static Dictionary<string, ShopItem> _items;
    /// <summary>
    /// Requires Init to have run, because it reads _items directly. The keys are captured once, in
    /// dictionary enumeration order, and ShopButton.num indexes this array.
    /// </summary>
    public static string[] allKeys
    {
        get
        {
            if (_allKeys == null)
            {
                string[] arr = new string[_items.Count];
                _items.Keys.CopyTo(arr, 0);
                _allKeys = arr;
            }

            return _allKeys;
        }
    }
    private static string[] _allKeys;

    #endregion
}
