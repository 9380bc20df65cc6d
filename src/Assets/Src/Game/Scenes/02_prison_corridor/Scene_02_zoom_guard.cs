/*
 * Zoom view of the guard, where one zone grants the 02_corkscrew tool through a falling-bottle
 * sequence and a second zone yields a note and a journal page. The corkscrew trigger plays the
 * fall and cork sequences only when GameState.SetIfNot returns true. On other runs it sets the
 * fallen-bottle state directly. IsComplete combines the note flag with corkscrew ownership and
 * decides, on each path, whether the zoom disables.
 */
using UnityEngine;

public class Scene_02_zoom_guard : ZoomSceneTall
{
    public const string GS_02_ZOOM_GUARD_BOTTLE_OPENED = "02_zoom_guard_bottle_opened";
    public const string GS_02_ZOOM_GUARD_NOTE_FOUND = "02_zoom_guard_note_found";

    #pragma warning disable 649
    [SerializeField]
    private ActiveZone m_zoneFindCorkscrew;
    [SerializeField]
    private ActiveZone m_zoneGetNote;

    [SerializeField]
    private Sprite m_layerNote;

    [SerializeField]
    private CompositionSequence m_animBottleIdle;
    [SerializeField]
    private CompositionSequence m_animBottleFall;
    [SerializeField]
    private CompositionSequence m_animCorkOpen;
    #pragma warning restore 649
    
    public override void Awake()
    {
        base.Awake();

        m_animBottleFall.StopAndHide();
        m_animCorkOpen.Stop();
        PlaySound("02/02_zoom_guard", true);
        
        m_note.Hide();
        m_note.globalPos -= PositionShift;
    }

    public override void Start()
    {
        base.Start();

        AddTriggerTask(m_zoneFindCorkscrew, delegate(Task task)
        {
            m_zoneFindCorkscrew.Hide();
            // A true result from SetIfNot selects the animated path. Other runs go to the else
            // branches, which show the fallen bottle without playing anything.
            if (GameState.SetIfNot(GS_02_ZOOM_GUARD_BOTTLE_OPENED))
            {
                // Input stays blocked from the start of the fall until its onFinish handler, which
                // also grants the corkscrew.
                m_inputBlocker.Show();
                m_animBottleFall.onFinish += delegate(CompositionSequence a)
                {
                    ToolFoundScreen.Show(Tools.Add("02_corkscrew"), delegate(ToolFoundScreen tfs)
                    {
                        if (IsComplete())
                        {
                            Disable();
                        }
                    });
                    m_inputBlocker.Hide();
                };
                m_animBottleIdle.StopAndHide();
                m_animBottleFall.ShowAndPlay();
                isNeededVisit = true;
                // When the cork sequence ends, its sound 02_zoom_guard_1 is swapped for
                // 02_zoom_guard_2, and isNeededVisit, set true just before, is cleared.
                PlayAnimWithSound(m_animCorkOpen, "02/02_zoom_guard_1")
                    .onFinish += anim => 
                    {
                        StopSound("02/02_zoom_guard_1");
                        PlaySound("02/02_zoom_guard_2");
                        isNeededVisit = false;
                        return; 
                    };
            }
            else if (!Tools.Have("02_corkscrew"))
            {
                ToolFoundScreen.Show(Tools.Add("02_corkscrew"), delegate(ToolFoundScreen tfs)
                {
                    if (IsComplete())
                    {
                        Disable();
                    }
                });
                // Both else branches build the fallen state: the idle and cork sequences are
                // destroyed, and the fall sequence is shown through Rewind(true) instead of being
                // played.
                m_animBottleIdle.Destroy();
                m_animBottleFall.Show();
                m_animBottleFall.Rewind(true);
                m_animCorkOpen.Destroy();
            }
            else
            {
                m_animBottleIdle.Destroy();
                m_animBottleFall.Show();
                m_animBottleFall.Rewind(true);
                m_animCorkOpen.Destroy();
            }
        }, Cursor.Type.HandAnimated);

        AddTriggerTask(m_zoneGetNote, delegate(Task task)
        {
            m_zoneGetNote.Hide();
            m_layerNote.Destroy();
            if (!task.complete)
            {
                m_note.Show();
                m_noteWasVisible = true;
                Screen.AddPageToJournal("chapter_01/story_02_02");
                GameState.Set(GS_02_ZOOM_GUARD_NOTE_FOUND);
                ShowTip("02_zoom_guard_on_get_note");
                // With the corkscrew already held, DisableWithoutClosing runs at once; the
                // fly-finish handler then calls Disable if the note still has a Screen.
                if (IsComplete()) DisableWithoutClosing();

                m_note.OnFinishFly += () =>
                {
                    if (m_note.Screen != null  && IsComplete())
                    {
                        Disable();
                    }
                };
            }
            
        }, Cursor.Type.HandAnimated);
    }

    private bool IsComplete()
    {
        // True only when both hold; for example, note found but corkscrew missing gives false.
        return GameState.Has(GS_02_ZOOM_GUARD_NOTE_FOUND) && Tools.Have("02_corkscrew");
    }
}
