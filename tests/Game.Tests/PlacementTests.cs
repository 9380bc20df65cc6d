using System.Collections.Generic;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

// What the player clicks where levels loaded together share the screen, each reached by the mouse: a mini-game's zone
// beside the in-game panels' objects, the options' check box and sound knob, the labyrinth exit's lock-crack zone and way out.
[Collection("game")]
public class PlacementTests
{
	static Host Player { get { return GameRun.Host; } }

	// A mini-game that takes a tool, opened under the in-game panels: the tool taken from its slot is applied by a click
	// on the mini-game's zone.
	[Theory]
	[InlineData("14_mg_prog", "11_minigame_4_element_1", "m_zoneApplyElement1")]
	[InlineData("105_mg_flowers", "106_flower", "m_zoneApplyFlowers")]
	public void MinigameZoneUnderThePanelsTakesItsTool(string level, string tool, string zone)
	{
		GameRun.Ready(fresh: true);
		// The task's game state name is built from the level, the tool and the zone. It is removed
		// again in finally.
		string task = ApplyToolTask.GameStateName(level, tool, zone);
		try
		{
			Profiles.current.lastLevel = level;
			App.StartPlaying();
			Player.Wait(1.5f);
			Tool found = Tools.Add(tool);
			// The tool is given all its pieces, so it counts as whole before it is used.
			found.piecesFound = found.pieces;
			InventoryPanel.Reload();
			Player.Wait(0.3f);
			GameRun.ClearLog();

			Player.Click(InventoryPanel.instance.slots.First(s => s.tool != null && s.tool.name == tool).name);
			Player.Click(zone);
			Player.Wait(1);

			Assert.True(GameState.Has(task));
			Assert.Null(InventoryPanel.instance.activeTool);
			GameRun.AssertNoErrors();
		}
		finally
		{
			Tools.Remove(tool);
			GameState.Remove(task);
			Profiles.current.Save();
			GameRun.Dirty = true;
		}
	}

	// Options from the main menu: the widescreen check box is clicked (it turns) and the sound slider's knob is dragged (the
	// volume follows it).
	[Fact]
	public void OptionsKnobAndCheckBoxTakeTheirClicks()
	{
		GameRun.Ready(fresh: true);
		// The volume and widescreen values are kept here and put back in finally.
		float sound = Profiles.current.options.soundVolume;
		bool wide = AppState.widescreen;
		try
		{
			Player.Wait(1);
			Player.Move(Host.CentreOf("m_regionOptionsClosed"));
			Player.Click("m_regionOptionsOpened");
			Player.Wait(1);
			Assert.Equal("options", GameRun.Top());
			GameRun.ClearLog();

			Player.Click("m_wideScreenCheckBox");
			// One click on the check box flips widescreen.
			Assert.Equal(!wide, AppState.widescreen);

			Transform slider = GameObject.Find("options").transform.Find("m_sliderSoundVolume");
			Vector2 knob = slider.Find("slider").position;
			Player.Move(knob);
			// The button goes down over the knob and is then dragged 50 left of the slider's
			// centre. The volume is expected to follow to 0.25, to three decimals.
			Engine.MouseButton(0, true);
			Player.Move(knob);
			Player.Move(new Vector2(slider.position.x - 50f, knob.y));
			Engine.MouseButton(0, false);
			Player.Wait(0.2f);
			Assert.Equal(0.25f, Profiles.current.options.soundVolume, 3);
			GameRun.AssertNoErrors();
		}
		finally
		{
			Profiles.current.options.soundVolume = sound;
			AppState.widescreen = wide;
			App.widescreen = wide;
			GameRun.Dirty = true;
		}
	}

	// The labyrinth's exit stage (8): its lock-crack zone is clicked and the lock-crack opens over it; the jimmy applied, its
	// stick is tilted by a drag (up, left, down) until the lock opens, back on the stage, which shows the way out, clicked.
	[Fact]
	public void LabyrinthExitOpensItsLockCrack()
	{
		GameRun.Ready(fresh: true);
		try
		{
			Profiles.current.lastLevel = "06_mg_labirint";
			App.StartPlaying();
			Player.Wait(1.5f);
			// This jumps straight to stage 8 instead of walking the stages.
			mg06_mainScene.Instance.LoadStage(1, 8);
			Player.Wait(3);
			Assert.Equal("labirint_stage_8", GameRun.Top());
			GameRun.ClearLog();

			Player.Click("m_zoneMgLockcrack");
			Player.Wait(2);

			Assert.Equal("06_mg_labirinth_lockcrack", GameRun.Top());
			Tools.Add("03_pick");
			InventoryPanel.Reload();
			Player.Wait(0.3f);
			Player.Click(InventoryPanel.instance.slots.First(s => s.tool != null && s.tool.name == "03_pick").name);
			Player.Click("m_zoneApplyJimmy");
			Player.Wait(1);
			// The commands are strings: "press name", "move x y" and "release x y". Each move is
			// held 2.5 seconds so the stick can tilt.
			Player.Execute("press m_modelStick");
			foreach (string place in new[] { "960 200", "860 100", "960 0" })
			{
				Player.Execute("move " + place);
				Player.Wait(2.5f);
			}
			Player.Execute("release 960 0");
			Player.Wait(4);

			Assert.True(GameState.Has("06_mg_labirinth_lockcrack_complete"));
			Assert.Equal("labirint_stage_8", GameRun.Top());
			Assert.True(mg06_mainScene.Instance.ZomeExit.visible);

			// the way out belongs to the main scene, frozen under its stages, and takes the click: on to the corridor
			Player.Click("m_zoneExitLabirinth");
			Player.Wait(2);
			Assert.Equal("07_corridor", GameRun.Top());
			GameRun.AssertNoErrors();
		}
		finally
		{
			Tools.Remove("03_pick");
			// These are the states the run leaves behind. They are removed and saved, because the
			// game saved the profile with them.
			foreach (string state in new[] { "06_mg_labirint_complete", mg06_mainScene.GS_CURRENTLY_IN_LABYRINTH,
				mg06_thief_stages.GS_CURR_STAGE_NUMBER, "06_mg_labirinth_lockcrack_complete", "07_corridor_visited" })
				GameState.Remove(state);
			// the game saved the profile with them: the next boot loads it
			Profiles.current.Save();
			GameRun.Dirty = true;
		}
	}

	// The stables' door zoom, the bandit asleep: the chest is still shut (the sign not applied to it), and a click where the
	// piece inside it lies takes nothing.
	[Fact]
	public void PieceInTheShutChestIsNotTakenBeforeTheSign()
	{
		GameRun.Ready(fresh: true);
		// A copy of every game state is taken. It is restored in finally by clearing and
		// re-adding, since the visit leaves states under many names.
		Dictionary<string, object> states = new Dictionary<string, object>(GameState.GetAll());
		try
		{
			// back in the stables after the coach's movie, with its plans
			GameState.Set(Scene_15_courtyard_stables.GS_BANDIT_DESTROYED);
			GameState.Set("15_courtyard_stables_visited");
			Tools.Add("14_plans_cultists");
			Profiles.current.lastLevel = "15_courtyard_stables";
			App.StartPlaying();
			Player.Wait(1.5f);
			Player.Click("m_zoneZoomDoor");
			Player.Wait(1.5f);
			Assert.Equal("15_zoom_door", GameRun.Top());
			GameRun.ClearLog();

			Player.Click("m_zoneFindElement2Mg12");
			Player.Wait(2);

			// The click on the shut chest must leave neither the found state nor the tool.
			Assert.False(GameState.Has(Scene_15_zoom_door.GS_MG_ELEMENT_2_FOUND));
			Assert.False(Tools.Have("15_element"));
			GameRun.AssertNoErrors();
		}
		finally
		{
			Tools.Remove("14_plans_cultists");
			Tools.Remove("15_element");
			GameState.GetAll().Clear();
			foreach (KeyValuePair<string, object> state in states)
				GameState.GetAll().Add(state.Key, state.Value);
			// the game saved the profile with them: the next boot loads it
			Profiles.current.Save();
			GameRun.Dirty = true;
		}
	}
}
