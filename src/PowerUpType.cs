/*
 * Lists three power-up kinds, valued 0 to 2 in declared order.
 */
using UnityEngine;

public enum PowerUpType
{
	Weapon,
	Restoration,
	Devastation
}
