/*
 * Sprite linked to the active zone that holds it; the zone's constructor sets the link.
 */
using UnityEngine;

public class HOItem : Sprite 
{
	public HiddenObjectActiveZone zone;
}
