using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Mini-games whose layout only the scene files held (the level table gives it), won by play through the game's own code.
[Collection("game")]
public class SceneLayoutTests
{
	static void Wait(float seconds) { GameRun.Host.Wait(seconds); }

	static void Click(Component c) { GameRun.Host.Click(c.transform.position, 0); }

	static void ApplyTool(string tool, string zone)
	{
		Tools.Add(tool);
		InventoryPanel.Reload();
		Wait(0.3f);
		GameRun.Host.Click(InventoryPanel.instance.slots.First(s => s.tool != null && s.tool.name == tool).name);
		GameRun.Host.Click(zone);
		Wait(1);
	}

	static void Start(string level, params string[] states)
	{
		GameRun.Ready(fresh: true);
		foreach (string state in states)
			GameState.Set(state);
		Profiles.current.lastLevel = level;
		App.StartPlaying();
		Wait(1.5f);
		Assert.Equal(level, GameRun.Top());
	}

	static void AssertNoErrors()
	{
		List<string> errors = GameRun.Errors();
		Assert.True(errors.Count == 0, string.Join("\n", errors.Take(3)));
	}

	// 12_mg_secret, the secret's pipes: the orange retort starts them; each of the three puzzles' pipe is turned until
	// the water runs through; the last solved, the player is back in the lab, which shows the secret's zoom.
	[Fact]
	public void SecretPipesAreTurnedUntilTheWaterRunsThrough()
	{
		try
		{
			Start("12_mg_secret");
			ApplyTool("12_orange_retort", "m_zoneApplyGreenRetorta");
			GameRun.ClearLog();
			minigame_12_secret mg = (minigame_12_secret)App.screenStack.Top();
			List<mg12_pazle> solved = new List<mg12_pazle>();
			for (int turns = 0; GameRun.Top() == "12_mg_secret" && turns < 15; turns++)
			{
				if (!solved.Contains(mg.currentPazle))
					solved.Add(mg.currentPazle);
				Click(mg.currentPazle.FindeCapByIndex(0));
				Wait(3);
			}

			Assert.Equal(3, solved.Count);
			Assert.True(GameState.Has("12_mg_secret_complete"));
			Assert.Equal(new[] { "12_zoom_secret", "12_alchemy_lab_day" }, Player.Host.ScreenStackContents().Select(s => s.name).Reverse());
			GameRun.Host.Click("close_button");
			Wait(2);
			Assert.Equal("12_alchemy_lab_day", GameRun.Top());
			AssertNoErrors();
		}
		finally
		{
			Tools.Remove("12_orange_retort");
			GameState.Remove("12_mg_secret_complete");
			GameRun.Dirty = true;
		}
	}

	// 108_zoom_lever: the password is wrong until each cylinder is turned to its state; then the lever opens the outro.
	[Fact]
	public void LeverPasswordIsTurnedRightThenTheOutroPlays()
	{
		try
		{
			Start("108_floodgate", "106_zoom_mini_tower_visited");
			GameRun.Host.Click("m_zoneZoomLever");
			Wait(1.5f);
			Assert.Equal("108_zoom_lever", GameRun.Top());
			GameRun.ClearLog();
			GameRun.Host.Click("m_zoneFinalTip");
			Assert.Contains("The password is wrong.", GameRun.Host.Show());
			Assert.False(GameState.Has(Scene_108_zoom_lever.GS_PASS_CYLINDERS));

			foreach (CylinderComponent cylinder in App.screenStack.Top().GetComponentsInChildren<CylinderComponent>())
			{
				for (int turns = 0; cylinder.m_currentState != cylinder.m_winState && turns < 4; turns++)
				{
					// its lower part: the in-game panel's placeholders may cover its top (the grid is full)
					GameRun.Host.Click(cylinder.ZoneControl.transform.position - new Vector3(0, 40), 0);
					Wait(0.5f);
				}
			}
			Wait(1);
			Assert.True(GameState.Has(Scene_108_zoom_lever.GS_PASS_CYLINDERS));
			GameRun.Host.Click("m_zoneFinal");
			Wait(2);

			Assert.Equal("199_outro_screen", GameRun.Top());
			AssertNoErrors();
		}
		finally
		{
			foreach (string state in new[] { "106_zoom_mini_tower_visited", Scene_108_zoom_lever.GS_PASS_CYLINDERS, "ce_complete", "movie_unlock_8" })
				GameState.Remove(state);
			for (int i = 0; i < CylinderComponent.STATES_COUNT; i++)
				GameState.Remove(CylinderComponent.GS_PROGRESS_PREF + "m_cylinders_" + i);
			GameRun.Dirty = true;
		}
	}

	// 26_mg_calculations: the five signs applied open the field; two numbers and an operation that gives a result mark
	// it, one that gives none does not; every result found, the mini-game is complete.
	[Fact]
	public void CalculationsAreWonByTheirResults()
	{
		string[] signs = { "26_alchemik", "25_univer", "26_librarium", "25_castl", "26_king" };
		try
		{
			Start("26_mg_calculations");
			foreach (string sign in signs)
				ApplyTool(sign, "m_zoneApplyTools");
			GameRun.ClearLog();

			// operands 2 3 4 5; operations product, sum; results 6 and 9
			foreach (string[] step in new[] { new[] { "m_operrands_0", "m_operrands_2", "m_operations_0" },
				new[] { "m_operrands_0", "m_operrands_1", "m_operations_0" }, new[] { "m_operrands_2", "m_operrands_3", "m_operations_1" } })
			{
				Assert.False(GameState.Has("26_mg_calculations_complete"));
				foreach (string name in step)
				{
					GameRun.Host.Click(name);
					Wait(0.5f);
				}
			}
			Wait(1);

			Assert.True(GameState.Has("26_mg_calculations_complete"));
			AssertNoErrors();
		}
		finally
		{
			foreach (string sign in signs)
				Tools.Remove(sign);
			GameState.Remove("26_mg_calculations_complete");
			GameRun.Dirty = true;
		}
	}
}
