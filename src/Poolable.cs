/*
 * Declares parameterless Activate and Deactivate methods for implementing objects.
 */
using UnityEngine;

public interface Poolable
{
		void Activate ();
		void Deactivate ();
}
