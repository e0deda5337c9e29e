using UnityEngine;
using System.Collections.Generic;
using Soomla.Store;

public class PurchasedInventory : MonoBehaviour
{
    // the store rows give the goods' sprites
    public ScrollerController store;

    // the power-ups owned, as the store holds them now
    public List<InventoryData> _data
    {
        get
        {
            List<InventoryData> data = new List<InventoryData>();
            foreach (ScrollerData item in store._data)
            {
                int balance = StoreInventory.GetItemBalance(item.store_id);
                if (StoreInfo.GetItemByItemId(item.store_id) is SingleUseVG && balance > 0)
                {
                    data.Add(new InventoryData(item.name, balance, item.spriteImage, item.store_id));
                }
            }
            return data;
        }
    }
}
