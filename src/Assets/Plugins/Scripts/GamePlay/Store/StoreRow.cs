/*
 * Recyclable scroller row that shows one store entry and passes its stored index, on each button
 * press, to callbacks that ScrollerController assigns.
 */
using UnityEngine;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using UnityEngine.UI;

public class StoreRow : EnhancedScrollerCellView {

    [SerializeField]
    public Text name;
    [SerializeField]
    public Text price;
    [SerializeField]
    public Image image;
    public int index;
    public Image currencyImage;

     public BuyButtonTextClickedDelegate buyButtonClicked;
     public InfoButtonIntegerClickedDelegate infoButtonClicked;

    public void SetData(ScrollerData data, int index)
    {
        name.text = data.name.ToString();
        price.text = data.price.ToString();
        image.sprite = data.spriteImage;
        this.index = index;
        // Keeps x and y but forces local z to 0 each time the row is filled.
        gameObject.GetComponent<RectTransform>().localPosition = new Vector3(gameObject.GetComponent<RectTransform>().localPosition.x, gameObject.GetComponent<RectTransform>().localPosition.y, 0);
    }

    public void BuyButtonText_OnClick()
    {
        // A press before the callback is assigned does nothing.
        if (buyButtonClicked != null)
            buyButtonClicked(index);
    }

     public void InfoButton_OnClick()
    {
        if (infoButtonClicked != null)
            infoButtonClicked(index);
    }
}
