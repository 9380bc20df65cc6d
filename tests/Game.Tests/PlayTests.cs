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
		string task = ApplyToolTask.GameStateName("103_zoom_wheel", "103_hammer", "m_zoneApplyHammer");
		try
		{
			Profiles.current.lastLevel = "103_castle_courtyard";
			App.StartPlaying();
			Wait(1);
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
		GameState.Set(task, 1f);
		try
		{
			Profiles.current.lastLevel = "29_mg_casket";
			App.StartPlaying();
			Wait(1.5f);
			GameRun.ClearLog();
			Assert.True(MinigamePanel.visible);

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
}
