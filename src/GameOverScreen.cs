/*
 * Adds a retry button to the level win screen. Releasing it with at least 250 bits spends them,
 * records the purchase, saves the purchases, then restarts the scene.
 */
using UnityEngine;

public class GameOverScreen : LevelWinScreen
{
    public UIButton oneMoreTry;

    protected override void Start()
    {
        base.Start();

        oneMoreTry.SetInputDelegate(OnOneMoreTry);
    }

    void OnOneMoreTry(ref POINTER_INFO ptr)
    {
        AyObservable<int> bits = AySingleton<LSApplication>.instance.purchases.bits;

        // With fewer than 250 bits, or on any event other than RELEASE, nothing happens.
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE && bits.val >= 250 )
        {
            bits.val -= 250;
            AySingleton<LSAnalytics>.instance.ExtraLifePurchased();
            // Saving comes before the restart, so the deduction is stored before the scene
            // reloads.
            AySingleton<LSApplication>.instance.purchases.Save();

            AySingleton<LSApplication>.instance.RestartScene();
        }
    }
}
