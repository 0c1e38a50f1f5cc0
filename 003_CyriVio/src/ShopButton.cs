/*
 * Drives one shop pack button. On Awake it optionally creates a price widget under an anchor,
 * binds the press to the item's purchase, and shows the item's upper-cased name and store price.
 * The price is read again on every enable. When the store returns no price, a "not available" text
 * is shown instead.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class ShopButton : MonoBehaviour
{
    #region Fields

    public PricePrefab pricePrefab;

	/// <summary>
	/// Created at runtime in Awake and not saved with the scene.
	/// </summary>
	[System.NonSerialized]
	private PricePrefab priceObject;

	public RectTransform pricePrefabAnchor;

	public Text label;
	public Text price;
    public Button button;

////Блок для отображения "ТЕКСТ - недоступно".
////Отоброжается, что ничего не загрузилось с облака libs
    public Text noPrice;

	[HideInInspector]
	public int num;

	[HideInInspector]
	public string key = string.Empty;

    #endregion

    #region Methods

    protected virtual void Awake()
    {
		// The widget is created only in play mode and only once. When it exists, UpdatePrice uses
		// it instead of the price and noPrice texts.
		if(Application.isPlaying && pricePrefabAnchor != null && pricePrefab != null && priceObject == null) {
			this.priceObject = this.pricePrefab.Instantiate();
			this.priceObject.transform.SetParent(this.pricePrefabAnchor.transform);
			this.priceObject.transform.ResetTransform(TRSFlags.TRS);
		}

        this.button.SetupOnPress(shopItem.Purchase, false);

        this.UpdateLabel();
        this.UpdatePrice();
	}

    /// <summary>
    /// A null or empty price shows the noPrice text. If neither priceObject nor price is set,
    /// nothing changes.
    /// </summary>
    void UpdatePrice()
    {
        string p = shopItem.price;
        if (!string.IsNullOrEmpty(p))
        {
            if(priceObject != null) {
				this.priceObject.priceText.gameObject.SetActive(true);
				this.priceObject.priceText.text = p;
				this.priceObject.noPriceText.gameObject.SetActive(false);
			} else if(price != null) {
				this.price.gameObject.SetActive(true);
				this.noPrice.gameObject.SetActive(false);
				this.price.text = p;
			}
        }
        else
        {
			if(priceObject != null) {
				this.priceObject.priceText.gameObject.SetActive(false);
				this.priceObject.noPriceText.gameObject.SetActive(true);
			} else if(price != null) {
				this.price.gameObject.SetActive(false);
				this.noPrice.gameObject.SetActive(true);
			}
        }
    }

    public void OnEnable()
    {
        // The price is looked up through GoogleIAP each time, so the text follows whatever
        // GetPrice returns when the button is shown again.
        this.UpdatePrice();
    }

    void UpdateLabel()
    {
        if (this.label != null)
            this.label.text = shopItem.itemTerm.ToUpper();
    }
    
	void OnValidate() {
		if(!Application.isPlaying && gameObject.activeInHierarchy)
		{
			// Editor-only convenience: fills an empty button field with the Button on the same
			// object.
			this.button = this.button == null ? this.GetComponent<Button>() : this.button;
		}
	}

    #endregion

    #region Properties

    /// <summary>
    /// The key has priority. Otherwise num indexes ShopManager.allKeys, and an index out of range
    /// throws. Reading ShopManager.items runs ShopManager.Init first.
    /// </summary>
    public ShopItem shopItem
    {
        get
        {
            if (ShopManager.items.ContainsKey(this.key))
                return ShopManager.items[this.key];
            else
                return ShopManager.items[ShopManager.allKeys[num]];
        }
    }

    #endregion

}
