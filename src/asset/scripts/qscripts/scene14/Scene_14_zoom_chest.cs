/*
 * Runs a zoomed chest with four tasks: click a note, find a gem, open a jug and pour into it with
 * 12_test_tube to get 14_oil, and find 14_cap. Clicking the note reveals the cap-finding zone and
 * the jug zone, and opening the jug reveals the oil zone, so these steps happen in that order. A
 * composite of the four tasks disables the scene when all are done. Its delay becomes the pouring
 * animation's length if the pour happens live.
 */
using UnityEngine;

public class Scene_14_zoom_chest : ZoomSceneWide
{
    #region Global states
    public const string GS_OIL_BOTTLE_OPENED = "14_zoom_chest_oil_bottle_opened";
    public const string GS_OIL_POURED = "14_zoom_chest_oil_poured";
    #endregion Global states

    private const string COMPOSITE_TASK_ZOOM_COMPLETE = "composite_task_zoom_complete";

    [SerializeField] private ActiveZone m_zoneFindCup;
    [SerializeField] private ActiveZone m_zoneTakeCap;
    [SerializeField] private ActiveZone m_zoneTakeGem;
    [SerializeField] private ActiveZone m_zoneOil;
    [SerializeField] private ActiveZone m_zoneFindNote;

    [SerializeField] private CompositionSequence m_animDust;
    [SerializeField] private CompositionSequence m_animJugOpening;
    [SerializeField] private CompositionSequence m_animPouring;

    [SerializeField] private Sprite m_layerStone;
    [SerializeField] private Sprite m_layerBulb;
    [SerializeField] private Sprite m_layerSymbol;
    [SerializeField] private Sprite m_layerNote;
    
    private Task m_taskZoomComplete;
    /// <summary>
    /// Delay passed to DisableAt. It starts as DisablingTime and is replaced by the pour duration,
    /// so the scene does not disable partway through that animation.
    /// </summary>
    private float m_disablingTime = DisablingTime;

    public override void Awake()
    {
        base.Awake();
        m_animDust.Play();
        m_animJugOpening.Stop();
        m_animPouring.StopAndHide();
        m_layerBulb.Hide();
        m_zoneOil.Hide();
        m_zoneFindCup.Hide();
        m_zoneTakeCap.Hide();
        m_note.Hide();
        // Shifts the note by PositionShift once at wake. The note stays hidden until the note zone
        // is clicked.
        m_note.globalPos -= PositionShift;
    }

    public override void Start()
    {
        base.Start();

        Task findNoteTask = AddTriggerTask(m_zoneFindNote, delegate(Task task)
        {
            m_zoneFindNote.Hide();
            m_layerNote.Hide();
            m_zoneFindCup.Show();
            m_zoneTakeCap.Show();
            if (!task.complete)
            {
                Screen.AddPageToJournal("chapter_02/12_zoom_secret_note");
                // Marks the note as seen and shows it only on a live click; an already-complete
                // task leaves it hidden.
                m_noteWasVisible = true;
                m_note.Show();
            }
        }, Cursor.Type.HandAnimated);

        Task findGemTask = AddFindGemTask("14_gem", m_layerStone.gameObject, m_zoneTakeGem);

		AddTriggerTask(m_zoneTakeCap, delegate(Task task)
            {
                m_zoneTakeCap.Hide();
                m_zoneOil.Show();
                if (!task.complete)
                {
                    GameState.Set(GS_OIL_BOTTLE_OPENED, true);
                    m_inputBlocker.Show();
                    PlayAnimWithSound(m_animJugOpening, "14/14_zoom_chest_anim_jug_opening").onFinish +=
                        anim => m_inputBlocker.Hide();
                }
                else
                {
                    m_animJugOpening.Rewind(true);
                }
            }, Cursor.Type.HandAnimated);

        var applyOilTask = AddApplyToolTask("12_test_tube", m_zoneOil, delegate(Task task)
            {
                m_layerBulb.Show();
                m_zoneOil.Hide();
                if (!task.complete)
                {
                    // The delay must change before the composite completes, because the
                    // composite's handler reads m_disablingTime when it fires.
                    m_disablingTime = m_animPouring.duration;
                    m_inputBlocker.Show();
                    GameState.Set(GS_OIL_POURED, true);
                    PlayAnimWithSound(m_animPouring, "14/14_zoom_03_chest_1")
                        .onFinish += anim =>
                        {
                            m_inputBlocker.Hide();
                            anim.Hide();
                            m_animJugOpening.Show();
                            // On a live pour, 14_oil is added and shown only after the pour
                            // finishes. The already-complete path adds it only if it is not
                            // already held, so it is not added twice.
                            ToolFoundScreen.Show(Tools.Add("14_oil"));
                        };
                    m_animJugOpening.Hide();
                    m_layerBulb.Hide();
                }
                else
                {
                    m_layerBulb.Hide();
                    if (!Tools.Have("14_oil"))
                    {
                        ToolFoundScreen.Show(Tools.Add("14_oil"));
                    }
                }

            }, "14_zoom_chest_on_apply_tube_zone");

        Task findCapTask = AddFindToolTask("14_cap", m_layerSymbol.gameObject, m_zoneFindCup);

        // Completes when the gem, oil, cap and note tasks are all done, and then calls DisableAt
        // with the current delay.
        m_taskZoomComplete = MakeCompositeTask(COMPOSITE_TASK_ZOOM_COMPLETE, 
            new []{ findGemTask, applyOilTask, findCapTask, findNoteTask });
        m_taskZoomComplete.onComplete += task => DisableAt(m_disablingTime);
    }

    public override void OnBecameTop()
    {
        base.OnBecameTop();
        // Coming back to this zoom after everything is done disables it again.
        if (m_taskZoomComplete.complete)
        {
            DisableAt(m_disablingTime);
        }
    }
}
