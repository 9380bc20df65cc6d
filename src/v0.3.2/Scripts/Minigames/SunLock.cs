/*
 * Keeps the sectors in an array indexed by current slot and raises onUnlock when every sector is
 * on its base slot. The check runs each time a sector ends an animated rotation.
 */
using UnityEngine;
using System;

public class SunLock
{
	public event Action onUnlock;

	SunSector[] m_sectors;

	private SunSector[] Sectors
	{
		set{ m_sectors = value; }
	}

	//--------------------------------------------------------------------------
	public SunLock(SunSector[] sectors)
	{
		m_sectors = sectors;

		foreach(SunSector sector in m_sectors)
		{
			sector.onNormalized += CheckUnlock;
		}
	}

	//--------------------------------------------------------------------------
	private void CheckUnlock()
	{
		foreach(SunSector sector in m_sectors)
		{
			if(!sector.IsOnBasePosition()) return;
		}

		if(onUnlock != null) onUnlock();
	}
	//--------------------------------------------------------------------------
	public void SwapSectors(int sector1, int sector2, float time)
	{
		// Ignored while any sector is turning. Slots are 1-based: (1,5) sends the sector at index
		// 0 to position 4 and the one at index 4 to position 0, then swaps the entries.
		foreach(SunSector sector in m_sectors)
		{
			if(sector.IsActive()) return;
		}

		m_sectors[sector1 - 1].RotateToPosition(sector2 - 1, time);
		m_sectors[sector2 - 1].RotateToPosition(sector1 - 1, time);

		SunSector tempSector = m_sectors[sector1 - 1];
		m_sectors[sector1 - 1] = m_sectors[sector2 - 1];
		m_sectors[sector2 - 1] = tempSector;
	}
}
