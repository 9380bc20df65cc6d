using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Playing on the running game as a player does: a tool taken from the inventory and dropped on its zone, a mini-game
// skipped from its panel.
[Collection("game")]
public class PlayTests
{
	static void Wait(float seconds) { GameRun.Host.Wait(seconds); }

	// A tool in the inventory is taken from its slot (a click) and applied to the zone that wants it (a click there).
	[Fact]
	public void ToolTakenFromTheInventoryIsAppliedOnItsZone()
	{
		GameRun.Ready(fresh: true);
		// The task state this apply sets is removed in finally, so later runs start without it.
		string task = ApplyToolTask.GameStateName("103_zoom_wheel", "103_hammer", "m_zoneApplyHammer");
		try
		{
			Profiles.current.lastLevel = "103_castle_courtyard";
			App.StartPlaying();
			Wait(1);
			// The zoom is loaded over the courtyard rather than reached by clicks.
			App.LoadScreen("103_zoom_wheel");
			Wait(1.5f);
			Tools.Add("103_hammer");
			InventoryPanel.Reload();
			Wait(0.3f);
			GameRun.ClearLog();

			InventorySlot slot = InventoryPanel.instance.slots.FirstOrDefault(s => s.tool != null && s.tool.name == "103_hammer");
			Assert.NotNull(slot);
			GameRun.Host.Click(slot.name);
			Assert.Equal("103_hammer", InventoryPanel.instance.activeTool.name);
			GameRun.Host.Click("m_zoneApplyHammer");
			Wait(2);

			Assert.True(GameState.Has(task));
			Assert.Null(InventoryPanel.instance.activeTool);
			List<string> errors = GameRun.Errors();
			// On failure the message shows the first three logged errors.
			Assert.True(errors.Count == 0, string.Join("\n", errors.Take(3)));
		}
		finally
		{
			Tools.Remove("103_hammer");
			GameState.Remove(task);
			GameRun.Dirty = true;
		}
	}

	// The skip button of the mini-game panel, then Yes: the mini-game is skipped and the player is back in its location.
	[Fact]
	public void SkippedMinigameReturnsToItsLocation()
	{
		GameRun.Ready(fresh: true);
		// the casket's set of tools is in place: the mini-game shows its panel
		string task = ApplyToolTask.GameStateName("29_mg_casket", "27_mg_set", "m_zoneTriger");
		// The set of tools is marked applied, with 1f as its value.
		GameState.Set(task, 1f);
		try
		{
			Profiles.current.lastLevel = "29_mg_casket";
			App.StartPlaying();
			Wait(1.5f);
			GameRun.ClearLog();
			Assert.True(MinigamePanel.visible);

			// The cooldown is cleared so the skip button takes the click at once.
			MinigamePanel.skipCooldown = 0;
			Wait(0.2f);
			GameRun.Host.Click("m_skipButton");
			Wait(0.5f);
			Assert.Equal("yesno_dialog", GameRun.Top());
			GameRun.Host.Click("m_btnOk");
			Wait(3);

			Assert.Equal("29_loft", GameRun.Top());
			Assert.True(GameState.Has("29_mg_casket_skipped"));
			List<string> errors = GameRun.Errors();
			Assert.True(errors.Count == 0, string.Join("\n", errors.Take(3)));
		}
		finally
		{
			foreach (string state in new[] { task, "29_mg_casket_skipped", "29_mg_casket_complete" })
				GameState.Remove(state);
			GameRun.Dirty = true;
		}
	}
	// The stonetree's first step is the shot at the guard: its zone takes the click over the input blocker that the
	// location shows until then, and with the potion taken it opens the slingshot.
	[Fact]
	public void StonetreeShotZoneOpensTheSlingshot()
	{
		GameRun.Ready(fresh: true);
		try
		{
			Profiles.current.lastLevel = "31_stonetree";
			App.StartPlaying();
			Wait(1.5f);
			Tools.Add("21_potion");
			InventoryPanel.Reload();
			Wait(0.3f);
			GameRun.ClearLog();

			GameRun.Host.Click(InventoryPanel.instance.slots.First(s => s.tool != null && s.tool.name == "21_potion").name);
			GameRun.Host.Click("m_zoneShot");
			Wait(2);

			// The slingshot is stacked over the location, which stays below it.
			Assert.Equal(new[] { "31_stonetree", "slingshot" }, Player.Host.ScreenStackContents().Select(s => s.name));
			List<string> errors = GameRun.Errors();
			Assert.True(errors.Count == 0, string.Join("\n", errors.Take(3)));
		}
		finally
		{
			Tools.Remove("21_potion");
			GameRun.Dirty = true;
		}
	}
	// A zone whose name has "self" inside a word (m_zoneApplyChiselFirst) is a zone of its own, not the zoom itself:
	// the chisel is applied on it.
	[Fact]
	public void ChiselIsAppliedOnTheFirstZoneOfTheTowerDoor()
	{
		GameRun.Ready(fresh: true);
		string task = ApplyToolTask.GameStateName("104_zoom_door", "104_chisel", "m_zoneApplyChiselFirst");
		try
		{
			Profiles.current.lastLevel = "104_inside_tower";
			App.StartPlaying();
			Wait(1);
			App.LoadScreen("104_zoom_door");
			Wait(1.5f);
			Tools.Add("104_chisel");
			InventoryPanel.Reload();
			Wait(0.3f);
			GameRun.ClearLog();

			GameRun.Host.Click(InventoryPanel.instance.slots.First(s => s.tool != null && s.tool.name == "104_chisel").name);
			GameRun.Host.Click("m_zoneApplyChiselFirst");
			Wait(2);

			Assert.True(GameState.Has(task));
			Assert.Equal("104_zoom_door", GameRun.Top());
			List<string> errors = GameRun.Errors();
			Assert.True(errors.Count == 0, string.Join("\n", errors.Take(3)));
		}
		finally
		{
			Tools.Remove("104_chisel");
			GameState.Remove(task);
			GameRun.Dirty = true;
		}
	}

	// The prison door's lock, opened from the prison: the spoon opens its cover, the stud goes in; the lock is not open
	// yet. The player presses the stick and moves its end over each circle's place in turn, holding it there while the
	// circle turns (the Player's press / move / release): the lock opens, the zoom closes back to the prison, whose gate
	// opens, and the stairs behind it lead to the corridor.
	[Fact]
	public void PrisonLockIsPickedWithTheStick()
	{
		GameRun.Ready(fresh: true);
		string[] tools = { "01_spoon", "01_stud" };
		Dictionary<string, object> states = new Dictionary<string, object>(GameState.GetAll());
		try
		{
			Profiles.current.lastLevel = "01_prison";
			App.StartPlaying();
			Wait(1);
			// the look through the window (its video) shows the lock's zone
			GameRun.Host.Click("m_zoneLookInWindow");
			// The window video must finish before the lock's zone shows, which is why the wait is
			// long.
			Wait(14);
			GameRun.Host.Click("m_zoneMgLock");
			Wait(1.5f);
			Assert.Equal("01_zoom_lock", GameRun.Top());
			Scene_01_zoom_lock zoom = (Scene_01_zoom_lock)App.screenStack.Top();
			foreach (string tool in tools)
			{
				Tools.Add(tool);
				InventoryPanel.Reload();
				Wait(0.3f);
				GameRun.Host.Click(InventoryPanel.instance.slots.First(s => s.tool != null && s.tool.name == tool).name);
				// The spoon goes on the rod's zone and the stud on the pin's zone.
				GameRun.Host.Click(tool == "01_spoon" ? "m_zoneApplyRod" : "m_zoneApplyPin");
				Wait(2);
			}
			GameRun.ClearLog();
			Assert.True(Tools.AlreadyBeenUsed("01_stud"));
			Wait(1);
			// The stud being in place must not count as a win yet.
			Assert.False(zoom.IsWin());

			// the stick pressed, its end moved over each circle's place with the button held, held there while it turns
			GameRun.Host.Execute("press m_stick");
			// Each circle's winPoses is visited in the circles' order, with the button held
			// throughout.
			foreach (Vector2 place in zoom.Circles.Select(c => c.winPoses))
			{
				GameRun.Host.Execute("move " + place.x + " " + place.y);
				Wait(1.5f);
			}
			GameRun.Host.Execute("release 860 540");
			// The win is checked right after release, before the zoom closes back to the prison.
			Assert.True(zoom.IsWin());
			Wait(3);

			Assert.True(GameState.Has(Scene_01_zoom_lock.GS_LOCK_CRACKED));
			Assert.Equal("01_prison", GameRun.Top());
			Assert.True(GameState.Has(Scene_01_prison.GS_PRISON_GATE_ANIMATION_PLAYED));
			// through the open door: the stairs, then the corridor
			GameRun.Host.Click("m_zoneZoomStairs");
			Wait(1.5f);
			// This zone on the stairs is what leads on to the corridor.
			GameRun.Host.Click("m_zoneGetSlingshot");
			Wait(2);
			Assert.Equal("02_prison_corridor", GameRun.Top());
			List<string> errors = GameRun.Errors();
			Assert.True(errors.Count == 0, string.Join("\n", errors.Take(3)));
		}
		finally
		{
			foreach (string tool in tools)
				Tools.Remove(tool);
			// the game state as it was (the prison, its zooms and the corridor leave many), saved as the locations saved it
			GameState.GetAll().Clear();
			foreach (KeyValuePair<string, object> state in states)
				GameState.GetAll().Add(state.Key, state.Value);
			Profiles.current.Save();
			GameRun.Dirty = true;
		}
	}

	// The hatch, its tables put in place with the element: the player drags each chip along the paths, one cell at a
	// time, until the rogue chips are on the far side's cells and the warder chips on the near side's: it is complete,
	// and the game goes on to the bastard's room.
	[Fact]
	public void HatchIsSolvedByDraggingItsChips()
	{
		GameRun.Ready(fresh: true);
		string task = ApplyToolTask.GameStateName("17_mg_hatch", "15_element", "m_zoneApplyTables");
		try
		{
			Profiles.current.lastLevel = "17_mg_hatch";
			App.StartPlaying();
			Wait(1.5f);
			Tool element = Tools.Add("15_element");
			element.piecesFound = element.pieces;
			InventoryPanel.Reload();
			Wait(0.3f);
			GameRun.Host.Click(InventoryPanel.instance.slots.First(s => s.tool != null && s.tool.name == "15_element").name);
			GameRun.Host.Click("m_zoneApplyTables");
			Wait(1);
			Assert.True(GameState.Has(task));
			GameRun.ClearLog();

			// (chip, cell): each chip pressed, moved along its path onto the next cell, released (press / move / release)
			int[,] moves = { { 0, 5 }, { 0, 8 }, { 1, 4 }, { 1, 9 }, { 2, 5 }, { 3, 6 }, { 6, 11 }, { 1, 14 }, { 4, 9 }, { 4, 4 }, { 3, 9 },
				{ 3, 12 }, { 4, 1 }, { 6, 6 }, { 6, 3 }, { 7, 10 }, { 7, 7 }, { 2, 10 }, { 2, 15 }, { 5, 10 }, { 0, 13 }, { 5, 5 }, { 5, 0 }, { 7, 2 } };
			Transform hatch = GameObject.Find("17_mg_hatch").transform;
			for (int m = 0; m < moves.GetLength(0); m++)
			{
				thief_17_item chip = hatch.Find("m_items_" + moves[m, 0]).GetComponent<thief_17_item>();
				Vector2 from = chip.transform.position;
				Vector2 to = hatch.Find("m_cells_" + moves[m, 1]).position;
				GameRun.Host.Execute("press " + from.x + " " + from.y);
				// The pointer passes the midpoint between the chip and its target before the
				// release.
				GameRun.Host.Execute("move " + (from.x + to.x) / 2 + " " + (from.y + to.y) / 2);
				GameRun.Host.Execute("release " + to.x + " " + to.y);
				Assert.Equal(moves[m, 1], chip.cell.index);
			}
			Wait(3);

			Assert.True(GameState.Has("17_mg_hatch_complete"));
			Assert.Equal("18_bastard_room", GameRun.Top());
			List<string> errors = GameRun.Errors();
			Assert.True(errors.Count == 0, string.Join("\n", errors.Take(3)));
		}
		finally
		{
			Tools.Remove("15_element");
			GameState.Remove(task);
			GameState.Remove("17_mg_hatch_complete");
			GameRun.Dirty = true;
		}
	}

	// The labyrinth, walked from its first stage by clicking each stage's forward portal: the exit stage (8) is reached,
	// and the labyrinth is complete.
	[Fact]
	public void LabyrinthIsWalkedToItsExitByItsPortals()
	{
		GameRun.Ready(fresh: true);
		try
		{
			Profiles.current.lastLevel = "06_mg_labirint";
			App.StartPlaying();
			Wait(1.5f);
			Assert.Equal("labirint_stage_1", GameRun.Top());
			GameRun.ClearLog();

			// Seven clicks on the forward portal lead from stage 1 to stage 8. Each stage records
			// the one before it as its way back in m_BackLevels.
			for (int stage = 2; stage <= 8; stage++)
			{
				GameRun.Host.Click("m_portals_0");
				Wait(3);
				Assert.Equal("labirint_stage_" + stage, GameRun.Top());
				Assert.Equal(stage - 1, mg06_mainScene.Instance.m_BackLevels[stage]);
			}

			Assert.True(GameState.Has("06_mg_labirint_complete"));
			List<string> errors = GameRun.Errors();
			Assert.True(errors.Count == 0, string.Join("\n", errors.Take(3)));
		}
		finally
		{
			// These are the states the walk leaves behind; they are removed for the next run.
			foreach (string state in new[] { "06_mg_labirint_complete", mg06_mainScene.GS_CURRENTLY_IN_LABYRINTH,
				mg06_thief_stages.GS_CURR_STAGE_NUMBER })
				GameState.Remove(state);
			GameRun.Dirty = true;
		}
	}
}
