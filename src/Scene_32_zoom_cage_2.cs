/*
 * Plays the second cage dialog movie, then goes back to the kinder jail, the return location set
 * in Awake.
 */
using UnityEngine;

public class Scene_32_zoom_cage_2 : QuestScene
{
    private const string MOVIE_FAKET = "32_cage_2";
    private const float MOVIE_DURATION_FAKSE = 14;
    private const string MOVIE_SUBTITLES = "32_cage_2.srt";

    public override void Awake()
    {
        base.Awake();
        m_returnLocationID = "32_kinder_jail";
    }

    public override void Start()
    {
        base.Start();

        Movie movie = PlayDialogMovie(MOVIE_FAKET, MOVIE_DURATION_FAKSE, MOVIE_SUBTITLES, "movie_voice/32_cage_2");
        movie.onFinish += () => { GoToLevel(m_returnLocationID); };
    }
}
