using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The hidden-object scenes whose items only the scene files held, each opened as the game resumes it (its list's note
// found where it has one): every item it lists (a task on the panel, or a silhouette) is found by a click, and the last
// one completes the scene as its code says (back in its location, or staying for its reward or its portal).
[Collection("game")]
public class HiddenObjectTests
{
	[Theory]
	[InlineData("15_courtyard_stables_ho", "15_zoom_tethering_post_note_found", "15_courtyard_stables")]
	[InlineData("31_stontetree_ho", "31_zoom_tree_note_found", "31_stontetree_ho")]
	[InlineData("107_castle_basement_ho", "103_zoom_prison_ho_list_found", "107_castle_basement_ho")]
	[InlineData("28_bastartd_home_ho", null, "28_bastartd_home")]
	[InlineData("102_backstreet_ho", null, "102_backstreet")]
	public void EveryItemIsFoundByAClickAndTheSceneCompletes(string scene, string note, string after)
	{
		GameRun.Ready(fresh: true);
		Dictionary<string, object> states = new Dictionary<string, object>(GameState.GetAll());
		try
		{
			// The note makes the scene open with its task list on the panel.
			if (note != null)
				GameState.Set(note, true);
			Profiles.current.lastLevel = scene;
			App.StartPlaying();
			GameRun.Host.Wait(2);
			GameRun.ClearLog();
			// With a note, the items are the panel's task keys; without one, they are the names of
			// the DressingItems under the top screen.
			List<string> items = note != null ? HiddenObjectPanel.instance.taskDescriptions.Keys.ToList()
				: App.screenStack.Top().GetComponentsInChildren<DressingItem>().Select(item => item.name).ToList();
			// An empty list would let the scene pass without a single click.
			Assert.NotEmpty(items);

			foreach (string item in items)
			{
				GameRun.Host.Click(item);
				GameRun.Host.Wait(1.2f);
			}
			GameRun.Host.Wait(4);

			Assert.True(GameState.Has(scene + "_complete"));
			// Where the scene keeps the player for a reward or portal, after is the scene itself.
			Assert.Equal(after, GameRun.Top());
			List<string> errors = GameRun.Errors();
			Assert.True(errors.Count == 0, string.Join("\n", errors.Take(3)));
		}
		finally
		{
			GameState.GetAll().Clear();
			foreach (KeyValuePair<string, object> state in states)
				GameState.GetAll().Add(state.Key, state.Value);
			GameRun.Dirty = true;
		}
	}
}
