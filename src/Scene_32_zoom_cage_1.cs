/*
 * Plays the first cage dialog movie and, when it finishes, returns to the kinder jail, which Awake
 * sets as the return location.
 */
using UnityEngine;

public class Scene_32_zoom_cage_1 : QuestScene
{
    private const string MOVIE_FAKET = "32_cage_1";
    private const float MOVIE_DURATION_FAKSE = 21;
    private const string MOVIE_SUBTITLES = "32_cage_1.srt";

    public override void Awake()
    {
        base.Awake();
        m_returnLocationID = "32_kinder_jail";
    }

    public override void Start()
    {
        base.Start();

        Movie movie = PlayDialogMovie(MOVIE_FAKET, MOVIE_DURATION_FAKSE, MOVIE_SUBTITLES, "movie_voice/32_cage_1");
        movie.onFinish += () => { GoToLevel(ReturnLocationID); };
    }
}
