/*
 * Holds up to SLOTS power-ups as name, sprite and ID entries; resetInventory empties the list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class PowerUpObject
{
    public string powerUpName;
    public Sprite powerUpSprite;
    public string ID;
}

public class PowerUpInventory : MonoBehaviour
{
    public const int SLOTS = 3;

    public List<PowerUpObject> powerUpObjects = new List<PowerUpObject>();

    public void addPowerUp(string powerUpName, Sprite powerUpSprite, string ID)
    {
        // With three already held, a fourth add is ignored and the caller gets no signal.
        if (powerUpObjects.Count < SLOTS)
        {
            powerUpObjects.Add(new PowerUpObject { powerUpName = powerUpName, powerUpSprite = powerUpSprite, ID = ID });
        }
    }

    public void resetInventory()
    {
        powerUpObjects.Clear();
    }
}
