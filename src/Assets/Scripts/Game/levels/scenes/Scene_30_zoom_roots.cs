/*
 * Drives the roots close-up, where three berries are plucked strictly in order and then collected
 * as the "30_berries" tool. Each pluck zone reveals the next one only when its animation finishes,
 * or at once on restore. The three berry flags set here are read by the old alley to hide its
 * matching berry sprites. Idle animations are hidden during a pluck and restarted afterwards so
 * they do not overlap it. Finished pluck and idle objects are destroyed, and the zoom closes after
 * the tool screen.
 */
using UnityEngine;

public class Scene_30_zoom_roots : ZoomSceneWide
{
    /// <summary>
    /// Read by the old alley's ValidateLayers, where each flag hides one berry sprite.
    /// </summary>
    public const string GS_BERRY_FIRST_FOUND = "30_zoom_roots_berry_first_found";
    public const string GS_BERRY_SECOND_FOUND = "30_zoom_roots_berry_second_found";
    public const string GS_BERRY_THIRD_FOUND = "30_zoom_roots_berry_third_found";

    [SerializeField] ActiveZone m_zonePluckBerryFirst;
    [SerializeField] ActiveZone m_zonePluckBerrySecond;
    [SerializeField] ActiveZone m_zonePluckBerryThird;
    [SerializeField] ActiveZone m_zoneTakeBarry;

    [SerializeField] CompositionSequence m_animationGlowworm1;
    [SerializeField] CompositionSequence m_animationGlowworm2;
    [SerializeField] CompositionSequence m_animationGlowworm3;
    [SerializeField] CompositionSequence m_animationGlowworm4;
    [SerializeField] CompositionSequence m_animationGlowworm5;
    [SerializeField] CompositionSequence m_animationGlowworm6;
    [SerializeField] CompositionSequence m_animationGlowworm7;
    [SerializeField] CompositionSequence m_animationPluckBerryFirst;
    [SerializeField] CompositionSequence m_animationPluckBerrySecond;
    [SerializeField] CompositionSequence m_animationPluckBerryThird;
    [SerializeField] CompositionSequence m_animationBerryIdleFirst;
    [SerializeField] CompositionSequence m_animationBerryIdleSecond;
    [SerializeField] CompositionSequence m_animationBerryIdleThird;
    [SerializeField] CompositionSequence m_animationIdle;
    [SerializeField] CompositionSequence m_animationTakeBerry;


    public override void Awake()
    {
        base.Awake();

        // Only the first pluck zone starts active, and each later zone is shown by the previous
        // step.
        m_zonePluckBerrySecond.Hide();
        m_zonePluckBerryThird.Hide();
        m_zoneTakeBarry.Hide();

        m_animationPluckBerryFirst.StopAndHide();
        m_animationPluckBerrySecond.StopAndHide();
        m_animationPluckBerryThird.StopAndHide();
    }
    public override void Start()
    {
        base.Start();

        PlayRandomAnimationAll(2, 3, m_animationGlowworm1, m_animationGlowworm2, m_animationGlowworm3, m_animationGlowworm4, m_animationGlowworm5, m_animationGlowworm6, m_animationGlowworm7);

        AddTriggerTask(m_zonePluckBerryFirst, task =>
        {
            m_zonePluckBerryFirst.Hide();

            if(!task.complete)
            {
                GameState.Set(GS_BERRY_FIRST_FOUND);
                var n = PlayAnimWithSound(m_animationPluckBerryFirst, m_sounds["pluck_berry"]);
                // Shows the next zone only after the pluck ends, so a second click cannot start
                // before the first animation finishes.
                n.onFinish += (CompositionSequence finish) => 
                {
                    m_zonePluckBerrySecond.Show();
                    m_animationIdle.ShowAndPlay();

                    Destroy(m_animationPluckBerryFirst.gameObject);

                    m_animationBerryIdleSecond.ShowAndPlay();
                    m_animationBerryIdleThird.ShowAndPlay();
                };

                // The first berry's idle is removed at once. The other two idles are hidden during
                // the pluck and replayed in the finish handler.
                Destroy(m_animationBerryIdleFirst.gameObject);
                m_animationBerryIdleSecond.StopAndHide();
                m_animationBerryIdleThird.StopAndHide();
                m_animationIdle.StopAndHide();
            }

            else
            {
                // Restore path: shows the next zone immediately and removes the first berry's
                // objects without playing anything.
                m_zonePluckBerrySecond.Show();

                Destroy(m_animationPluckBerryFirst.gameObject);
                Destroy(m_animationBerryIdleFirst.gameObject);
            }
        }, Cursor.Type.HandAnimated);

        AddTriggerTask(m_zonePluckBerrySecond, task =>
        {
            m_zonePluckBerrySecond.Hide();

            if(!task.complete)
            {
                GameState.Set(GS_BERRY_SECOND_FOUND);

                // The second berry idle is destroyed below, so only the third idle and the shared
                // idle need hiding here.
                m_animationBerryIdleThird.StopAndHide();
                m_animationIdle.StopAndHide();

                var n = PlayAnimWithSound(m_animationPluckBerrySecond, m_sounds["pluck_berry"]);
                n.onFinish += (CompositionSequence finish) => 
                {
                    m_zonePluckBerryThird.Show();
                    m_animationIdle.ShowAndPlay();

                    m_animationBerryIdleThird.ShowAndPlay();

                    Destroy(m_animationPluckBerrySecond.gameObject);
                };

                Destroy(m_animationBerryIdleSecond.gameObject);
            }

            else
            {
                m_zonePluckBerryThird.Show();

                Destroy(m_animationPluckBerrySecond.gameObject);
                Destroy(m_animationBerryIdleSecond.gameObject);
            }
        }, Cursor.Type.HandAnimated);

        AddTriggerTask(m_zonePluckBerryThird, task =>
        {
            m_zonePluckBerryThird.Hide();

            if(!task.complete)
            {
                GameState.Set(GS_BERRY_THIRD_FOUND);

                // By the third pluck no berry idle is left to restart, so only the shared idle
                // returns in the finish handler.
                Destroy(m_animationBerryIdleThird.gameObject);

                m_animationIdle.StopAndHide();

                var n = PlayAnimWithSound(m_animationPluckBerryThird, m_sounds["pluck_berry"]);
                n.onFinish += (CompositionSequence finish) =>
                {
                    m_animationIdle.ShowAndPlay();
                    Destroy(m_animationPluckBerryThird.gameObject);

                    m_zoneTakeBarry.Show();
                };
            }

            else
            {
                Destroy(m_animationPluckBerryThird.gameObject);
                Destroy(m_animationBerryIdleThird.gameObject);

                // Restore path: the take zone is offered at once, so the berries can still be
                // collected after reloading.
                m_zoneTakeBarry.Show();
            }

        }, Cursor.Type.HandAnimated);

        // The take-berry object and zone are passed to the base find-tool helper, which handles
        // granting "30_berries".
        AddFindToolTask("30_berries", m_animationTakeBerry.gameObject, m_zoneTakeBarry);

    }

    /// <summary>
    /// Calls the base and then disables the zoom for any tool found here, regardless of which tool
    /// it is.
    /// </summary>
    protected override void OnToolFoundFinish(Tool tool)
    {
        base.OnToolFoundFinish(tool);
        DisableAt(ZoomScene.DisablingTime);
    }

    protected override void FirstVisit(Scene scene)
    {
        base.FirstVisit(scene);
        ShowTip("30_zoom_roots_on_first_visit");
    }
}
