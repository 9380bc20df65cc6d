/*
 * Tall telescope zoom. Applying the lens and the ocular are two tool tasks joined into one
 * composite task. When both are done and the stars button has not been clicked, the link to the
 * stars view is shown. After the click, a one-time sequence reveals three code numbers one after
 * another, adds a journal page and shows the note and the telescope click zone. The code flag also
 * makes that click zone visible on later loads.
 */
using System;
using UnityEngine;

public class Scene_24_zoom_telescope : ZoomSceneTall {
    public const string ZOOM_24_TELESCOPE_CODE_SHOWED = "zoom_24_telescope_code_showed";
        
    [SerializeField] private ActiveZone m_zoneApplyLense = null;
    [SerializeField] private ActiveZone m_zoneApplyOcular = null;
    [SerializeField] private ActiveZone m_zoneZoomStars = null;
    [SerializeField] private ActiveZone m_zoneTelescope = null;
    [SerializeField] private CompositionSequence m_animationApplyLens = null;
    [SerializeField] private CompositionSequence m_animationApplyOcular = null;
    [SerializeField] private CompositionSequence m_animationNumberFirst = null;
    [SerializeField] private CompositionSequence m_animationNumberSecond = null;
    [SerializeField] private CompositionSequence m_animationNumberThird = null;
    [SerializeField] private CompositionSequence m_animationSliderFirst = null;
    [SerializeField] private CompositionSequence m_animationSliderSecond = null;
    [SerializeField] private CompositionSequence m_animationSliderThird = null;

    public override void Awake() {
        base.Awake();
        
        m_note.Hide();
        // The note is offset by PositionShift before it is first shown.
        m_note.globalPos -= PositionShift;
        
        m_animationNumberFirst.Stop();
        m_animationNumberSecond.Stop();
        m_animationNumberThird.Stop();
        m_animationSliderFirst.Stop();
        m_animationSliderSecond.Stop();
        m_animationSliderThird.Stop();
        m_animationApplyLens.Stop();
        m_animationApplyOcular.Stop();

        CreateLevelLink(m_zoneZoomStars, "24_zoom_stars", Cursor.Type.Zoom);
        
        m_zoneZoomStars.Hide();
        
        m_zoneTelescope.onMouseClick = action => {
            ShowTip("24_zoom_telescope_on_telescope_click_with_numbers");
        };
        
        m_zoneTelescope.visible = GameState.Has(ZOOM_24_TELESCOPE_CODE_SHOWED);
    }

    public override void Start()  {
        base.Start();
        
        var taskLens = AddApplyToolTask("25_lens", m_zoneApplyLense, task => {
            
            m_zoneApplyLense.Hide();
            
            // On reload of a completed task, the animation is rewound to its end pose instead of
            // played.
            if (!task.complete)
                PlayAnimWithSound(m_animationApplyLens, "24/24_zoom_teleskope_apply_lens");
            else
                m_animationApplyLens.Rewind(true);

        }, "24_zoom_telescope_on_ocular_place_click", false);

        var taskOcular = AddApplyToolTask("25_ocular", m_zoneApplyOcular, task => {

            m_zoneApplyOcular.Hide();
            
            if (!task.complete)
                PlayAnimWithSound(m_animationApplyOcular, "24/24_zoom_teleskope_apply_ocular");
            else
                m_animationApplyOcular.Rewind(true);

        }, "24_zoom_telescope_on_ocular_place_click", false);

        // The composite's name is built from both task names. onComplete runs once both tools are
        // applied, including when restored on load.
        MakeCompositeTask(taskLens.name + taskOcular.name, taskLens, taskOcular).onComplete += task => {
            
            // Before the stars button is clicked, the composite completion only opens the way to
            // the stars view.
            if (!GameState.Has(Scene_24_zoom_stars.GS_BUTTON_CLICKED)) {
                m_zoneZoomStars.visible = true;
                isNeededVisit = true;

                SetNeedToVisitScene("24_zoom_stars");
            }
            else {
                m_zoneZoomStars.visible = false;

                // SetIfNot makes the number reveal run once. Later loads just show the telescope
                // zone through the Awake check.
                if (GameState.SetIfNot(ZOOM_24_TELESCOPE_CODE_SHOWED)) {
                    Screen.AddPageToJournal("chapter_03/24_zoom_telescope_paper");

                    // onFinish is assigned, not added, and each number starts only when the
                    // previous one ends. The three sliders play at the same time as the first
                    // number.
                    PlayAnimWithSound(m_animationNumberFirst, "24/24_zoom_teleskope_single_number").onFinish = numberFirstFinish => {
                        PlayAnimWithSound(m_animationNumberSecond, "24/24_zoom_teleskope_single_number").onFinish = numberSecondFinish => {
                            PlayAnimWithSound(m_animationNumberThird, "24/24_zoom_teleskope_single_number").onFinish = numberThirdFinish => {
                                ShowTip("24_zoom_telescope_after_animation_of_numbers_viewed");
                                m_zoneTelescope.Show();
                                m_note.Show();
                                m_noteWasVisible = true;
                            };
                        };
                    };

                    m_animationSliderFirst.Play();
                    m_animationSliderSecond.Play();
                    m_animationSliderThird.Play();
                }
            }
        };
    }
}
