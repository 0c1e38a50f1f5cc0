/*
 * Extends the shop button to also show the pack's gold amount and its time-shift level, for
 * example "4x". In the editor it re-runs Awake on validation so the texts stay current.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class StandardShopButton : ShopButton
{
    #region Fields

    public Text goldAmount;
    public Text timeShift;

	#endregion

	#region Methods

	protected override void Awake()
	{
		base.Awake();

        this.goldAmount.text = shopItem.purchaseEntity.gold.ToString();
        if (this.timeShift != null) {
            this.timeShift.text = shopItem.purchaseEntity.timeShift.ToString() + "x";
        }
	}

	void OnValidate()
	{
		// Awake also runs outside play mode here; the base then skips the price widget but still
		// binds the button and reads the catalog.
		if(gameObject.activeInHierarchy)
			this.Awake();
	}
	#endregion
}
