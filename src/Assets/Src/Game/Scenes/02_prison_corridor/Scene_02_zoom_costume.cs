/*
 * Zoom view with two containers. Opening the bag reveals the 02_dirty_rope tool, and opening the
 * purse, pulling out the note and picking it up adds a journal page. Each trigger callback hides
 * its zone, shows the next one and swaps closed layers for open ones. When task.complete is false
 * it also sets a GameState flag that the corridor's ValidateLayers reads to draw the same state.
 * The zoom closes once both rope and note are taken, whichever comes last.
 */
using UnityEngine;

public class Scene_02_zoom_costume : ZoomSceneWide
{
    public const string GS_02_ZOOM_COSTUME_NOTE_FOUND = "02_zoom_costume_note_found";
    public const string GS_BAG_WITH_ROPE_OPENED = "02_zoom_costume_bag_with_rope_opened";
    public const string GS_BAG_WITH_NOTE_OPENED = "02_zoom_costume_bag_with_note_opened";
    public const string GS_NOTE_OUT_OF_BAG = "02_zoom_costume_out_of_bag";

    #pragma warning disable 649
    [SerializeField]
    private ActiveZone m_zoneOpenBag;
    [SerializeField]
    private ActiveZone m_zoneFindDirtyRope;
    [SerializeField]
    private ActiveZone m_zoneOpenPurce;
    [SerializeField]
    private ActiveZone m_zoneGetOutNote;
    [SerializeField]
    private ActiveZone m_zoneFindNote;
    [SerializeField]
    private Sprite m_layerBagClose;
    [SerializeField]
    private Sprite m_layerBagOpen;
    [SerializeField]
    private Sprite m_layerNoteIn;
    [SerializeField]
    private Sprite m_layerNoteOut;
    [SerializeField]
    private Sprite m_layerPurceClose;
    [SerializeField]
    private Sprite m_layerPurceOpen;
    [SerializeField]
    private Sprite m_layerDirtyRope;
    #pragma warning restore 649
  
    public override void Awake()
    {
        base.Awake();

        // Starts with only the bag and purse zones active; open-state layers, later zones and the
        // note are hidden.
        m_layerBagOpen.Hide();
        m_layerNoteOut.Hide();
        m_layerPurceOpen.Hide();
        m_zoneFindDirtyRope.Hide();
        m_zoneGetOutNote.Hide();
        m_zoneFindNote.Hide();
        m_note.Hide();
        m_note.pos -= PositionShift;
    }

    public override void Start()
    {
        base.Start();

        AddTriggerTask(m_zoneOpenBag, delegate(Task task)
        {
            PlaySound("02/02_zoom_costume_open_bag_x264");
            m_zoneOpenBag.Hide();
            m_zoneFindDirtyRope.Show();
            // Closed layers are destroyed rather than hidden, so they cannot be shown again in
            // this scene instance.
            m_layerBagClose.Destroy();
            m_layerBagOpen.Show();

            if (!task.complete) GameState.Set(GS_BAG_WITH_ROPE_OPENED);
        }, Cursor.Type.HandAnimated);

        AddFindToolTask("02_dirty_rope", m_layerDirtyRope.gameObject, m_zoneFindDirtyRope, delegate(Task action)
        {
            // If the note was already found, taking the rope is the last step and the zoom closes.
            // Otherwise the note's fly-finish handler below closes it.
            if (GameState.Has(GS_02_ZOOM_COSTUME_NOTE_FOUND))
            {
                DisableAt(ZoomScene.DisablingTime);
            }
        });

        AddTriggerTask(m_zoneOpenPurce, delegate(Task task)
        {
            m_zoneOpenPurce.Hide();
            m_zoneGetOutNote.Show();
            m_layerPurceClose.Destroy();
            m_layerPurceOpen.Show();
            if (!task.complete) GameState.Set(GS_BAG_WITH_NOTE_OPENED);
        }, Cursor.Type.HandAnimated);

        AddTriggerTask(m_zoneGetOutNote, delegate(Task task)
        {
            PlaySound("02/02_zoom_costum_get_note");
            m_zoneGetOutNote.Hide();
            m_zoneFindNote.Show();
            m_layerNoteIn.Destroy();
            m_layerNoteOut.Show();

            if (!task.complete) GameState.Set(GS_NOTE_OUT_OF_BAG);
        }, Cursor.Type.HandAnimated);
        
        AddTriggerTask(m_zoneFindNote, delegate(Task task)
        {
            m_zoneFindNote.Hide();
            m_layerNoteOut.Hide();
            
            if (!task.complete)
            {
                Screen.AddPageToJournal("chapter_01/story_02_01");
                m_note.Show();
                m_noteWasVisible = true;
                // Mirror check for the other order: after the note finishes flying, the zoom
                // closes only if 02_dirty_rope is already in Tools and the note still has a
                // Screen.
                m_note.OnFinishFly += () =>
                {
                    if (m_note.Screen != null && Tools.Have("02_dirty_rope"))
                        Disable();
                };
                GameState.Set(GS_02_ZOOM_COSTUME_NOTE_FOUND);
                ShowTip("02_zoom_costume_on_get_note");
            }

        }, Cursor.Type.HandAnimated);


            
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
    }
}
