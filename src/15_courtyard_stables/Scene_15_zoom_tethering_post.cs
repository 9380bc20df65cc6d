/*
 * Zoom on the tethering post. Applying the backsword cuts the whip free for pickup. A trigger zone
 * holds the note that gates the courtyard's hidden-object scene. Finding the note records a flag
 * and shows the note, and the zoom closes itself once the note and the whip have both been taken.
 */
using UnityEngine;

public class Scene_15_zoom_tethering_post : ZoomSceneTall
{
    public const string GS_NOTE_FOUND = "15_zoom_tethering_post_note_found";

    // Зона аплая ножа
    [SerializeField] ActiveZone m_zoneApplyKnife;

    // Зона ЗМИ
    [SerializeField] ActiveZone m_zoneFindNote;

    // Зона найти кнут
    [SerializeField] ActiveZone m_zoneTakeWhip;

    [SerializeField] CompositionSequence m_animationKnife;
    [SerializeField] Sprite m_layerScroll;
    [SerializeField] Sprite m_layerWhip;

    public override void Awake()
    {
        base.Awake();
        m_animationKnife.Stop();
        m_zoneTakeWhip.Hide();
        // Offsets the note by PositionShift for this zoom's layout.
        m_note.globalPos -= PositionShift;
    }

    public override void Start()
    {
        base.Start();
        PlaySound("15/15_zone_main", true);

        AddApplyToolTask(
            "16_backsword",
            m_zoneApplyKnife,
            (task) =>
            {
                m_zoneApplyKnife.Hide();
                m_zoneTakeWhip.Show();

                if (!task.complete)
                {
                    m_inputBlocker.Show();
                    PlayAnimWithSound(m_animationKnife, "15/15_tethering_post_knife_hewing").onFinish += (finish) =>
                    {
                        m_inputBlocker.Hide();
                    };
                }
                else
                {
                    m_animationKnife.Rewind(false);
                    m_animationKnife.Rewind(true);
                }
            },
            "15_zoom_tethering_post_on_apply_backsword_zone");

        // The whip becomes reachable only after the backsword callback shows m_zoneTakeWhip.
        AddFindToolTask("15_whip", m_layerWhip.gameObject, m_zoneTakeWhip, null);

        AddTriggerTask(m_zoneFindNote, (task) => {
            m_zoneFindNote.Hide();
            // The scroll sprite is destroyed whether or not the task was already complete, so it
            // never shows on a restore.
            m_layerScroll.Destroy();

            if (!task.complete)
            {
                Screen.AddPageToJournal("chapter_02/15_ho_scroll_note");
                // This flag unblocks the hidden-object scene, hides the courtyard scroll sprite
                // and changes the hint order.
                GameState.Set(GS_NOTE_FOUND);
                m_note.ShowAndFadeIn();
                m_noteWasVisible = true;

                // If the whip is already in the inventory, nothing is left to do here. The zoom is
                // disabled and then closed after the note flies away.
                if (Tools.Have("15_whip") && m_note.Screen != null)
                {
                    DisableWithoutClosing();
                    m_note.OnFinishFly += () =>
                    {
                        Close(m_closeButton);
                    };
                }
            }
        }, Cursor.Type.HandAnimated);
    }

    protected override void OnToolFoundFinish(Tool tool)
    {
        base.OnToolFoundFinish(tool);
        // Covers the opposite order: when the whip is found after the note, the tool screen ending
        // disables the zoom.
        if (GameState.Has(GS_NOTE_FOUND))
        {
            DisableAt(DisablingTime);
        }
    }
}
