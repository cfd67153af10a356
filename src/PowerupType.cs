/*
 * Serializable enumeration of powerup kinds; None is last, with value 10.
 */
using UnityEngine;

[System.Serializable]
public enum PowerupType
{
	Acceleration,
	Jump,
	Ghost,
	Juggernaut,
    Brakes,
    BulletTime,
	BigWalls,
	OneUp,
	Missile,
    FireRing,
    None,
}
