/*
 * Checks NotificationCenter as ScreenStack and the scenes use it: an observer added twice under
 * one name is called once for a Post under that name, not for another name, and no more after
 * RemoveObserver.
 */
using System.Collections.Generic;
using Xunit;

// ScreenStack pushes every screen on "ScreenStarted"; scenes add "MGLockStarted" again on each OnUnFreeze.
[Collection("game")]
public class NotificationCenterTests
{
	[Fact]
	public void ObserverIsCalledForItsNameOnlyOnceEachPostUntilRemoved()
	{
		UnityEngine.Engine.Reset();
		List<object> senders = new List<object>();
		System.Action<Notification> observer = n => senders.Add(n.sender);
		NotificationCenter.AddObserver("test_started", observer);
		NotificationCenter.AddObserver("test_started", observer);

		NotificationCenter.Post("test_started", "first");
		NotificationCenter.Post("test_other", "other");
		Assert.Equal(new List<object> { "first" }, senders);

		NotificationCenter.RemoveObserver(observer);
		NotificationCenter.Post("test_started", "second");
		Assert.Single(senders);
	}
}
