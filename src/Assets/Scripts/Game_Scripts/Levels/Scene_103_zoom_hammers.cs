/*
 * Runs the hammer puzzle. Four handle sprites can be dragged onto four hammer heads, and each
 * handle/head pair has its own animation in m_hummers[handle][head]. Only handle index 2 on the
 * fourth head succeeds: it sets GS_HANDLE_FOUND and hides all four regions, and that animation's
 * finish gives the 103_hammer tool and disables the zoom. Every other pair shows a wrong-stick
 * tip, then unblocks input and shows all handles again when its animation ends. Returning with the
 * flag set but no hammer hands the tool out at once.
 */
using UnityEngine;

public class Scene_103_zoom_hammers : ZoomSceneWide {
    /// <summary>
    /// The drop distance, in the same units as globalPos, within which a handle counts as placed on
    /// a hammer head.
    /// </summary>
    private const float TARGET_RADIUS = 100;
    public const string GS_HANDLE_FOUND = "103_zoom_hammers_handle_found";

    [SerializeField]
    private CompositionSequence m_animRatRun;
    [SerializeField]
    private CompositionSequence[] m_animHammer1, m_animHammer2, m_animHammer3, m_animHammer4;
    [SerializeField]
    private CompositionSequence m_animHandleCorrect;

    [SerializeField]
    private Sprite m_layerHandle11, m_layerHandle21, m_layerHandle31, m_layerHandle41;
    [SerializeField]
    private Sprite m_layerHammer1, m_layerHammer2, m_layerHammer3, m_layerHammer4;
    [SerializeField]
    private ActiveRegion m_region_1, m_region_2, m_region_3, m_region_4;

    /// <summary>
    /// Built in Start from the four per-handle arrays. The first index is the handle and the second
    /// is the hammer head.
    /// </summary>
    [SerializeField]
    private CompositionSequence[][] m_hummers;

    public override void Awake() {
        base.Awake();
    }

    public override void Start() {
        base.Start();

        AddBehaviorForHandle(m_region_1, m_layerHandle11, 0);
        AddBehaviorForHandle(m_region_2, m_layerHandle21, 1);
        AddBehaviorForHandle(m_region_3, m_layerHandle31, 2);
        AddBehaviorForHandle(m_region_4, m_layerHandle41, 3);

        // This is filled after the handle behaviors are attached. That order works because the
        // drag callbacks read it only when a handle is dropped.
        m_hummers = new CompositionSequence[4][];
        m_hummers[0] = m_animHammer1;
        m_hummers[1] = m_animHammer2;
        m_hummers[2] = m_animHammer3;
        m_hummers[3] = m_animHammer4;

        // Covers leaving after the correct drop but before the hammer was granted. The success
        // pose is restored and the tool is given directly.
        if (GameState.Has(GS_HANDLE_FOUND) && !Tools.Have("103_hammer")) {
            m_inputBlocker.Show();
            m_hummers[2][3].Rewind();
            m_layerHandle31.Hide();
            m_animHandleCorrect.Hide();
            m_layerHammer4.Hide();
            ToolFoundScreen.Show(Tools.Add("103_hammer"), (tfs) => DisableAt(DisablingTime));
            isNeededVisit = false;
        }

        // j also runs up to m_hummers.Length, so each handle array is read at indices 0 to 3, one
        // per hammer head.
        for (var i = 0; i < m_hummers.Length; i++) {
            for (var j = 0; j < m_hummers.Length; j++) {
                m_hummers[i][j].Stop();

                // Only this pair, handle index 2 on the fourth head, grants the hammer.
                // isNeededVisit is cleared again once the tool is added.
                if (i == 2 && j == 3) {
                    isNeededVisit = true;
                    m_hummers[i][j].onFinish += (action) => {
                        m_animHandleCorrect.Hide();
                        m_layerHammer4.Hide();
                        ToolFoundScreen.Show(Tools.Add("103_hammer"), (tfs) => DisableAt(DisablingTime));
                        isNeededVisit = false;
                    };
                } else {
                    // For wrong pairs, after the animation input returns and every handle sprite
                    // reappears, including the one hidden on drop.
                    m_hummers[i][j].onFinish += (action) => {
                        m_inputBlocker.Hide();
                        ShowHandles();
                    };
                }

            }
        }

        m_animRatRun.Stop();
        PlayRandomAnimationWithWait(m_animRatRun, "common/animals/mouses", 0f, 5f, 30, 20);
        ShowTipOnClick(m_layerHammer1, "103_zoom_hammers_on_metal_part_click");
        ShowTipOnClick(m_layerHammer2, "103_zoom_hammers_on_metal_part_click");
        ShowTipOnClick(m_layerHammer3, "103_zoom_hammers_on_metal_part_click");
        ShowTipOnClick(m_layerHammer4, "103_zoom_hammers_on_metal_part_click");
    }

    private void ShowHandles() {
        m_layerHandle11.Show();
        m_layerHandle21.Show();
        m_layerHandle31.Show();
		m_layerHandle41.Show();
    }

    private void AddBehaviorForHandle(MouseResponder resp, GameElement element, int elementIndex) {
        resp.cursor = Cursor.Type.HandAnimated;
        resp.onMouseDown += (responder) => {
            // If a tool is in hand, a click drops that tool instead of starting a drag.
            if (GenericPanel<InventoryPanel>.instance.activeTool == null) {
                (responder as ActiveRegion).Hide();
                DragItem(element, (v) => {
                    // Heads are tested in order 1 to 4, so a drop within TARGET_RADIUS of two
                    // heads uses the first. For example, a drop 60 units from head 2 and 150 units
                    // from head 1 plays m_hummers[elementIndex][1]. Each hit hides the handle and
                    // blocks input until the animation's finish handler runs.
                    if (Vector2.Distance(element.globalPos, m_layerHammer1.globalPos) < TARGET_RADIUS) {
                        m_inputBlocker.Show();
                        PlayAnimWithSound(m_hummers[elementIndex][0], m_sounds["try_to_apply_handle"], false);
                        element.Hide();
                        (responder as ActiveRegion).Show();
                        ShowTip("103_zoom_hammers_on_wrong_stick");

                        return false;
                    } else if (Vector2.Distance(element.globalPos, m_layerHammer2.globalPos) < TARGET_RADIUS) {
                        m_inputBlocker.Show();
                        PlayAnimWithSound(m_hummers[elementIndex][1], m_sounds["try_to_apply_handle"], false);
                        element.Hide();
                        (responder as ActiveRegion).Show();
                        ShowTip("103_zoom_hammers_on_wrong_stick");

                        return false;
                    } else if (Vector2.Distance(element.globalPos, m_layerHammer3.globalPos) < TARGET_RADIUS) {
                        m_inputBlocker.Show();
                        PlayAnimWithSound(m_hummers[elementIndex][2], m_sounds["try_to_apply_handle"], false);
                        element.Hide();
                        (responder as ActiveRegion).Show();
                        ShowTip("103_zoom_hammers_on_wrong_stick");

                        return false;
                    } else if (Vector2.Distance(element.globalPos, m_layerHammer4.globalPos) < TARGET_RADIUS) {
                        element.Hide();
                        m_inputBlocker.Show();
                        PlayAnimWithSound(m_hummers[elementIndex][3], m_sounds["try_to_apply_handle"], false);
                        // Handle index 2 (m_layerHandle31) is the right one. All regions are
                        // hidden so no other handle can be dragged while the hammer is granted.
                        if (elementIndex == 2) {
                            GameState.Set(GS_HANDLE_FOUND);
                            m_region_1.Hide();
                            m_region_2.Hide();
                            m_region_3.Hide();
                            m_region_4.Hide();
                            return false;
                        }

                        (responder as ActiveRegion).Show();
                        ShowTip("103_zoom_hammers_on_wrong_stick");

                        return false;
                    } else {
                        (responder as ActiveRegion).Show();
                        // A drop away from every head brings the region back without any animation
                        // or input block.
                        return false;
                    }
                }, (v) => (responder as ActiveRegion).Show());
            } else {
                GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
            }
        };
    }
    public override Vector2? GlobalHintCandidate() {
        var hintCandidate = base.GlobalHintCandidate();
        // With no other hint available, the hint points at the correct handle.
        if (!hintCandidate.HasValue) {
            hintCandidate = m_layerHandle31.globalPos;
        }
        return hintCandidate;
    }
}
