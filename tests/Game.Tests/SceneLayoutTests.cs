using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Mini-games whose layout only the scene files held (the level table gives it), won by play through the game's own code.
[Collection("game")]
public class SceneLayoutTests
{
	static void Wait(float seconds) { GameRun.Host.Wait(seconds); }

	// Plays a level as Play / Continue does, with the states given set; afterwards the profile has the states and
	// tools it had before, saved so.
	static void Play(string level, string[] states, string[] tools, Action play)
	{
		GameRun.Ready(fresh: true);
		HashSet<string> before = new HashSet<string>(GameState.GetAll().Keys);
		try
		{
			foreach (string state in states)
				GameState.Set(state);
			Profiles.current.lastLevel = level;
			App.StartPlaying();
			Wait(1.5f);
			Assert.Equal(level, GameRun.Top());
			play();
			List<string> errors = GameRun.Errors();
			Assert.True(errors.Count == 0, string.Join("\n", errors.Take(3)));
		}
		finally
		{
			foreach (string tool in tools)
				Tools.Remove(tool);
			foreach (string state in GameState.GetAll().Keys.Where(k => !before.Contains(k)).ToList())
				GameState.Remove(state);
			// the location saved the profile with the states: the next boot loads it as it was
			Profiles.current.Save();
			GameRun.Dirty = true;
		}
	}

	// 12_mg_secret, the secret's pipes: the orange retort starts them; each of the three puzzles' pipe is turned until
	// the water runs through; the last solved, the player is back in the lab, which shows the secret's zoom.
	[Fact]
	public void SecretPipesAreTurnedUntilTheWaterRunsThrough()
	{
		Play("12_mg_secret", new string[0], new[] { "12_orange_retort" }, () =>
		{
			GameRun.ApplyTool("12_orange_retort", "m_zoneApplyGreenRetorta");
			GameRun.ClearLog();
			minigame_12_secret mg = (minigame_12_secret)App.screenStack.Top();
			List<mg12_pazle> played = new List<mg12_pazle>();
			for (int turns = 0; GameRun.Top() == "12_mg_secret" && turns < 15; turns++)
			{
				if (!played.Contains(mg.currentPazle))
					played.Add(mg.currentPazle);
				GameRun.Host.Click(mg.currentPazle.FindeCapByIndex(0).transform.position, 0);
				Wait(3);
			}

			Assert.Equal(3, played.Count);
			Assert.True(GameState.Has("12_mg_secret_complete"));
			// back in the lab, which opens 12_zoom_secret (a level with no script in the tree)
			Assert.NotNull(GameObject.Find("12_alchemy_lab_day"));
		});
	}

	// 108_zoom_lever: the password is wrong until each cylinder is turned to its state; then the lever, with a floodgate
	// still shut, gives the floodgates' tip; the gates opened (their levers turned), it opens the outro.
	[Fact]
	public void LeverPasswordIsTurnedRightThenTheOutroPlays()
	{
		Play("108_floodgate", new[] { "106_zoom_mini_tower_visited" }, new[] { "105_lever", "107_lever" }, () =>
		{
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
			Assert.Contains("The floodgates are not ready yet.", GameRun.Host.Show());
			Assert.Equal("108_zoom_lever", GameRun.Top());

			GameState.Set("108_mg_floodgate_cat_lever_turned");
			foreach (string lever in new[] { "105_lever", "107_lever" })
				Tools.Add(lever).state = 0;
			Wait(0.5f);
			GameRun.Host.Click("m_zoneFinal");
			Wait(2);
			Assert.Equal("199_outro_screen", GameRun.Top());
		});
	}

	// 105_mg_flowers: the flower applied, a flower dropped on a cell that another's roots hold (its row, column and
	// diagonals) goes back; each put where none holds it, off the first row, the mini-game is complete.
	[Fact]
	public void FlowersArePickedOntoCellsNoneHolds()
	{
		Play("105_mg_flowers", new string[0], new[] { "106_flower" }, () =>
		{
			GameRun.ApplyTool("106_flower", "m_zoneApplyFlowers");
			GameRun.ClearLog();
			void Pick(int flower, string cell)
			{
				GameRun.Host.Click("m_items_" + flower);
				Wait(0.3f);
				GameRun.Host.Click(GameObject.Find("m_cells_" + cell).transform.position, 0);
				Wait(0.3f);
			}
			// flower 0 onto row 3, held by flower 4 (on cell 3 0): back on the first row
			Pick(0, "3_5");
			Assert.Equal(0, GameObject.Find("m_items_0").GetComponent<item_105_mg_flowers>().Row);
			// each to a row of its own (the cells its skip puts them on), flower 4 off row 3 first
			string[] cells = { "1_7", "2_3", "3_0", "4_2", "5_5", "6_1", "7_6", "8_4" };
			foreach (int flower in new[] { 4, 0, 1, 2, 3, 5, 6, 7 })
			{
				Assert.False(GameState.Has("105_mg_flowers_complete"));
				Pick(flower, cells[flower]);
			}
			Wait(3);
			Assert.True(GameState.Has("105_mg_flowers_complete"));
		});
	}

	// 24_mg_planets: the star map and the glue applied, each piece taken off its pile is dragged to its place and turned
	// upright (a click turns it); the brush dipped in the glue is drawn over the pieces and the cord pulled. Or the skip,
	// once recharged, ends it.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void PlanetsMapIsPutTogetherAndGlued(bool skip)
	{
		Play("24_mg_planets", new string[0], new[] { "23_astropart", "21_glue" }, () =>
		{
			GameRun.ApplyTool("23_astropart", "m_zoneApplyMap");
			GameRun.ApplyTool("21_glue", "m_zoneApplyGlue");
			GameRun.ClearLog();
			if (skip)
			{
				MinigamePanel.skipCooldown = 0;
				Wait(0.2f);
				GameRun.Host.Click("m_skipButton");
				Wait(0.5f);
				GameRun.Host.Click("m_btnOk");
			}
			else
			{
				Scene_24_mg_planets mg = Scene_24_mg_planets.Instance;
				MapPiece_24_mg_planets[] pieces = mg.GetComponentsInChildren<MapPiece_24_mg_planets>();
				// a pile's top piece follows the mouse off it, to its place (the pile's own, dropped beside it, snaps back)
				foreach (Vector2 pile in new[] { mg.m_mapPoints[3], mg.m_mapPoints[5] })
				{
					for (int taken = 0; taken < pieces.Length; taken++)
					{
						Vector2 off = pile + new Vector2(0f, 60f);
						GameRun.Host.Press(pile);
						GameRun.Host.Move(off);
						MapPiece_24_mg_planets piece = pieces.FirstOrDefault(p => p.Position == off);
						Vector2 place = piece != null ? mg.m_mapPoints[int.Parse(piece.name.Substring("m_mapPieces_".Length))] : off;
						GameRun.Host.Release(place == pile ? pile + new Vector2(0f, 30f) : place);
						Wait(0.5f);
						if (piece == null)
							break;
					}
				}
				foreach (MapPiece_24_mg_planets piece in pieces)
				{
					for (int turns = 0; turns < 4 && Mathf.Abs(piece.sprite.angle) >= 60f; turns++)
					{
						GameRun.Host.Click(piece.name);
						Wait(0.7f);
					}
				}
				// the brush dipped in the glue (GLUE_POSITION), then drawn with its tip (45 left, 25 up) over each piece
				Vector2 brush = Player.Host.CentreOf("m_zoneBrush2");
				GameRun.Host.Press(brush);
				GameRun.Host.Release(new Vector2(1480f, 360f));
				Wait(1);
				GameRun.Host.Press(brush);
				foreach (Vector2 point in mg.m_mapPoints)
					GameRun.Host.Move(point + new Vector2(45f, -25f));
				GameRun.Host.Release(brush);
				Wait(1);
				GameRun.Host.Click("m_zoneCord");
			}
			Wait(2);
			Assert.True(GameState.Has("24_mg_planets_complete"));
		});
	}

	static readonly string[] s_signs = { "26_alchemik", "25_univer", "26_librarium", "25_castl", "26_king" };

	// 26_mg_calculations: the five signs applied open the field; two numbers and an operation that gives no result mark
	// none; every result found, the mini-game is complete.
	[Fact]
	public void CalculationsAreWonByTheirResults()
	{
		Play("26_mg_calculations", new string[0], s_signs, () =>
		{
			foreach (string sign in s_signs)
				GameRun.ApplyTool(sign, "m_zoneApplyTools");
			GameRun.ClearLog();

			// operands 2 3 4 5, operations product and sum, results 6 and 9: 2 x 4, then 2 x 3 and 4 + 5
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
		});
	}

	// An operation picked, then the reset button: the operation is dropped with the rest, the next two numbers wait for
	// one (2 and 3 make the result 6 only once the product is picked).
	[Fact]
	public void CalculationsResetDropsThePickedOperation()
	{
		Play("26_mg_calculations", new string[0], s_signs, () =>
		{
			foreach (string sign in s_signs)
				GameRun.ApplyTool(sign, "m_zoneApplyTools");
			GameRun.ClearLog();
			MgCalculationsResult six = App.screenStack.Top().GetComponentsInChildren<MgCalculationsResult>().First(r => r.Value == 6);

			foreach (string name in new[] { "m_operations_0", "m_buttonReset", "m_operrands_0", "m_operrands_1" })
			{
				GameRun.Host.Click(name);
				Wait(0.5f);
			}
			Wait(1);
			Assert.False(six.Done);
			GameRun.Host.Click("m_operations_0");
			Wait(1);
			Assert.True(six.Done);
		});
	}

	// 14_mg_prog, its two elements applied: an arrow dragged from its button onto the first command slot, then the
	// restart button; the arrow is taken off and the slot is free again.
	[Fact]
	public void ProgRestartTakesThePlacedArrowsOff()
	{
		string[] elements = { "11_minigame_4_element_1", "14_minigame_4_element_2" };
		Play("14_mg_prog", new string[0], elements, () =>
		{
			GameRun.ApplyTool(elements[0], "m_zoneApplyElement1");
			GameRun.ApplyTool(elements[1], "m_zoneApplyElement2");
			GameRun.ClearLog();
			panel_cell slot = GameObject.Find("m_panel_napr_0").GetComponent<panel_cell>();

			GameRun.Host.Press(Player.Host.CentreOf("m_bt_napr_1"));
			GameRun.Host.Release(Player.Host.CentreOf("m_panel_napr_0"));
			Wait(0.5f);
			Assert.False(slot.IsEmty);
			GameRun.Host.Click("m_bt_restart");
			Wait(0.5f);
			Assert.True(slot.IsEmty);
		});
	}

	// 06_mg_labirinth_lockcrack, opened on the labyrinth's exit stage: the jimmy applied, the player holds the stick at
	// the first circle's place while the circle turns into place (1.8 s); it is won once, the pass key moved on once.
	[Fact]
	public void LockCrackCircleHeldAtItsPlaceIsWonOnce()
	{
		GameRun.OnTheGame(() =>
		{
			try
			{
				Profiles.current.lastLevel = "06_mg_labirint";
				App.StartPlaying();
				Wait(1.5f);
				mg06_mainScene.Instance.LoadStage(1, 8);
				Wait(3);
				GameRun.Host.Click("m_zoneMgLockcrack");
				Wait(2);
				GameRun.ApplyTool("03_pick", "m_zoneApplyJimmy");
				GameRun.ClearLog();
				mg_lc_circles first = ((LockCrackScene)App.screenStack.Top()).Circles[0];
				Action<mg_lc_circles> moveKey = first.OnCircleWin;
				int wins = 0;
				first.OnCircleWin = circle => { wins++; moveKey(circle); };

				// the stick's end 100 above it: a tilt of 30 degrees up, the first circle's
				GameRun.Host.Execute("press m_modelStick");
				GameRun.Host.Execute("move 960 200");
				Wait(2.5f);
				GameRun.Host.Execute("release 960 200");
				Assert.True(first.IsWin);
				Assert.Equal(1, wins);
				GameRun.AssertNoErrors();
			}
			finally
			{
				Tools.Remove("03_pick");
			}
		});
		// the labyrinth saved the profile with its states: the next boot loads it as it is again
		Profiles.current.Save();
	}

	// The tunnel, its table unlocked: a zoom opened and closed, the table's top layer stays where the unlock put it.
	[Fact]
	public void TunnelZoomClosedLeavesTheTableTopInPlace()
	{
		Play("26_tunel", new[] { "26_tunel_visited", "26_mg_calculations_table_unlocked" }, new string[0], () =>
		{
			Vector3 top = GameObject.Find("m_layerTopEmpty").transform.position;
			GameRun.ClearLog();
			GameRun.Host.Click("m_zoneZoomBarrel");
			Wait(1.5f);
			Assert.Equal("26_zoom_barrel", GameRun.Top());
			GameRun.Host.Click("m_buttonBack");
			Wait(1.5f);

			Assert.Equal("26_tunel", GameRun.Top());
			Assert.Equal(top, GameObject.Find("m_layerTopEmpty").transform.position);
		});
	}

	// The cult sign opened for the first time: the instruction applied first, then the three masks, each goes to its own
	// place and the sign opens.
	[Fact]
	public void CultSignWithTheInstructionFirstTakesTheMasksInTheirPlaces()
	{
		Play("18_bastard_room", new string[0], new[] { "18_instruction_mask", "18_anger_mask", "18_fear_mask", "18_dumb_mask" }, () =>
		{
			App.LoadScreen("18_zoom_cult_sing");
			Wait(1.5f);
			GameRun.ClearLog();
			GameRun.ApplyTool("18_instruction_mask", "m_zoneApplyInstruction");
			Wait(1);
			GameRun.ApplyTool("18_anger_mask", "m_zoneApplyAngryMask");
			GameRun.ApplyTool("18_fear_mask", "m_zoneApplyFearMask");
			GameRun.ApplyTool("18_dumb_mask", "m_zoneApplyDumpMask");
			Wait(1);

			Assert.Equal(GameObject.Find("m_zoneAngryMask").transform.position, GameObject.Find("m_layerMaskAngry").transform.position);
			Assert.True(GameState.Has(Scene_18_zoom_cult_sing.GS_HOLE_OPENED));
		});
	}
}
