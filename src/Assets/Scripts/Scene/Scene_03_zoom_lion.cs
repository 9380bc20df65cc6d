/*
 * Zoomed lion head with a three-step chain. Finding the scoop reveals the ring zone. Applying the
 * ring plays the haft animation and reveals the open zone. Clicking that zone plays the water
 * movie once and disables the zoom. The main scene reads the haft-off flag set here to turn on the
 * water stream and its sound.
 */
using UnityEngine;

public class Scene_03_zoom_lion : ZoomSceneTall
{
    [SerializeField]
    private ActiveZone m_zoneApplyRing;
    [SerializeField]
    private ActiveZone m_zoneOpenLion;
    [SerializeField]
    private ActiveZone m_zoneFindScoop;
    [SerializeField]
    private CompositionSequence m_animHaftOn;
    [SerializeField]
    private Sprite m_layerRing;
    [SerializeField]
    private Sprite m_layerScoop;

    public const string GS_03_ZOOM_LION_ANIM_HAFT_OFF_PLAYED = "03_zoom_lion_anim_haft_off_played";
    private const string MOVIE_03_WATER_LION = "03_water_lion";
    private const float MOVIE_DURATION_03_WATER_LION = 4f;

    public override void Awake()
    {
        base.Awake();
        m_zoneOpenLion.Hide();
        m_zoneApplyRing.Hide();
        m_layerRing.Hide();
        m_animHaftOn.StopAndHide();
    }

    public override void Start()
    {
        base.Start();
        AddFindToolTask("03_scoop", m_layerScoop.gameObject, m_zoneFindScoop, task =>
        {
            m_zoneApplyRing.Show();
        });
        AddApplyToolTask("03_ring", m_zoneApplyRing, task =>
        {
            m_zoneApplyRing.Hide();
            m_zoneOpenLion.Show();
            if(!task.complete)
            {
                m_inputBlocker.Show();
                // The haft animation destroys itself at its end, and the static ring layer
                // replaces it when it finishes.
                m_animHaftOn.destroysOnEnd = true;
                PlayAnimWithSound(m_animHaftOn, "03/03_zoom_lion_1", false)
                    .onFinish += anim =>
                    {
                        m_layerRing.Show();
                        m_inputBlocker.Hide();
                    };
            }
            else
            {
                m_layerRing.Show();
            }
        }, "03_on_lion_hole_click", false);

        AddTriggerTask(m_zoneOpenLion, task =>
        {
            m_zoneOpenLion.Hide();
            m_layerRing.Destroy();
            // First time only: marks the channel scene as needing a visit and disables the zoom
            // when the water movie ends. Afterwards the zoom disables at once.
            if(GameState.SetIfNot(GS_03_ZOOM_LION_ANIM_HAFT_OFF_PLAYED, true))
            {
                SetNeedToVisitScene("03_mg_channels");
                Movie movie = PlayMovieWithSound(MOVIE_03_WATER_LION, MOVIE_DURATION_03_WATER_LION, 
                    "movie_sound/" + MOVIE_03_WATER_LION);
                movie.onFinish += Disable;
            }
            else
            {
                Disable();
            }
        }, Cursor.Type.HandAnimated);
    }

}
