/*
 * Stores progress for each named object as bit flags in GameState, under the name plus a suffix,
 * saved as a float. SetState ORs new bits into the stored value, so flags only build up. GetState
 * reports the first stage that is enabled but not complete.
 */
using UnityEngine;

public static class HOState
{
	public const	string	HOStatePrefix = "_ho_stact";
	
	public	const	int		Disabled = 0x00;
	public	const	int		State1Enabled = 0x01;
	public	const	int		State1Complete = 0x02;
	public	const	int		State2Enabled = 0x04;
	public	const	int		State2Complete = 0x08;
	
	#region Interface functions
	public static void ProgressTo(string hoName, int progress)
	{
		SetState(hoName, progress);
	}
	#endregion

	#region Helper functions
	public static	int		GetState(string hoName)
	{
		int state = GetStateOriginal(hoName);
		// Example: stored 0x07 (stage 1 enabled and complete, stage 2 enabled) returns
		// State2Enabled.
		if ((state & State1Enabled) != 0 && (state & State1Complete) == 0)
			return State1Enabled;
		if ((state & State2Enabled) != 0 && (state & State2Complete) == 0)
			return State2Enabled;
		return Disabled;
	}
	
	public static	int		GetStateOriginal(string hoName)
	{
		object state = GameState.Get(hoName + HOStatePrefix);
		if (state != null)
			return Mathf.RoundToInt((float)state);
		return Disabled;
	}
	
	public static	void	SetState(string hoName, int state)
	{
		GameState.Set(hoName + HOStatePrefix, (float)(GetStateOriginal(hoName) | state));
	}
	#endregion

}
