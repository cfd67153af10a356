/*
 * Switches a field on and off every pulseFreq seconds. Shortly before each switch it enables the
 * renderer and plays static; at zero the static is stopped first, and the switch happens on a
 * later frame. Offline or on the server the field switches itself, and the server sends
 * TransitionAllFields so the other peers switch every object tagged "Forcefield".
 */
using UnityEngine;

[System.Serializable]
public class Forcefield : MonoBehaviour
{
    public bool forcefieldOn            = true;
    public float pulseFreq              = 2f;
    public float timeToTransition;
    public AudioClip ambientSound;
    public AudioSource audioSource;

    public void Update()
    {
        timeToTransition                -= Time.deltaTime;
        StaticAnimator staticScript     = (StaticAnimator)gameObject.GetComponent(typeof(StaticAnimator));

        // Checked first, so a transition never happens on a frame where static is still reported
        // as playing.
        if (timeToTransition <= 0 && staticScript.playing)
        {
            staticScript.StopStatic();
        }
        else if (timeToTransition <= 0)
        {
            if (Network.peerType == NetworkPeerType.Server && networkView != null)
            {
                networkView.RPC("TransitionAllFields", RPCMode.Others, forcefieldOn);
            }
            // Clients take neither branch; their timer keeps falling until the RPC arrives.
            if (Network.peerType == NetworkPeerType.Disconnected || Network.peerType == NetworkPeerType.Server)
            {
                TransitionField(forcefieldOn);
            }
        }
        else if (timeToTransition <= Constants.ForcefieldStaticThreshold && !staticScript.playing)
        {
            base.renderer.enabled = true;
            staticScript.StartStatic(timeToTransition);
        }
    }

    [RPC]
    public void TransitionAllFields(bool currentValue)
    {
        GameObject[] forcefieldObjects = GameObject.FindGameObjectsWithTag("Forcefield");
        int i = 0;
        for (int j = forcefieldObjects.Length; i < j; i++)
        {
            ((Forcefield)forcefieldObjects[i].GetComponent(typeof(Forcefield))).TransitionField(currentValue);
        }
    }

    public void TransitionField(bool currentValue)
    {
        // The passed value is inverted, so passing the current state toggles it; with pulseFreq 2,
        // the field spends 2 s on and 2 s off.
        forcefieldOn                = currentValue;
        forcefieldOn                = !forcefieldOn;
        base.renderer.enabled       = forcefieldOn;
        base.collider.enabled       = forcefieldOn;
        timeToTransition            = pulseFreq;
        if (forcefieldOn)
        {
            audioSource.Stop();
            audioSource.clip        = ambientSound;
            audioSource.loop        = true;
            audioSource.Play();
        }
        else
        {
            audioSource.Stop();
        }
    }
}
