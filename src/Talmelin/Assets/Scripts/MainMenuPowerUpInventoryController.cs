/*
 * Shows the contents of the power-up inventory on a fixed row of slot buttons. Every slot is
 * disabled first, then one slot is enabled per inventory entry with that entry's sprite; Start
 * fills the row once and Main.resetGame rebuilds it.
 */
using UnityEngine;
using UnityEngine.UI;
using Soomla.Store;

public class MainMenuPowerUpInventoryController : MonoBehaviour
{
	public GameObject[] powerUpSlots;
	public Main gameManager;
	public PowerUpInventory powerUpInventory;

	void Start()
	{
		populatePowerUpButtons();
	}

	// Update is called once per frame
	void Update ()
	{

	}

	/// <summary>
	/// powerUpSlots must have at least powerUpObjects.Count entries; slots beyond the count stay
	/// hidden and unclickable.
	/// </summary>
	public void populatePowerUpButtons()
	{
		for (int i = 0; i < powerUpSlots.Length; i++)
		{
			powerUpSlots[i].transform.Find("Image").gameObject.GetComponent<Image>().enabled = false;
			powerUpSlots[i].GetComponent<Button>().enabled = false;
		}
		for (int i = 0; i < powerUpInventory.powerUpObjects.Count; i++)
		{
			powerUpSlots[i].GetComponent<Button>().enabled = true;
			powerUpSlots[i].transform.Find("Image").gameObject.GetComponent<Image>().enabled = true;

			powerUpSlots[i].transform.Find("Image").gameObject.GetComponent<Image>().sprite = powerUpInventory.powerUpObjects[i].powerUpSprite;
		}
	}
}
