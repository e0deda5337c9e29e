/*
 * Feeds purchased items to an EnhancedScroller in rows of three and turns row clicks into
 * equipping. An equip moves one unit of the item from the store balance into the run's power-up
 * inventory, and only while fewer than three power-ups are held. returnPowerUp reverses this: it
 * gives the unit back to the store and removes the entry.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using EnhancedUI.EnhancedScroller;

/// <summary>
/// Receives the flat index of the clicked item in the purchased data list.
/// </summary>
public delegate void RowClickedDelegate(int index);

public class InventoryScrollerController : MonoBehaviour, IEnhancedScrollerDelegate {

    public PurchasedInventory purchasedInventory;

    public EnhancedScroller myScroller;
    public InventoryRow inventoryRowPrefab;

    public PowerUpInventory powerUpInventory;

    public MainMenuPowerUpInventoryController inventoryController;

    public AudioController audioController;

    public ToastController toastController;
    // Use this for initialization
    void Start()
    {

        // The delegate must be set before ReloadData, because reloading calls this class's
        // GetNumberOfCells and GetCellView.
        myScroller.Delegate = this;
        myScroller.ReloadData();

    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        // one row for every three elements
        int count = 0;
        if (purchasedInventory._data.Count > 0)
        {
            // Rounds up to whole rows. For example, 7 items give (7 + 2) / 3 = 3 rows, and 6 give
            // 8 / 3 = 2.
            count = (purchasedInventory._data.Count + 2) / 3;
        }
        return count;
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        // all rows are the same height, which is the height of a single column.
        return 122;
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        // first, we get a cell from the scroller by passing a prefab.
        // if the scroller finds one it can recycle it will do so, otherwise
        // it will create a new cell.
        InventoryRow cellView = scroller.GetCellView(inventoryRowPrefab) as InventoryRow;

        // Reassigned on every fetch, because the scroller may hand back a recycled row.
        cellView.rowClicked = RowClicked;

        // Row n covers items 3n to 3n+2. The check below leaves out any that lie past the end, so
        // the last row may hold only one or two.
        int dataIndexStart = dataIndex * 3;

        var limitPowerUpColumnData = new List<InventoryData>();

        for (int i = 0; i < 3; i++)
        {
            if (dataIndexStart + i < purchasedInventory._data.Count)
            {
                limitPowerUpColumnData.Add(purchasedInventory._data[dataIndexStart + i]);
            }
        }

        cellView.SetData(limitPowerUpColumnData, dataIndexStart);

        // return the cell to the scroller
        return cellView;
    }

    /// <summary>
    /// Equips at most three power-ups in total and allows only one "Rock". A second "Rock" shows
    /// the extra-life toast instead of equipping.
    /// </summary>
    private void RowClicked(int index)
    {
            if (powerUpInventory.powerUpObjects.Count < 3)
            {

           bool foundRock = false;

            //prevent the user from stacking extra lifes!
            for (int i = 0; i < powerUpInventory.powerUpObjects.Count; i++)
            {
                if (powerUpInventory.powerUpObjects[i].powerUpName == "Rock")
                {
                    foundRock = true;
                    break;
                }
            }

            if (purchasedInventory._data[index].name == "Rock")
            {
                if(foundRock)
                {
                    toastController.showToast(ToastController.EXTRA_LIFE_TOAST);
                } else
                {
                    audioController.playMenuEquip();
                    powerUpInventory.addPowerUp(purchasedInventory._data[index].name, purchasedInventory._data[index].inventoryImage, purchasedInventory._data[index].inventoryID);
                    // Takes one unit of the item from the Soomla store balance by its inventory
                    // ID, so the equipped copy is no longer counted as owned.
                    Soomla.Store.StoreInventory.TakeItem(purchasedInventory._data[index].inventoryID, 1);
                    inventoryController.populatePowerUpButtons();
                }
            }
            else
            {
                audioController.playMenuEquip();
                powerUpInventory.addPowerUp(purchasedInventory._data[index].name, purchasedInventory._data[index].inventoryImage, purchasedInventory._data[index].inventoryID);
                Soomla.Store.StoreInventory.TakeItem(purchasedInventory._data[index].inventoryID, 1);
                inventoryController.populatePowerUpButtons();

            }
            }
        
    }

    /// <summary>
    /// Index refers to a position in powerUpInventory.powerUpObjects, not in the purchased list.
    /// </summary>
    public void returnPowerUp (int index)
    {
        if(powerUpInventory.powerUpObjects[index] != null)
        {
            Debug.Log("Remove : " + powerUpInventory.powerUpObjects[index].powerUpName);
            // Gives the unit back to the store balance before the entry is removed, and both use
            // the same ID that was taken when equipping.
            Soomla.Store.StoreInventory.GiveItem(powerUpInventory.powerUpObjects[index].ID, 1);
            powerUpInventory.powerUpObjects.Remove(powerUpInventory.powerUpObjects[index]);
            inventoryController.populatePowerUpButtons();
            
            

        }
         
    }
}
