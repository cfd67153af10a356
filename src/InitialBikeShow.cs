/*
 * Calls Jump on the assigned bikeScript three times, 0.4 seconds apart and starting 0.4 seconds
 * after Start, then disables this component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class InitialBikeShow : MonoBehaviour
{
	public BikeScript bikeScript;
	
    public void Start()
    {
        StartCoroutine(DoShow());
    }

	IEnumerator DoShow()
	{
        yield return new WaitForSeconds(0.4f);
		bikeScript.Jump();
		
        yield return new WaitForSeconds(0.4f);
		bikeScript.Jump();

        yield return new WaitForSeconds(0.4f);
        bikeScript.Jump();
		
		enabled = false;
	}
}
