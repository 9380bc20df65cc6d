/*
 * Niche zoom holding a locked chest, with the spade outside and a knight figure and a gem inside.
 * The chest opens through the 26_mg_lockcrack scene: OnLockClose plays the opening animation, and
 * ValidateLayers reveals the inner items whenever the lock-crack key is set. The three find tasks
 * form one composite; completing it disables the zoom, and the last tool found also closes it.
 */
using UnityEngine;

public class Scene_26_zoom_nishe : ZoomSceneTall {
    [SerializeField] private ActiveZone m_zoneFindKnight;
    [SerializeField] private ActiveZone m_zoneFindStone;
    [SerializeField] private ActiveZone m_zoneFindShovel;
    [SerializeField] private ActiveZone m_zoneOpenChest;
    [SerializeField] private ActiveZone m_zoneStairs;

    [SerializeField] private CompositionSequence m_animChestOpen;
    [SerializeField] private CompositionSequence m_animFellBoard1;
    [SerializeField] private CompositionSequence m_animFellBoard2;

    [SerializeField] private Sprite m_layerKnight;
    [SerializeField] private Sprite m_layerScoop;
    [SerializeField] private Sprite m_layerStone;
    [SerializeField] private Sprite m_layerLock;
    [SerializeField] private Sprite m_layerLockOpened;

    public const string GS_CHEST_OPENED = "26_zoom_nishe_chest_opened";

    private Task m_composite;

    public override void Awake() {
        base.Awake();

        CreateLockcrackLink(m_zoneOpenChest, "26_mg_lockcrack");

        // Knight and gem stay hidden and unclickable until the chest is open.
        m_zoneFindKnight.Hide();
        m_zoneFindStone.Hide();
        m_layerKnight.Hide();
        m_layerStone.Hide();

        m_animChestOpen.Stop();
        PlayRandomAnimationAll(2, 8, "26/26_zoom_nishe_fell_board", m_animFellBoard1, m_animFellBoard2);
    }

    public override void Start() {
        base.Start();

        PlayInternoise("26/26_zoom_nishe_internoise");

        var taskFindScoop = AddFindToolTask("26_spade", m_layerScoop.gameObject, m_zoneFindShovel);
        // Runs before the knight and gem tasks are added, so on a cracked chest their zones and
        // layers are already shown when those tasks are created.
        ValidateLayers();

        var taskKnight = AddFindToolTask("26_king", m_layerKnight.gameObject, m_zoneFindKnight);
        var taskStone = AddFindGemTask("26_gem", m_layerStone.gameObject, m_zoneFindStone);

        m_zoneStairs.onMouseClick += action => ShowTip("26_zoom_nishe_on_stairs_click");

        m_composite = MakeCompositeTask(taskKnight.name + taskStone.name + taskFindScoop.name, taskKnight, taskStone, taskFindScoop);
        m_composite.onComplete = task => DisableWithoutClosing();
    }

    void OpenChest() {
        m_zoneFindKnight.Show();
        m_zoneFindStone.Show();
        m_layerKnight.Show();
        m_layerStone.Show();

        m_layerLock.Hide();
    }

    protected override void OnToolFoundFinish(Tool tool) {
        base.OnToolFoundFinish(tool);
        // The zoom closes only when the tool just found completes the composite; earlier finds get
        // only the base handling.
        if (m_composite.complete) CloseAt(DisablingTime);
    }

    public override void OnLockClose(LockCrackScene scene) {
        if (GameState.Has("26_mg_lockcrack_complete")) {
            // Played only if the lock-crack scene recorded a win, and before base.OnLockClose
            // runs.
            PlayAnimWithSound(m_animChestOpen, "26/26_zoom_chest_open", false);
        }

        base.OnLockClose(scene);
    }

    public override void ValidateLayers() {
        base.ValidateLayers();

        if (GameState.Has("26_mg_lockcrack_complete")) {
            // With the lock cracked, the chest animation is rewound rather than played and the
            // inner items are revealed through OpenChest.
            m_animChestOpen.Rewind();
            m_animChestOpen.Rewind(true);
            m_zoneFindKnight.Show();
            m_zoneFindStone.Show();
            OpenChest();
        }

        m_layerLock.visible = !GameState.Has("26_mg_lockcrack_complete");
        m_layerLockOpened.visible = GameState.Has("26_mg_lockcrack_complete");
    }
}
