/*
 * Buys store items through StoreInventory, either at once or after the details section is shown.
 * initiatePurchase with fromDetails true only remembers the item, and buyDetailsItem later buys
 * whatever was remembered. An InsufficientFundsException becomes a toast; other exceptions pass
 * through.
 */
using UnityEngine;
using Soomla.Store;

public delegate void BuyButtonTextClickedDelegate(int index);
public delegate void InfoButtonIntegerClickedDelegate(int index);

public class MainMenuScript : MonoBehaviour
{
    public GameObject detailsSection;

    private ScrollerData detailsItem;

    public void initiatePurchase(ScrollerData item, bool fromDetails)
    {
        if (fromDetails)
        {
            // wait for the details section's buy button
            detailsItem = item;
        }
        else
        {
            buyItem(item);
        }
    }

    public void showDetailsSection()
    {
        detailsSection.SetActive(true);
    }

    // hookup from the details section's buy button
    public void buyDetailsItem()
    {
        buyItem(detailsItem);
    }

    void buyItem(ScrollerData item)
    {
        try
        {
            StoreInventory.BuyItem(item.store_id);
        }
        catch (InsufficientFundsException)
        {
            ToastController.Instance.showToast("You don't have enough fires");
        }
    }
}
