using UnityEngine;

// the in-game power-up slots: the same buttons as the main menu's, used by a press
public class PowerUpInventoryController : MainMenuPowerUpInventoryController
{
    public HitlerController hitler;

    // hookup from the slot buttons
    public void usePowerUp(int slot)
    {
        if (slot >= powerUpInventory.powerUpObjects.Count)
        {
            return;
        }

        switch (powerUpInventory.powerUpObjects[slot].ID)
        {
            case "boost_regular": hitler.initiatePowerUp(); break;
            case "dynamite_regular": hitler.initiateDynamitePowerUp(); break;
            case "fuel_regular": hitler.initiateFuelPowerUp(); break;
            case "boost_mega": hitler.initiateMegaBoostPowerUp(); break;
            case "dynamite_mega": hitler.initiateMegaDynamitePowerUp(); break;
            case "fuel_mega": hitler.initiateMegaFuelPowerUp(); break;
            case "baked_beans": hitler.initiateFartPowerUp(); break;
            // the rock is the extra life, spent when the player is caught
            default: return;
        }

        powerUpInventory.powerUpObjects.RemoveAt(slot);
        populatePowerUpButtons();
    }

    public void removeExtraLifePowerUp()
    {
        powerUpInventory.powerUpObjects.Remove(powerUpInventory.powerUpObjects.Find(x => x.powerUpName == "Rock"));
        populatePowerUpButtons();
    }
}
