using System.Collections.Generic;
using UnityEngine;
using AyogoUnityClient;

//What you can purchase and how many you have of each type.
//This stores in a JSON dictionary in a GameData file.
public class Purchasables {
	//JSON keys for local save format
    private const string BitsKey = "PurchaseBits";
	private const string PowerupKey = "InventoryPowerups";
    private const string BikesKey = "Bikes";
    private const string FileName = "GameDataE.dat";
	//default ownership values
    public const int numOfPowerupSlots = 5;
	
	PowerupType[] startingPowerups;
    private Dictionary<PowerupType, int> powerupInventory;
    public AyObservable<int> bits;
    private bool[] bikesPurchased;
    public delegate void InvChangeCallback(PowerupType type, int newQty);
    public event InvChangeCallback OnPowerupInventoryChange;
    
    /// <summary>
    /// A fresh instance owns only bike 0, has five empty loadout slots and 0 bits until Load runs.
    /// </summary>
    public Purchasables () {
        startingPowerups = null;
        powerupInventory = new Dictionary<PowerupType, int>(10);
        bits = new AyObservable<int>(0);
        //by assigning to an empty lambda, rather than null, the user doesn't have to check for null event.
        OnPowerupInventoryChange = delegate(PowerupType type, int newQty) { };
        ResetStartingPowerupInventory(numOfPowerupSlots);
        bikesPurchased = new bool[4]; //based on BikeDatabase, 4 bikes
        bikesPurchased[0] = true; //on fresh booting, they are automatically given the 1st bike.
    }


    //empties the slots.  Client will probably resize to the correct amount after this
    public void ResetStartingPowerupInventory(int size)
    {
        startingPowerups = new PowerupType[size];
        for (int i = 0; i < size; i++) {
            startingPowerups[i] = PowerupType.None;    
        }
    }

    public int CalculateNumberOfBikePurchased()
    {
        int count = 0;
        foreach(bool owned in bikesPurchased) {
            if(owned) {
                ++count;
            }
        }
        return count;
    }

    //you get 1 slot at the start, the rest by purchasing each N - 1th bike
    public int CalculateNumberOfPowerupSlots()
    {
        // Example: owning bikes 0 and 2 gives 2 + 1 = 3 slots.
        return CalculateNumberOfBikePurchased() + 1;
    }

    

    //removes the item from the starting inventory, but does not change the character's inventory.  Used for start of run.
    //returns invalid powerup if inventory starts depleted.
    public PowerupType UtilizeSlot(int index)
    {
        PowerupType returnVal = PowerupType.None;
        if (index >= 0 && index < startingPowerups.Length) {
            returnVal = startingPowerups[index];
            startingPowerups[index] = PowerupType.None;
        }
        return returnVal;
    }

    //used to get / set the powerup list used for in-game spawns.  You can only get or set for valid indexes for powerups you own.
    //returns if assignment was successful.
    public bool SetStartingPowerupInventorySlot(int index, PowerupType newType)
    {
        //you must remove when selecting a new powerup, 1 in qty at a time.
        PowerupType changedType;
        // Only two moves are allowed: clearing a filled slot (one returned to inventory) or
        // filling an empty slot (one taken from inventory). Swapping directly or clearing an empty
        // slot returns false.
        if(index < 0 || index >= startingPowerups.Length)
            return false;
        PowerupType current = startingPowerups[index];

        if(newType == PowerupType.None && current != PowerupType.None) {
            //if removing, add to main inventory
            IncrementPowerupInventory(current, 1);
            changedType = current;
        } else if(current == PowerupType.None && newType != PowerupType.None) {
            //if adding, remove from main inventory
            if(!powerupInventory.ContainsKey(newType) || powerupInventory[newType] <= 0) return false;
            powerupInventory[newType]--;
            changedType = newType;
        } else
            return false;
        
        startingPowerups[index] = newType;
        //notify for save
        OnPowerupInventoryChange(changedType, powerupInventory[changedType]);
        return true;
    }


    //used to get / set the powerup list used for in-game spawns.  You can only get or set for valid indexes for powerups you own.
    public PowerupType GetStartingPowerupInventorySlot(int index)
    {
        return (index >= 0 && index < startingPowerups.Length) ? startingPowerups[index] : PowerupType.None;
    }

    /// <summary>
    /// Negative qty lowers the count and is not clamped at zero.
    /// </summary>
    public void IncrementPowerupInventory(PowerupType type, int qty)
    {
        if (powerupInventory.ContainsKey(type)) {
            powerupInventory[type] += qty;
        } else {
            powerupInventory[type] = qty;
        }        //notify for save
        OnPowerupInventoryChange(type, powerupInventory[type]);
    }

    public int NumOfPowerupsInInventory(PowerupType type)
    {
        return (powerupInventory.ContainsKey(type) ? powerupInventory[type] : 0);
    }

    /// <summary>
    /// No bounds check; indexes outside 0..3 throw.
    /// </summary>
    public void PurchaseBike(int bikeIndex)
    {
        bikesPurchased[bikeIndex] = true;
    }

    public bool IsBikePurchased(int bikeIndex)
    {
        return bikesPurchased[bikeIndex];
    }

    public void Load()
    {
        string content = AyUtil.StringFromFile(FileName, true);
        // A missing or empty file is treated as an empty object, so defaults apply.
        if (content == string.Empty)
            content = "{}";
        JSObject decoded = JSObject.FromJSON(content);
        // New saves start with 200 bits.
        bits.val = (decoded.ToString() == "null" || ! decoded.Has(BitsKey)) ? 200 : decoded.Get<int>(BitsKey);
        //take all persistent powerups, and add them to the main inventory
        if(decoded.Has(PowerupKey)) {
            JSObject powerups = decoded[PowerupKey];
            foreach (string key in powerups.GetKeys()) {
                // Powerup keys are the enum's integer value as text, matching Save; a non-numeric
                // key throws.
                PowerupType type = (PowerupType) (int.Parse(key));
                int qty = powerups.Get<int>(key);
                // Loaded counts overwrite existing ones rather than adding to them.
                powerupInventory[type] = qty;
            }
        }
        if(decoded.Has(BikesKey)) {
            JSObject purchased = decoded[BikesKey];
            foreach (string key in purchased.GetKeys()) {
                int bikeIndex = int.Parse(key);
                bool isPurchased = purchased.Get<bool>(key);
                // A saved index of 4 or more throws, since the array has four entries.
                bikesPurchased[bikeIndex] = isPurchased;
            }
        }
    }

    public void Save()
    {
        JSObject save = new JSObject();
        save.Set(BitsKey, bits.val);
        foreach (KeyValuePair<PowerupType, int> pair in powerupInventory) {
            string key = ((int)pair.Key).ToString();
            // Indexing a missing key is relied on to create the nested object; the same is assumed
            // for BikesKey below.
            save[PowerupKey].Set(key, pair.Value);
        }

        JSObject bikes = save[BikesKey];
        // Always writes exactly four bikes, matching the array size set in the constructor.
        for(int i = 0; i < 4; ++i) {
            bikes.Set(i.ToString(), bikesPurchased[i]);
        }

        string encodedSave = save.ToJSON();
        AyUtil.StringToFile(encodedSave, FileName, true);
    }
}
