/*
 * Cell kinds; None is zero, so unassigned enTypCell fields read None.
 */
using UnityEngine;

public enum enTypCell
{
	 None
	,DinamicElement 
	,Element 
	,Player
	,Exit
}
