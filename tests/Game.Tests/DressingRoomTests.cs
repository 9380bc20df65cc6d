using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The dressing room with a character to dress, as the game gets there: the location's note sets the example and,
// its dressing HO complete, the character; the player clicks the dressing region of the in-game panel. The
// character's scenario (gui/dressing_room/scenario/<character>) is read and its own interaction code hooks its tools.
[Collection("game")]
public class DressingRoomTests
{
	// fishman and nurse each have interaction code of their own (LoadFishmanScenary, LoadNurseScenary);
	// the tool is the first one that code hooks.
	[Theory]
	[InlineData("fishman", "05_under_house", "feet")]
	[InlineData("nurse", "10_order_den", "nun_ball_1")]
	public void RoomOpensWithTheCharacterToDress(string character, string location, string firstTool)
	{
		GameRun.Ready();
		Profiles.current.lastLevel = location;
		App.StartPlaying();
		GameRun.Host.Wait(1);
		DressingRoom.CurrentExample = character;
		GameState.Set(DressingRoom.GS_CURRENT_CHARACTER, character);
		GameRun.ClearLog();
		GameRun.Dirty = true;
		try
		{
			GameRun.Host.Click("m_dressingRegion");
			GameRun.Host.Wait(2);

			List<string> errors = GameRun.Errors();
			Assert.True(errors.Count == 0, errors.Count + " errors\n" + string.Join("\n", errors.Take(3)));
			Assert.Equal("dressing_room", GameRun.Top());
			DressingRoom room = GameObject.Find("dressing_room").GetComponent<DressingRoom>();
			Assert.NotNull(room.GetToolSprite(firstTool).onMouseDown);
			GameRun.Dirty = false;
		}
		finally
		{
			App.screenStack.Clear();
			GameRun.Host.Wait(0.1f);
			GameState.Remove(DressingRoom.GS_CURRENT_CHARACTER);
			GameState.Remove(DressingRoom.GS_CURENT_EXAMPLE);
		}
	}
}
