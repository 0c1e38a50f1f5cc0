/*
 * Describes what a pack grants and how it is bought. PurchaseEntity holds gold, a time-shift level
 * and an all-rims unlock. ShopItem merges several entities into one, registers itself in a
 * dictionary under its store key, and buys and prices through the GoogleIAP singleton by that key.
 * A successful purchase runs the merged entity's Perform through onPurchase.
 */
using UnityEngine;
using CyriVio.MultiplatformSDK;
using System.Collections.Generic;
using System;

/// <summary>
/// Структура - Что есть в какой покупке + доходы\потраты на бизнес моменте
/// </summary>
public class PurchaseEntity {
    public int gold;
    public int timeShift;
    public bool unlockAllRimes;

    public static PurchaseEntity GoldPurchase(int amount) {
        return new PurchaseEntity { gold = amount };
    }

    public static PurchaseEntity TimeShiftPurchase(int amount) {
        return new PurchaseEntity { timeShift = amount };
    }

    public static PurchaseEntity AllRimsPurchase() {
        return new PurchaseEntity { unlockAllRimes = true };
    }

    /// <summary>
    /// Gold is summed, timeShift takes the maximum and the unlock flag is ORed. For example, Gold
    /// 30000 plus TimeShift 4 plus AllRims gives 30000, 4 and true; an empty array gives all zero
    /// and false.
    /// </summary>
    public static PurchaseEntity Combine(PurchaseEntity[] purchases) {
        PurchaseEntity e = new PurchaseEntity();
        for(int i = 0; i < purchases.Length; i++) {
            PurchaseEntity p = purchases[i];
            e.gold += p.gold;
            e.timeShift = p.timeShift > e.timeShift ? p.timeShift : e.timeShift;
            e.unlockAllRimes = p.unlockAllRimes || e.unlockAllRimes;
        }
        return e;
    }

    /// <summary>
    /// Every purchase marks a pack as bought and unlocks all freestyle levels, whatever the pack
    /// contains.
    /// </summary>
    public void Perform() {
        ShopManager.any_pack_purchuased = true;
        GamePlay.FreestyleLevel.unlockedAll = true;
        if(gold > 0)
            GamePlay.PlayerResources.cash.value += gold;
        if(timeShift > 0)
            GamePlay.PlayerResources.timeShift.SetMaxTime(timeShift * 5);
        if(unlockAllRimes)
            ShopManager.all_rims_unlocked = true;
    }
}

public class ShopItem
{
    #region Fields

    public string key;
    public string itemTerm;
     
	public Action onPurchase;
    public PurchaseEntity purchaseEntity;

    #endregion

    #region Methods

    /// <summary>
    /// The item is usable only through the dictionary it adds itself to. A duplicate key makes Add
    /// throw after the fields are already set.
    /// </summary>
    public ShopItem(Dictionary<string, ShopItem> dictionaryTarget, string key, string itemTerm, params PurchaseEntity[] purchases)
    {
        this.key = key;
        this.itemTerm = itemTerm;
        this.onPurchase = null;
        this.purchaseEntity = PurchaseEntity.Combine(purchases);
        // onPurchase is a multicast delegate, so other handlers can be added after Perform.
        onPurchase += this.purchaseEntity.Perform;
        dictionaryTarget.Add(key, this);
    }

    public void Purchase()
	{
		SingletonBehaviour<GoogleIAP>.instance.BuyItem(key, this.OnPurchaseSuccess);
	}

	void OnPurchaseSuccess (string transaction)
	{
		// Unsubscribes this handler from Payments.ProductPurchased before the reward runs.
		Payments.ProductPurchased -= this.OnPurchaseSuccess;
		Debug.Log(transaction);
		if(onPurchase != null) {
			onPurchase();
		}
	}

    #endregion

    #region Properties

	public string price
	{
		// The price is not cached; each read asks GoogleIAP again.
		get
		{
			return SingletonBehaviour<GoogleIAP>.instance.GetPrice(this.key);
		}
	}

    #endregion
}
