/*
 * Provides one step of the classic fourth-order Runge-Kutta method for dy/dt = f(y), with f passed
 * as a FloatFunction delegate.
 */
using UnityEngine;

public delegate float FloatFunction(float f);

[System.Serializable]
public class Integrator : MonoBehaviour 
{
	public static float IntegrateRK(FloatFunction integrand, float initialPoint, float timeStep)
	{
		float estCoef1 = integrand(initialPoint);
		float estCoef2 = integrand(initialPoint + estCoef1 * (timeStep / 2.0f));
		float estCoef3 = integrand(initialPoint + estCoef2 * (timeStep / 2.0f));
		float estCoef4 = integrand(initialPoint + estCoef3 * timeStep);
		
		// Slopes are weighted 1:2:2:1; with f(y)=y, y=1 and h=1 they are 1, 1.5, 1.75, 2.75,
		// giving 2.708.
		return initialPoint + (estCoef1 + 2.0f * estCoef2 + 2.0f * estCoef3 + estCoef4) * (timeStep / 6.0f);
	}
}
