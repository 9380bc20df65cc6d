/*
 * Sets up a hole zoom with a portal back to 14_archive_cellar, four randomly played ambient
 * animations, and two tools to find: 14_metall_bar and 14_oiler. The first visit adds a journal
 * page and plays a subtitled movie with voice and sound, and a tip follows when the movie
 * finishes. The global hint falls back to the back portal when the base class offers nothing.
 */
using UnityEngine;

public class Scene_14_zoom_hole : QuestScene
{
    private const string MOVIE_LOOK_TO_HOLE = "14_look_to_hole";
    /// <summary>
    /// Length in seconds that PlayDialogMovie receives for this movie.
    /// </summary>
    private const float MOVIE_DURATION_LOOK_TO_HOLE = 15f;

    [SerializeField] private ActiveZone m_portalBack;
    [SerializeField] private ActiveZone m_zoneFindMetal;
    [SerializeField] private ActiveZone m_zoneFindOiler;

    [SerializeField] private CompositionSequence m_animationFly;
    [SerializeField] private CompositionSequence m_animationLeaf1;
    [SerializeField] private CompositionSequence m_animationLeaf2;
    [SerializeField] private CompositionSequence m_animationLeaf3;
   
    [SerializeField] private Sprite m_layerMetal;
    [SerializeField] private Sprite m_layerOiler;

    public override void Awake()
    {
        base.Awake();
        CreateLevelLink(m_portalBack, "14_archive_cellar", true, Cursor.Type.MoveDown);
    }

    public override void Start()
    {
        base.Start();
        PlayRandomAnimation(m_animationFly, string.Empty, 0, 8, 3f);
        PlayRandomAnimation(m_animationLeaf1, string.Empty, 0, 8, 3f);
        PlayRandomAnimation(m_animationLeaf2, string.Empty, 0, 8, 3f);
        PlayRandomAnimation(m_animationLeaf3, string.Empty, 0, 8, 3f);

        AddFindToolTask("14_metall_bar", m_layerMetal.gameObject, m_zoneFindMetal);
        AddFindToolTask("14_oiler", m_layerOiler.gameObject, m_zoneFindOiler);
    }

    protected override void FirstVisit(Scene scene)
    {
        base.FirstVisit(scene);
        Screen.AddPageToJournal("chapter_02/14_zoom_hole_note");
        var video = PlayDialogMovie(MOVIE_LOOK_TO_HOLE, MOVIE_DURATION_LOOK_TO_HOLE, "14_look_to_hole.srt",
        "movie_voice/14_look_to_hole", new []{"movie_sound/14_look_to_hole"});
        // The tip waits for the movie's finish event.
        video.onFinish += delegate { ShowTip("14_zoom_hole_after_video");};
    }

    public override Vector2? GlobalHintCandidate()
    {
        Vector2? pos = base.GlobalHintCandidate();
        // When the base class has no hint position, this points the hint at the back portal and
        // records in GameState that a transition through that portal was hinted.
        if (pos == null)
        {
             pos = m_portalBack.globalPos;
            GameState.Set(GameState.HINTED_TRANSITION);
            GameState.Set(GameState.HINTED_PORTAL, m_portalBack.name);
        }
        return pos;
    }
}
