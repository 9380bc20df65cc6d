using UnityEngine;
using Xunit;

// MonoBehaviourEx.AddTimer: the delays of the game (level changes, logo screens, tips, screen fades).
[Collection("game")]
public class TimerTests
{
	static MonoBehaviourEx NewElement()
	{
		return new GameObject("element").AddComponent<MonoBehaviourEx>();
	}

	[Fact]
	public void FiresOnceAfterItsTime()
	{
		UnityEngine.Engine.Reset();
		MonoBehaviourEx element = NewElement();
		int fired = 0;
		element.AddTimer(1f, t => fired++);

		// At 0.9 s it has not fired; by 1.1 s it has fired once. A one-shot timer never fires
		// again, and its Timer component is gone.
		Engine.Run(0.9f);
		Assert.Equal(0, fired);
		Engine.Run(0.2f);
		Assert.Equal(1, fired);
		Engine.Run(2f);
		Assert.Equal(1, fired);
		Assert.Null(element.GetComponent<Timer>());
	}

	[Fact]
	public void RepeatingTimerFiresEveryPeriod()
	{
		UnityEngine.Engine.Reset();
		int fired = 0;
		NewElement().AddTimer(0.5f, t => fired++, true);

		// A period of 0.5 s fires at 0.5, 1.0 and 1.5 s: 3 times in 1.6 s.
		Engine.Run(1.6f);

		Assert.Equal(3, fired);
	}

	// LogoScreen/PublisherLogoScreen and GameElement.MoveTo restart a waiting timer through timeToFire.
	[Fact]
	public void ResetTimeToFireRestartsTheWait()
	{
		UnityEngine.Engine.Reset();
		int fired = 0;
		Timer timer = NewElement().AddTimer(1f, t => fired++);

		Engine.Run(0.8f);
		// Reset at 0.8 s, it fires at 1.8 s instead of 1.0 s. So 1.3 s passes with nothing, and
		// 1.9 s has one firing.
		timer.timeToFire = 1f;
		Engine.Run(0.5f);
		Assert.Equal(0, fired);
		Engine.Run(0.6f);
		Assert.Equal(1, fired);
	}

	// A screen under the top one is frozen (ScreenStack.Push): its timers, old and new, wait until it is on top again.
	[Fact]
	public void TimersOfAFrozenScreenWaitUntilItIsOnTopAgain()
	{
		UnityEngine.Engine.Reset();
		new GameObject("app_root").AddComponent<Camera>();
		Screen under = new GameObject("under").AddComponent<Screen>();
		// A frame after each Screen is added, before the next step runs.
		Engine.Frame(Engine.FixedStep);
		int firedBefore = 0, firedAfter = 0;
		under.AddTimer(0.5f, t => firedBefore++);

		new GameObject("top").AddComponent<Screen>();
		Engine.Frame(Engine.FixedStep);
		under.AddTimer(0.5f, t => firedAfter++);
		Engine.Run(1f);
		Assert.Equal(0, firedBefore);
		Assert.Equal(0, firedAfter);

		App.screenStack.Pop();
		// Both timers fire within 0.6 s of the pop. The one added while frozen waited its full 0.5
		// s too.
		Engine.Run(0.6f);
		Assert.Equal(1, firedBefore);
		Assert.Equal(1, firedAfter);
	}
}
