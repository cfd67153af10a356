/*
 * Fills the bits buttons with the store's packages the first time the screen is enabled once a
 * store exists.
 */
using UnityEngine;

public class PurchaseBitsScreen : MonoBehaviour
{
	public PurchaseBitsButton[] bitsButtons;
	bool initialized = false;
	
	void Start()
	{
	}
	
	void OnEnable()
	{
		// When the application or store is missing, nothing is marked initialized, so a later
		// enable tries again.
		if (!initialized && AySingleton<LSApplication>.instance != null && AySingleton<LSApplication>.instance.store != null)
		{
			LSInAppPurchasesStore.LSItemDesc[] items = AySingleton<LSApplication>.instance.store.items;
			// Item i goes to button i, so there must be at least as many buttons as store items.
			for (int i = 0; i < items.Length; ++i)
			{
				bitsButtons[i].SetItem(items[i]);
			}
			initialized = true;
		}
	}
}
