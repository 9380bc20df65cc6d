using UnityEngine;

/// <summary>
/// Scene 01 zoom graffiti
/// </summary>
public class Scene_01_zoom_graffiti : ZoomSceneRound
{
    /// <summary>
    /// Начальное время ожидания перед запуском нового случайного анимационнного цикла после входа на сцену.
    /// </summary>
    private const float TIMER_RANDOM_ANIM_FIRST_WAITING = 0.5f;

    /// <summary>
    /// Максимальное время ожидания перед запуском нового случайного анимационнного цикла.
    /// </summary>
    private const float TIMER_RANDOM_ANIM_MAX_INTERVAL = 8f;

    /// <summary>
    /// Минимальное время ожидания перед запуском нового случайного анимационнного цикла.
    /// </summary>
    private const float TIMER_RANDOM_ANIM_MIN_INTERVAL = 2f;

    /// <summary>
    /// Звук анимации случайно проигрываемой анимации мокрицы
    /// </summary>
    private const string SOUND_ANIM_WOODLOUSE = "";

    /// <summary>
    /// Задержка проигрывания звука анимации случайно проигрываемой анимации мокрицы
    /// </summary>
    private const float TIMER_SOUND_ANIM_WOODLOUSE_WAITING = 0;

    #region GS

    #endregion GS

    #region zoneShowTips

    #endregion zoneShowTips
    [SerializeField]
    ActiveZone m_zoneShowTip;

    [SerializeField]
    CompositionSequence m_animWoodlouse;

    #region labels

    [SerializeField]
    TextMesh m_textCult;

    #endregion labels
    #region ctor

    protected override void FirstVisit( Scene obj )
    {
        base.FirstVisit( obj );

        // The need-to-visit mark is cleared on the first entry.
        isNeededVisit = false;

        // The first visit shows the tip at once. Later visits show it only when m_zoneShowTip is
        // clicked.
        ShowTip( "01_on_visit_zoom_graffity" );
        Screen.AddPageToJournal( "chapter_01/01_zoom_graffiti_note" );
    }

    protected override void Revisit( Scene obj )
    {
        base.Revisit( obj );

        RegisterTipOnActiveZonesClick( "01_on_visit_zoom_graffity",
            m_zoneShowTip );
    }
    #endregion

    public override void Awake()
    {
        base.Awake();

        // The woodlouse first plays 0.5 s after entry, then repeats at a random 2 to 8 s gap.
        PlayRandomAnimationWithWait( m_animWoodlouse, SOUND_ANIM_WOODLOUSE,
            TIMER_SOUND_ANIM_WOODLOUSE_WAITING,
            TIMER_RANDOM_ANIM_FIRST_WAITING,
            TIMER_RANDOM_ANIM_MAX_INTERVAL,
            TIMER_RANDOM_ANIM_MIN_INTERVAL );

    }

    public override void Start()
    {
        base.Start();

        // Only German moves the label, keeping its z. Every other language and the default leave
        // its position unchanged.
        switch ( Localization.rootDirectory )
        {
            case "text/ch":
                break;

            case "text/de":
                m_textCult.transform.localPosition = new Vector3( 789.0107f, 660.2269f, m_textCult.transform.localPosition.z );
                break;

            case "text_es":
                break;

            case "text/fr":
                break;

            case "text/it":
                break;

            case "text/jp":
                break;

            case "text/kr":
                break;

            case "text/pt":
                break;

            case "text/ru":
                break;

            default:
                break;
        }
    }

}
