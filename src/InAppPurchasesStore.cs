/*
 * Keeps a price table keyed by an enum and passes purchases to a payment backend. The constructor
 * creates and activates an Android payment method, then calls the subclass's BuildItems, which
 * fills the table through AddItem. GetCost and BuyItem then look items up by key.
 * OnApplicationExit releases the backend, so BuyItem must not be called afterwards.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public abstract class InAppPurchasesStore<TItemEnum> where TItemEnum : struct
{
    private PaymentMethod method;
    private Dictionary<TItemEnum, PaymentMethod.ItemInfo> itemDictionary;

    protected abstract void BuildItems ();

    /// <summary>
    /// BuildItems runs from this base constructor, before the subclass's constructor body, so
    /// fields the subclass sets there are not yet assigned inside BuildItems.
    /// </summary>
    public InAppPurchasesStore () : base()
	{
        method = InAppPurchasesStore<TItemEnum>.BuildPaymentMethod();
        method.Activate();
        itemDictionary = new Dictionary<TItemEnum, PaymentMethod.ItemInfo>(6);
        BuildItems();
	}

    public float GetCost(TItemEnum item)
    {
        // An unknown item costs 0 instead of throwing.
        return itemDictionary.ContainsKey(item) ? itemDictionary[item].cost : 0;
    }

    protected void AddItem(TItemEnum itemName, float cost, string iosId, string androidId)
    {
        // Indexer assignment, so adding the same key twice keeps only the later entry.
        itemDictionary[itemName] = new PaymentMethod.ItemInfo(cost, iosId, androidId, itemName.ToString());
    }

    /// <summary>
    /// Returns false for an unknown item, and also when the backend refuses, such as while another
    /// purchase is pending.
    /// </summary>
    public bool BuyItem(TItemEnum itemToBuy, Action<PaymentResponse> callback)
    {
        //If this item does not exist
        if (!itemDictionary.ContainsKey(itemToBuy))
            return false;

        //Get the idenification of the item
        var toSend = itemDictionary[itemToBuy];

        //Do the purchase
        return method.BuyItem(toSend, callback);
    }
	
    private static PaymentMethod BuildPaymentMethod()
    {
        PaymentMethod paymentMethod = null;

        paymentMethod = new AndroidPaymentMethod();
       
        return paymentMethod;
    }

    private void OnTestReturn(bool result)
    {
        Debug.Log("purchase test result: " + result);
    }

    public void OnApplicationExit()
    {
        method.Deactivate();
        method = null;
    }
}
