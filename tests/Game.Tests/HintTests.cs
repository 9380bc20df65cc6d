using System;
using UnityEngine;
using Xunit;

// The hint (IngamePanel's hint button asks the current scene for HintCandidate) on the smallest scene made as a level
// is made: a root object named after the level, its zones below it, the scene's script adding the tasks in Start.
[Collection("game")]
public class HintTests : IDisposable
{
	/// <summary>
	/// xUnit makes a new instance per test and calls Dispose after it, so each test gets its own
	/// save folder.
	/// </summary>
	readonly SaveFolder m_saves = new SaveFolder();

	class HintTestScene : Scene
	{
		public override void Start()
		{
			base.Start();
			// The tasks are added after base.Start, as a level's script adds them.
			AddTriggerTask(GetObject<ActiveZone>("m_zoneLever"));
			AddApplyToolTask("test_rope", GetObject<ActiveZone>("m_zoneHook"));
		}
	}

	public void Dispose()
	{
		m_saves.Dispose();
	}

	static ActiveZone Zone(GameObject level, string name, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = level.transform;
		go.transform.position = position;
		go.AddComponent<BoxCollider>().size = new Vector3(50f, 50f, 0f);
		return go.AddComponent<ActiveZone>();
	}

	static Scene NewLevel(out ActiveZone lever, out ActiveZone hook)
	{
		ProfileTests.Play("player");
		ProfileTests.RegisterTools("test_rope");
		new GameObject("app_root").AddComponent<Camera>();
		Application.LoadLevelAdditive(App.GetLevelName("ingame_panel"));
		GameObject level = new GameObject("99_hint_test");
		lever = Zone(level, "m_zoneLever", new Vector3(400f, 300f, 0f));
		hook = Zone(level, "m_zoneHook", new Vector3(900f, 600f, 0f));
		Scene scene = level.AddComponent<HintTestScene>();
		// One fixed step runs Start, so the tasks exist before HintCandidate is asked.
		Engine.Frame(Engine.FixedStep);
		return scene;
	}

	[Fact]
	public void HintPointsAtAnUnfinishedTaskUntilItIsDone()
	{
		// The level is made on an empty engine; the next GameRun.Ready then finds App.instance
		// gone and boots again.
		UnityEngine.Engine.Reset();
		ActiveZone lever, hook;
		Scene scene = NewLevel(out lever, out hook);

		// HintCandidate gives a 2D point, or null when there is nothing to hint; the zone's
		// position is cast to match.
		Assert.Equal((Vector2)lever.transform.position, scene.HintCandidate());

		// A down and an up make the click that finishes the trigger task. With the rope not
		// carried, no task is left to hint.
		lever.LeftMouseDown(Vector2.zero);
		lever.LeftMouseUp(Vector2.zero);

		Assert.Null(scene.HintCandidate());
	}

	// With the tool of an apply-tool task in the inventory, that task comes first.
	[Fact]
	public void CarriedToolIsHintedWhereItApplies()
	{
		UnityEngine.Engine.Reset();
		ActiveZone lever, hook;
		Scene scene = NewLevel(out lever, out hook);

		// With the rope carried, the hook's task is hinted before the unfinished lever task.
		Tools.Add("test_rope");

		Assert.Equal((Vector2)hook.transform.position, scene.HintCandidate());
	}
}
