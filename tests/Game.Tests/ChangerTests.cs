/*
 * Checks the changer components on a GameObject or a GameElement, driving frames with Engine.Run
 * after Engine.Reset. A change must land exactly on its end value, call onFinish once and remove
 * its component. A PingPong change must come back to its start. A second OpacityChanger added
 * while one is running must decide the final opacity.
 */
using UnityEngine;
using Xunit;

// The changers (ChangeKey<T>) as GameElement uses them: MoveTo (LocalPositionChanger), FadeIn/FadeOut (OpacityChanger).
[Collection("game")]
public class ChangerTests
{
	[Fact]
	public void ChangeEndsExactlyOnItsLastValueAndCallsOnFinishOnce()
	{
		UnityEngine.Engine.Reset();
		GameObject go = new GameObject("element");
		int finished = 0;
		LocalPositionChanger changer = go.AddComponent<LocalPositionChanger>();
		changer.Change(new Vector3(7.3f, -2.1f, 5f), 0.25f, 0.5f);
		// onFinish is hooked after Change but before any frame runs, so it still sees the one
		// finish.
		changer.onFinish += () => finished++;

		Engine.Run(0.5f);
		Assert.NotEqual(new Vector3(7.3f, -2.1f, 5f), go.transform.localPosition);
		Assert.Equal(0, finished);
		Engine.Run(0.3f);
		// After 0.8 s of frames the position matches exactly, per component, under Vector3.Equals.
		Assert.Equal(new Vector3(7.3f, -2.1f, 5f), go.transform.localPosition);
		Assert.Equal(1, finished);
		// Once finished, the changer has removed itself from the GameObject.
		Assert.Null(go.GetComponent<LocalPositionChanger>());
	}

	[Fact]
	public void PingPongGoesThereAndEndsBackAtTheStart()
	{
		UnityEngine.Engine.Reset();
		GameObject go = new GameObject("element");
		int finished = 0;
		go.AddComponent<LocalPositionChanger>().Change(Vector3.zero, new Vector3(10f, 0f, 0f), 0f, 0.5f, ChangeType.PingPong)
			.onFinish += () => finished++;

		Engine.Run(0.5f);
		// Near the half-way point x is close to its peak of 10 (within 0.7). By 1.1 s x is back
		// exactly at zero and onFinish has fired once.
		Assert.Equal(10f, go.transform.localPosition.x, 0.7f);
		Assert.Equal(0, finished);
		Engine.Run(0.6f);
		Assert.Equal(Vector3.zero, go.transform.localPosition);
		Assert.Equal(1, finished);
	}

	// A fade out started during a slower fade in takes over: the element ends transparent.
	[Fact]
	public void NewerChangeOfTheSameKindTakesOver()
	{
		UnityEngine.Engine.Reset();
		GameElement element = new GameObject("element").AddComponent<GameElement>();
		element.gameObject.AddComponent<OpacityChanger>().Change(0f, 1f, 0f, 1f, ChangeType.StartToEnd);
		Engine.Run(0.1f);

		element.gameObject.AddComponent<OpacityChanger>().Change(0f, 0f, 0.2f);
		Engine.Run(1.2f);

		Assert.Equal(0f, element.opacity);
		Assert.Empty(element.GetComponents<OpacityChanger>());
	}
}
