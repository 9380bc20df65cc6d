/*
 * Defines a clickable zone that stores the stage number it leads to, plus flags for back portals,
 * disabled portals and the lock-crack portal.
 */
using UnityEngine;

public class mg06_thief_portals : ActiveZone {
	[SerializeField] int m_loadlevel;
	[SerializeField] bool m_isBackPortal = false;
	public bool isDisable = false;
	[SerializeField] bool m_loadLockCrackMG = false;

	public bool isBackPortal { get { return m_isBackPortal; } }
	public bool isloadLockCrackMG { get{ return m_loadLockCrackMG; } }
	public int loadlevel {
		get { return m_loadlevel;}
		set { m_loadlevel = value; }
	}
	/// <summary>
	/// Read-only view of the same stored number.
	/// </summary>
	public int levelNum 
	{ 
		get { return m_loadlevel;}
	}
}
