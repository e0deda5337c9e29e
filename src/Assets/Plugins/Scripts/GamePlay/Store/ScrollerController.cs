/*
 * Feeds a list of store entries to an EnhancedScroller and sends row button presses to the main
 * menu. Start drops the no-ads entry once it is owned, then reloads the scroller. The reload calls
 * back into the three delegate methods for the row count, the row size and each row view. Rows for
 * real-money items take their price from the Soomla market item, and that price is also written
 * back into the shared entry.
 */
using UnityEngine;
using EnhancedUI.EnhancedScroller;
using System.Collections.Generic;
using Soomla;
using Soomla.Store;
using UnityEngine.UI;

public class ScrollerController : MonoBehaviour, IEnhancedScrollerDelegate
{
    /// <summary>
    /// Rows, callbacks and the details panel all index into this list, so removing an entry shifts
    /// every later index.
    /// </summary>
    public List<ScrollerData> _data;
	public Sprite fireSprite;
	public Sprite moneySprite;

    [SerializeField]
    public EnhancedScroller myScroller;
    [SerializeField]
    public StoreRow storeRowPrefab;
    public MainMenuScript menuScript;

    public Text detailsSectionName;
    public Text detailsSectionPrice;
    public Image detailsSectionImage;
    public Text detailsSectionDescription;
    public Image detailsSectionCurrecyLabel;

    void Start()
    {
        // Must be set before ReloadData, because ReloadData asks the delegate for the count and
        // the cells.
        myScroller.Delegate = this;

		//remove noads if it has been purchased already before
		foreach (ScrollerData info in _data.ToArray()) {
			if(info.store_id == "no_ads"){
				// A balance above zero means the lifetime no-ads good is already owned, so its row
				// is dropped.
				int balance = StoreInventory.GetItemBalance ("no_ads");
				if (balance > 0) {
					// Removing here works because the loop walks a ToArray copy, not _data itself.
					_data.Remove(info);
				}
			}
		}


        myScroller.ReloadData();
    }

    #region EnhancedScroller Handlers

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return _data.Count;
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        // Every row gets the same fixed size of 60.
        return 60;
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        // The scroller may hand back a recycled StoreRow, so the callbacks and all fields are set
        // again on every call.
        StoreRow cellView = scroller.GetCellView(storeRowPrefab) as StoreRow;
        cellView.buyButtonClicked = BuyButtonClicked;
        cellView.infoButtonClicked = InfoButtonClicked;
        // The row keeps cellIndex, and the button callbacks later use that number as an index into
        // _data.
        cellView.SetData(_data[dataIndex], cellIndex);

		if (_data[dataIndex].store_id == "fires_5000"
			||  _data[dataIndex].store_id == "fires_10000"
			||  _data[dataIndex].store_id == "fires_15000" || _data[dataIndex].store_id == "no_ads") {
            //set price to reflect the actual currency the player is charged
            string productId = _data[dataIndex].product_id;
			// The cast below needs these items to be sold with PurchaseWithMarket, as the packs
			// and the no-ads good in StoreAssets are.
			PurchasableVirtualItem item = StoreInfo.GetPurchasableItemWithProductId(productId);

            MarketItem m = ((PurchaseWithMarket) item.PurchaseType).MarketItem;

            // Prefers the store's localized price string; when it is null or empty, falls back to
            // the configured number, so the 5000 pack shows "0.99".
            string price =
                m.MarketPriceAndCurrency != null &&
                m.MarketPriceAndCurrency != string.Empty
                    ? m.MarketPriceAndCurrency
                    : m.Price.ToString();
			Debug.Log(price);
            cellView.price.text = price; 
            // Stored back into the entry so InfoButtonClicked shows the same price text.
            _data[dataIndex].price = price;
        }

		cellView.currencyImage.sprite = _data[dataIndex].currencyLabel;


        return cellView;
    }
    #endregion

    void BuyButtonClicked(int index)
    {
        menuScript.initiatePurchase(_data[index],false);
    }

    void InfoButtonClicked(int index)
    {
        menuScript.showDetailsSection();
        menuScript.initiatePurchase(_data[index], true);
        detailsSectionName.text = _data[index].name;
        detailsSectionPrice.text = _data[index].price.ToString();
        detailsSectionImage.sprite = _data[index].spriteImage;
        detailsSectionDescription.text = _data[index].description;
        detailsSectionCurrecyLabel.sprite = _data[index].currencyLabel;
    }
}

[System.Serializable]
public class ScrollerData
{
    public string name;
    public string price;
    public Sprite spriteImage;
    public string  description;
    public string store_id;
    public string product_id;
    public Sprite currencyLabel;

}
