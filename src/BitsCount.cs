/*
 * Shows the player's bit balance in a label and keeps it current by observing the purchases' bits
 * value.
 */
using UnityEngine;

public class BitsCount : MonoBehaviour {
	public SpriteText bitsCount;

	void Start () {
		AySingleton<LSApplication>.instance.purchases.bits.AddObserverAndInit(OnBitsChange);
	}

	void OnDestroy () {
		AySingleton<LSApplication>.instance.purchases.bits.RemoveObserver(OnBitsChange);
	}

	void OnBitsChange (int newBits) {
		bitsCount.Text = newBits.ToString();
	}
}
