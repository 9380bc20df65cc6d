/*
 * Campfire zoom where applying 21_shard to the glass zone yields the 26_librarium tool and then
 * disables the zoom.
 */
using UnityEngine;

public class Scene_26_zoom_campfire : ZoomSceneWide {
    [SerializeField] private ActiveZone m_zoneApplyGlass;
    [SerializeField] private CompositionSequence m_animTallow1;
    [SerializeField] private CompositionSequence m_animTallow2;
    [SerializeField] private CompositionSequence m_animTower;

    public override void Awake() {
        base.Awake();
        // Stopped in Awake so the tower does not play before the shard is applied.
        m_animTower.Stop();
    }

    public override void Start() {
        base.Start();

        PlaySound("26/26_zoom_capmfire_idle", true);
        PlayRandomAnimation(1, 5, m_animTallow1, m_animTallow2);
        // With task.complete false, isNeededVisit stays true while the tower animation plays and
        // the tool screen follows it. Otherwise the tool is granted only if not already owned, and
        // the tower uses Rewind(true).
        AddApplyToolTask("21_shard", m_zoneApplyGlass, task => {
            m_zoneApplyGlass.Hide();
            if (!task.complete) {
                isNeededVisit = true;
                PlayAnimWithSound(m_animTower, "26/26_zoom_capmfire_tower", false).onFinish += anim => {
                    ToolFoundScreen.Show(Tools.Add("26_librarium"), tfs => {
                        DisableAt(DisablingTime);
                    });

                    isNeededVisit = false;
                };
            } else if(!Tools.Have("26_librarium")) {
                ToolFoundScreen.Show(Tools.Add("26_librarium"), tfs => {
                    DisableAt(DisablingTime);
                });
                isNeededVisit = false;

                m_animTower.Rewind(true);
            }
        }, tipPrefix: "26_zoom_campfire_on_university_sign_click", needVisitWhenIfNotComplete: !GameState.Has("23_zoom_plafon_astropart_2_found"));
    }
}
