/*
 * Oarlock zoom: applying 25_oarlock replaces the rope with the fishing rig, and a click on it
 * plays the fishing animation. That reveals 26_alchemik to find, after which the zoom disables.
 */
using System;
using UnityEngine;

public class Scene_26_zoom_oaklock : ZoomSceneTall {
    [SerializeField] private ActiveZone m_zoneApplyOarlock;
    [SerializeField] private ActiveZone m_zoneFindLab;
    [SerializeField] private ActiveZone m_zoneStartFishing;
    [SerializeField] private ActiveZone m_zoneCord;

    [SerializeField] private CompositionSequence m_animFishing;

    [SerializeField] private Sprite m_layerTool;
    [SerializeField] private Sprite m_layerRope;

    public const string GS_HANDLE_APPLIED = "26_zoom_oaklock_handle_applied";
    public const string GS_FISHING_STARTED = "26_zoom_oaklock_fishing_started";

    public override void Awake() {
        base.Awake();

        m_zoneFindLab.Hide();
        m_zoneStartFishing.Hide();

        m_animFishing.StopAndHide();
    }

    public override void Start() {
        base.Start();

        AddApplyToolTask("25_oarlock", m_zoneApplyOarlock, task => {
            if (!task.complete) {
                PlaySound(m_sounds["apply_oarlock"]);
            }
            m_layerRope.Hide();
            // ShowAndPlay followed by Stop leaves the fishing animation shown but not running
            // until the start-fishing zone is clicked.
            m_animFishing.ShowAndPlay();
            m_animFishing.Stop();
            m_zoneStartFishing.Show();
            m_zoneApplyOarlock.Hide();
            m_zoneCord.Hide();

            // Same key as Scene_26_tunel.GS_HANDLE_APPLIED, though the tunnel's handle layer
            // follows Tools.AlreadyBeenUsed("25_oarlock") instead.
            GameState.Set(GS_HANDLE_APPLIED, true);
        }, tipPrefix: "26_zoom_oaklock_on_oakclock_place_click", needVisitWhenIfNotComplete: false);

        AddTriggerTask(m_zoneStartFishing, action => {
            m_zoneStartFishing.Hide();
            m_zoneFindLab.Show();

            if (!action.complete) {
                GameState.Set(GS_FISHING_STARTED);

                // The blocker is lifted by a timer set to the animation's duration, so input is
                // held off while the fishing plays.
                m_inputBlocker.Show();
                PlayAnimWithSound(m_animFishing, m_sounds["fishing"], false);
                AddTimer(m_animFishing.duration, t => {
                    m_inputBlocker.Hide();
                });
            } else {
                // On a completed trigger the animation is rewound with true instead of replayed.
                m_animFishing.Rewind(true);
            }
        }, Cursor.Type.HandAnimated);

        ShowTipOnClick(m_zoneCord, "26_zoom_oaklock_on_cord_click");

        AddFindToolTask("26_alchemik", m_layerTool.gameObject, m_zoneFindLab);
    }

    protected override void OnToolFoundFinish(Tool tool) {
        base.OnToolFoundFinish(tool);
        DisableAt(DisablingTime);
    }
}
