/*
 * Plays the outro dialog movie with subtitles, voice and sound on start, then hides the in-game
 * panel and loads the credits level when the movie finishes.
 */
using UnityEngine;

public class Scene_199_outro_screen : Screen {
    private const string MOVIE_OUTRO = "108_outro";
    private const float MOVIE_DURATION_OUTRO = 55f;

    public override	void	Start() {
        base.Start();
        Movie movie = PlayDialogMovie(MOVIE_OUTRO, MOVIE_DURATION_OUTRO, "108_outro.srt", "movie_voice/108_outro", "movie_sound/108_outro");
        movie.onFinish += () => {
            IngamePanel.HideDynamically();
            App.LoadLevel("credits");
        };
    }
}
