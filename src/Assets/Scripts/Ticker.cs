/*
 * Raises onTick at most once per update at a set rate until a lifetime runs out or, when one is
 * set, StopCondition returns true. It then raises onFinish.
 */
using System;
using UnityEngine;

public class Ticker : MonoBehaviourEx
{
	public event Action onTick;
	public event Action onFinish;

	private float mUpdatePeriod = 0; 
	private float mCurrentPeriod = 0;
	private float mLifeTime = 0.0f;

	public Func<bool> StopCondition;

	public Ticker Initialize(float lifeTime, int fps)
	{
		// An fps of 0 gives an infinite period, so onTick never fires.
		mUpdatePeriod = 1.0f/fps;
		mLifeTime = lifeTime;

		return this;
	}

	public override void DoUpdate(float timeDelta)
	{
		bool active = false;
		active = gameObject.activeSelf;
		if (active)
		{
			// A StopCondition replaces the lifetime countdown. Either kind of end raises onFinish
			// again on each later active update.
			if (StopCondition != null)
			{
				if (StopCondition())
				{
					if (onFinish != null) onFinish();
					return;
				}
			}
			else
			{
				mLifeTime -= timeDelta;
				if (mLifeTime <= 0.0f) {if (onFinish != null) onFinish(); return;}
			}
			mCurrentPeriod += timeDelta;
			if (mCurrentPeriod >= mUpdatePeriod)
			{
				// The leftover time is dropped: with a period of 0.1 and a delta of 0.25, one tick
				// fires and 0.15 is lost.
				mCurrentPeriod = 0.0f;
				if (onTick != null) onTick();
			}
		}
	}
}
