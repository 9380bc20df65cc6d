/*
 * Handles the ring zoom: applying the ring plays its animation and then reveals a cover zone.
 * Triggering that zone plays the cover animation, marks the scene disabled and moves to the
 * 05_under_house level. Each task callback has a fresh path with sound and animation, and a path
 * for an already complete task that shows the end state at once.
 */
using System;

public class Scene_04_zoom_ring : ZoomSceneRound
{
    private const string GS_04_ZOOM_RING_RING_APPLYED = "04_zoom_ring_ring_applyed";

    [UnityEngine.SerializeField]
    private ActiveZone m_zoneApplyRing;
	[UnityEngine.SerializeField]
    private ActiveZone m_zoneRaiseCover;
	
	[UnityEngine.SerializeField]
    private CompositionSequence m_animationApplyRing;
	[UnityEngine.SerializeField]
    private CompositionSequence m_animationRaiseCover;

	public override void Awake()
    {
        base.Awake();
		
        m_zoneRaiseCover.Hide();

        m_animationApplyRing.Stop();
		// StopAndHide keeps the cover animation invisible until the cover is raised.
		m_animationRaiseCover.StopAndHide();
    }

    public override void Start()
    {
        base.Start();

        Screen.AddPageToJournal("chapter_01/04_catacombs_note");

        // The tip text is chosen once at Start, by whether the ring is held.
        RegisterTipOnActiveZonesClick(Tools.Have("04_ring") ? "04_on_ring_place_click" : "04_on_ring_place_click_have_no_ring", m_zoneApplyRing);

        AddApplyToolTask("04_ring", m_zoneApplyRing, delegate(Task task)
        {
            m_zoneApplyRing.Hide();
            if (!task.complete)
            {
                m_animationApplyRing.ShowAndPlay();

                PlaySound("04/04_zoom_07");

                // Assigned with =, replacing any earlier onFinish handler, so the cover zone
                // appears only after the ring animation ends.
                m_animationApplyRing.onFinish = delegate(CompositionSequence finish)
                {
                    m_zoneRaiseCover.Show();
                };
            }
            else
            {
                m_animationApplyRing.Show();
                m_animationApplyRing.Rewind(true);
                m_zoneRaiseCover.Show();
            }
        }, false);

        AddTriggerTask(m_zoneRaiseCover, delegate(Task task)
        {
            m_zoneRaiseCover.Hide();

            // The ring animation object is destroyed before the cover animation shows, and the
            // disabled flag is set on both paths.
            Destroy(m_animationApplyRing.gameObject);

            GameState.Set(name + SUFIX_DISABLED);

            if (!task.complete)
            {
                m_animationRaiseCover.ShowAndPlay();

                PlaySound("04/04_zoom_07_1");

                m_animationRaiseCover.onFinish = delegate(CompositionSequence finish)
                {
                    GoToLevel("05_under_house");
                };

                DisableAt(m_animationRaiseCover.duration);
            }
            else
            {
                m_animationRaiseCover.Show();
                m_animationRaiseCover.Rewind(true);

                AddTimer(0.5f, delegate(Timer t)
                {
                    GoToLevel("05_under_house");
                });
            }
        }, Cursor.Type.HandAnimated);
    }
}
