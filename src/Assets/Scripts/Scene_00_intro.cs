/*
 * Plays the intro movie with subtitles, voice and sound when the scene starts, and sets the
 * "movie_unlock_1" state. When the movie finishes, it hides the inventory panel and loads
 * "01_prison".
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class Scene_00_intro: Screen
{
	// MOVIE
	private const string MOVIE_INTRO = "00_intro";
	
	private const float MOVIE_DURATION_INTRO = 108.0f;

	public Scene_00_intro() : base()
	{
	}

	public override void Start ()
	{
		base.Start();
		GameState.Set("movie_unlock_" + 1);
		Movie movie;
		movie = PlayDialogMovie(MOVIE_INTRO, MOVIE_DURATION_INTRO, "00_intro.srt", "movie_voice/00_intro", new string[] { "movie_sound/00_intro" });
		movie.onFinish += OnFinishIntro;
	}

	private void OnFinishIntro()
	{
		GenericPanel<InventoryPanel>.Hide();
		App.LoadLevel("01_prison");
		
	}
}
