/*
 * Runs a three-step zoom. Opening the leather reveals the handle. Taking the handle as a found
 * tool reveals the leather. Taking the leather flies the note into the journal and then closes the
 * zoom. In each handler, a task that is already complete only restores its end state, with no
 * sound.
 */
using UnityEngine;
public class Scene_32_zoom_bonfire : ZoomSceneRound
{
    [SerializeField]
    private ActiveZone m_zoneOpenLether;

    [SerializeField]
    private ActiveZone m_zoneTakeHandle;

    [SerializeField]
    private ActiveZone m_zoneTakeLether;

    [SerializeField]
    private CompositionSequence m_animationOpenParchment;

    [SerializeField]
    private Sprite m_layerHandle;

    public override void Awake()
    {
        base.Awake();

        m_animationOpenParchment.Stop();
        m_note.Hide();
        m_note.globalPos -= PositionShift;

        m_zoneTakeHandle.Hide();
        m_zoneTakeLether.Hide();
    }

    public override void Start()
    {
        base.Start();

        PlaySound(m_sounds["fire_idle"], true);

        AddTriggerTask(m_zoneOpenLether, (task) =>
        {
            m_zoneOpenLether.Hide();
            m_zoneTakeHandle.Show();

            if (!task.complete)
                PlayAnimWithSound(m_animationOpenParchment, m_sounds["open_parchment"], false);
            else
            {
                m_animationOpenParchment.Play();
                m_animationOpenParchment.Rewind(true);
            }

        }, Cursor.Type.HandAnimated);

        AddFindToolTask("32_crusher_handle", m_layerHandle.gameObject, m_zoneTakeHandle, (task) =>
        {
            m_zoneTakeLether.Show();
        });

        // The note flight happens only on first completion; on restore, the zone and the parchment
        // are simply hidden.
        AddTriggerTask(m_zoneTakeLether, (task) =>
        {
            m_zoneTakeLether.Hide();
            m_animationOpenParchment.Hide();

            if (!task.complete)
            {
                // Input is disabled while the note flies; its OnFinishFly handler shows the tip
                // and closes the zoom only if the note still has a Screen.
                DisableWithoutClosing();

                Screen.AddPageToJournal("chapter_04/32_zoom_bonfire_note");
                this.m_note.Show();
                this.m_noteWasVisible = true;
                m_note.OnFinishFly += () =>
                {
                    IngamePanel.ShowTip(Localization.GetString("32_zoom_bonfire_after_picture_click", "tips"));

                    if (this.m_note.Screen != null)
                        Close(this.m_closeButton);
                };
            }
        }, Cursor.Type.HandAnimated);
    }
}
