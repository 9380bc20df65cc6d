using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Mini-games whose pieces only the scene files held, each opened from where the game opens it and won by play: the
// floodgates' locks (108), the single way's field (09).
[Collection("game")]
public class GateAndWayTests
{
	static void Wait(float seconds) { GameRun.Host.Wait(seconds); }

	// A lock turns itself and the next of the ring: one lock leaves the gate shut, the one across opens all; then the
	// lever (put in first where the gate wants one) is turned and the floodgate opens that gate.
	[Theory]
	[InlineData("cat", "m_zoneMgFloodgateCat", null, "m_zoneComplete")]
	[InlineData("lion", "m_zoneMgFloodgateLion", "105_lever", "m_zoneTurnLever")]
	[InlineData("wolf", "m_zoneMgFloodgateVolf", "107_lever", "m_zoneTurnHandle")]
	public void GateLocksOpenedByPlayOpenTheGate(string gate, string zone, string lever, string turn)
	{
		GameRun.Ready(fresh: true);
		// This is a copy of the state before the test changes it; Restore puts it back.
		Dictionary<string, object> states = new Dictionary<string, object>(GameState.GetAll());
		try
		{
			Profiles.current.lastLevel = "108_floodgate";
			App.StartPlaying();
			Wait(2);
			GameRun.Host.Click(zone);
			Wait(2);
			// The log is cleared after the mini-game opens, so only errors from the play are
			// counted.
			GameRun.ClearLog();
			Assert.Equal("108_mg_floodgate_" + gate, GameRun.Top());

			GameRun.Host.Click("m_lock_1");
			// One lock alone must not complete the gate.
			Assert.False(GameState.Has("108_mg_floodgate_" + gate + "_complete"));
			GameRun.Host.Click("m_lock_3");
			Wait(3);
			Assert.True(GameState.Has("108_mg_floodgate_" + gate + "_complete"));

			// A null lever (the cat gate) skips the tool, and the turn zone is clicked directly.
			if (lever != null)
				GameRun.ApplyTool(lever, "m_zoneApplyLever");
			GameRun.Host.Click(turn);
			Wait(5);

			Assert.Equal("108_floodgate", GameRun.Top());
			Assert.True(GameState.Has("108_floodgate_gate_" + gate + "_opened"));
			List<string> errors = GameRun.Errors();
			Assert.True(errors.Count == 0, string.Join("\n", errors.Take(3)));
		}
		finally
		{
			// The lever is removed only in the rows that added one.
			if (lever != null)
				Tools.Remove(lever);
			Restore(states);
		}
	}

	static void Restore(Dictionary<string, object> states)
	{
		GameState.GetAll().Clear();
		foreach (KeyValuePair<string, object> state in states)
			GameState.GetAll().Add(state.Key, state.Value);
		// The next Ready recovers, since the level and screens are left as the test left them.
		GameRun.Dirty = true;
	}

	// The paper laid on, the nib taken up: a cell not beside the last drops the nib (the paper is reset); then its cells
	// crossed one by one, each beside the last (a snake through the 3 x 3): the last one completes the paper, and the
	// game gives the decipher and returns to the secret room.
	[Fact]
	public void SingleWayCrossedCellByCellIsWon()
	{
		GameRun.Ready(fresh: true);
		Dictionary<string, object> states = new Dictionary<string, object>(GameState.GetAll());
		try
		{
			Profiles.current.lastLevel = "09_secret_room";
			App.StartPlaying();
			Wait(2);
			GameRun.Host.Click("m_zoneMgDecipher");
			Wait(2);
			GameRun.ClearLog();
			Assert.Equal("09_mg_single_way", GameRun.Top());
			GameRun.ApplyTool("08_paper", "m_zoneApplyPapers");

			GameRun.Host.Click("m_zoneDrag");
			Wait(0.5f);
			GameRun.Host.Click("m_cells_0");
			GameRun.Host.Click("m_cells_2");
			Wait(2);
			Assert.True(Object.FindObjectsOfType<SinglewayCell>().First(c => c.name == "m_cells_2").IsActive);
			GameRun.Host.Click("m_buttonReset");
			Wait(0.5f);
			GameRun.Host.Click("m_zoneDrag");
			Wait(0.5f);
			// With the cells numbered row by row, this runs 0-1-2 along the top row, 5-4-3 back
			// along the middle and 6-7-8 along the bottom. Each step shares an edge with the one
			// before.
			foreach (int cell in new[] { 0, 1, 2, 5, 4, 3, 6, 7, 8 })
			{
				// This is checked before every click, so only the ninth cell may complete the
				// paper.
				Assert.False(GameState.Has("09_mg_single_way_complete"));
				GameRun.Host.Click("m_cells_" + cell);
				Wait(0.6f);
			}
			Assert.True(GameState.Has("09_mg_single_way_complete"));
			Wait(1);
			GameRun.Host.Click("m_plane");
			Wait(1);
			Assert.Equal("tool_found_screen", GameRun.Top());
			GameRun.Host.Click("m_closeButton");
			Wait(4);

			Assert.True(Tools.Have("09_decipher"));
			Assert.Equal("09_secret_room", GameRun.Top());
			List<string> errors = GameRun.Errors();
			Assert.True(errors.Count == 0, string.Join("\n", errors.Take(3)));
		}
		finally
		{
			// Both tools are removed whatever step the test reached.
			Tools.Remove("08_paper");
			Tools.Remove("09_decipher");
			Restore(states);
		}
	}
}
