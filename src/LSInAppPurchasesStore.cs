// Purpose: Owns the in-app store for the current session

using UnityEngine;

/// <summary>
/// Subclass constructors run after the base one, so BuildItems has already filled the price table
/// when items is assigned here.
/// </summary>
public class LSInAppPurchasesStore : InAppPurchasesStore<LSInAppPurchasesStore.ItemName>
{

    //Name of items bought
    //This must be the iOS and Android store emum values
    public enum ItemName
    {
        LIGHTBUCKS_1D,
        LIGHTBUCKS_2D,
        LIGHTBUCKS_5D,
        LIGHTBUCKS_10D,
        LIGHTBUCKS_20D,
    };

    //The database
    public class LSItemDesc
    {
		//static, so you can get cost
		//Remark:  If a second store is added, we need something else to work out cost
		internal static LSInAppPurchasesStore store;
        public int bitsEarned;
		public ItemName name;
		
        //Calculated cost
        public float cost { 
            // Reads the static store, so this throws if no LSInAppPurchasesStore has been
            // constructed yet.
            get
            {
                return store.GetCost(name);
            }
        }
        
        //Init
        public LSItemDesc(ItemName _name, int _bits)
        {
            name = _name;
            bitsEarned = _bits;
        }
    }
	
	
	private const string iosQa = "com.ayogo.qa.lightspeeder.test";
    private const string androidQa = "android.test.purchased";
	
    public LSItemDesc[] items;

    public LSInAppPurchasesStore () : base()
	{	
		//Add transactions
		items = new LSItemDesc[]
		{
			new LSItemDesc(ItemName.LIGHTBUCKS_1D,500),
			new LSItemDesc(ItemName.LIGHTBUCKS_2D, 2000),
			new LSItemDesc(ItemName.LIGHTBUCKS_5D, 10000),
			new LSItemDesc(ItemName.LIGHTBUCKS_10D, 30000),
			new LSItemDesc(ItemName.LIGHTBUCKS_20D, 100000)
		};

        // Last constructed store wins; every LSItemDesc prices against it.
        LSItemDesc.store = this;
	}
	
    /// <summary>
    /// Linear scan of items; returns 0 when the item is not listed.
    /// </summary>
    public int CalculateBitsEarned(ItemName item)
    {
        foreach (var i in items)
        {
            if (i.name == item)
                return i.bitsEarned;
        }

        return 0;
    }

    /// <summary>
    /// Prices here are the only source for LSItemDesc.cost. The last argument is the Android
    /// product id, which is what gets sent to the store and must match the id reported back in
    /// purchase responses.
    /// </summary>
    protected override void BuildItems ()
    {
        AddItem(ItemName.LIGHTBUCKS_1D, 0.99f, "com.ayogo.qa.lightspeeder.bits.1d", "lightspeeder.bits.1d.2");     

        AddItem(ItemName.LIGHTBUCKS_2D, 1.99f, "com.ayogo.qa.lightspeeder.bits.2d", "lightspeeder.bits.2d");

		AddItem(ItemName.LIGHTBUCKS_5D, 4.99f, "com.ayogo.qa.lightspeeder.bits.5d", "lightspeeder.bits.5d.2");

        AddItem(ItemName.LIGHTBUCKS_10D, 9.99f, "com.ayogo.qa.lightspeeder.bits.10d", "lightspeeder.bits.10d.2");

        AddItem(ItemName.LIGHTBUCKS_20D, 19.99f, "com.ayogo.qa.lightspeeder.bits.20d", "lightspeeder.bits.20d.2");
    }
}
