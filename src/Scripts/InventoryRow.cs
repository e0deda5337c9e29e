/*
 * Shows up to three purchased inventory items per scroller row, each with its image, count and
 * name. The row stores the flat index of its first item, so a column click reports that index plus
 * the column number through rowClicked.
 */
using UnityEngine;
using UnityEngine.UI;

using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using System;
using System.Collections.Generic;

/// <summary>
/// One inventory entry: a display name, how many are owned, its image, and the ID used for store
/// calls.
/// </summary>
[Serializable]
public class InventoryData
{
    public string name;
    public int numberOfItems;
    public Sprite inventoryImage;
    public string inventoryID;
    public InventoryData(string name, int numberOfItems, Sprite inventoryImage, string inventoryID)
    {
        this.name = name;
        this.numberOfItems = numberOfItems;
        this.inventoryImage = inventoryImage;
        this.inventoryID = inventoryID;
    }

}

/// <summary>
/// The image, count, name and column arrays are indexed together, one element per column.
/// </summary>
public class InventoryRow : EnhancedScrollerCellView
{
    public Image[] image;

    public Text[] numberOfItems;

    public Text[] names;

    public CanvasGroup[] inventoryColumns;

    /// <summary>
    /// Flat index of this row's first item in the full data list, set by SetData.
    /// </summary>
    public int index;

    public RowClickedDelegate rowClicked;

    /// <summary>
    /// Clears every column first, so a recycled row never shows leftovers from its previous use.
    /// Only the first data.Count columns are then filled and made visible and clickable. For
    /// example, with 2 items the third column stays transparent and ignores clicks.
    /// </summary>
    public void SetData(List<InventoryData> data, int index)
    {
        foreach (Image img in image)
        {
            img.sprite = null;
        }

        foreach(Text text in numberOfItems)
        {
            text.text = string.Empty;
        }

        foreach(Text name in names)
        {
            name.text = string.Empty;
        }

        foreach(CanvasGroup cg in inventoryColumns)
        {
            cg.alpha = 0;
            cg.blocksRaycasts = false;
        }

        for (int i = 0; i < data.Count; i++)
        {
            image[i].sprite = data[i].inventoryImage;
            numberOfItems[i].text = string.Empty + data[i].numberOfItems;
            names[i].text = data[i].name;
            inventoryColumns[i].alpha = 1;
            inventoryColumns[i].blocksRaycasts = true;
        }

        RectTransform rect = GetComponent<RectTransform>();
        rect.localPosition = new Vector3(rect.localPosition.x, rect.localPosition.y, 0);

        // Stored so Button_OnClick can turn a column number into a position in the full list.
        this.index = index;

    }

    // hookup from child container objects
    public void Button_OnClick(int columnIndex)
    {
        // Does nothing if no handler has been assigned. For example, row start 6 with column 1
        // reports index 7.
        if (rowClicked != null)
            rowClicked(this.index + columnIndex);

    }
}
