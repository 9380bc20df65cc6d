using UnityEngine;
using Xunit;

// App's mouse path on the running game (its raycast, hit test and button messages), clicked as the Player clicks:
// a zone over a larger one, both nearer the camera than the main menu.
[Collection("game")]
public class MouseTests
{
	static readonly Vector2 s_centre = new Vector2(300f, 300f);

	static ActiveZone NewZone(string name, float size, float z)
	{
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(s_centre.x, s_centre.y, z);
		go.AddComponent<BoxCollider>().size = new Vector3(size, size, 0f);
		return go.AddComponent<ActiveZone>();
	}

	sealed class Counter
	{
		public int clicks;
		public Counter(MouseResponder responder) { responder.onMouseClick += r => clicks++; }
	}

	[Fact]
	public void ClickIsAPressAndAReleaseOnTheSameResponder()
	{
		UnityEngine.Engine.Reset();
		GameRun.Ready();
		// The top zone is 100 wide at z -9000. The one under it is 300 wide at z -8000. At the
		// centre both are hit, and only the nearer top zone may take the click.
		Counter top = new Counter(NewZone("test_top", 100f, -9000f));
		Counter under = new Counter(NewZone("test_under", 300f, -8000f));

		GameRun.Host.Click(s_centre, 0);
		Assert.Equal(1, top.clicks);
		Assert.Equal(0, under.clicks);

		// The press is made at the centre and the release 100 to the right. That is outside the
		// top zone, whose half-width is 50. A release on another responder is no click, so neither
		// count changes.
		GameRun.Host.Move(s_centre);
		Engine.MouseButton(0, true);
		Engine.Frame(Engine.FixedStep);
		GameRun.Host.Move(s_centre + new Vector2(100f, 0f));
		Engine.MouseButton(0, false);
		GameRun.Host.Wait(0.1f);
		Assert.Equal(1, top.clicks);
		Assert.Equal(0, under.clicks);
	}

	[Theory]
	[InlineData("frozen")]
	[InlineData("hidden")]
	[InlineData("ignoreMouse")]
	public void ResponderThatTakesNoMouseLetsTheClickThrough(string state)
	{
		UnityEngine.Engine.Reset();
		GameRun.Ready();
		ActiveZone zone = NewZone("test_top", 100f, -9000f);
		Counter top = new Counter(zone);
		Counter under = new Counter(NewZone("test_under", 300f, -8000f));
		if (state == "frozen")
			zone.Freeze();
		else if (state == "hidden")
		{
			zone.Hide();
			zone.ignoreMouse = false;	// the zone's own hit test refuses, whatever ignoreMouse says
		}
		else
			zone.ignoreMouse = true;

		// The top zone must pass the click to the zone under it.
		GameRun.Host.Click(s_centre, 0);

		Assert.Equal(0, top.clicks);
		Assert.Equal(1, under.clicks);
	}
}
