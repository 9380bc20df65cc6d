/*
 * Applying the hook to the stick in this close-up reveals the gaff, and collecting the gaff
 * disables the zoom once the tool-found screen finishes.
 */
using UnityEngine;

public class Scene_109_zoom_stick : ZoomSceneRound {
    [SerializeField] private ActiveZone m_zoneFindGaff;
    [SerializeField] private ActiveZone m_zoneApplyHook;
    [SerializeField] private CompositionSequence m_hookClosed2;
    [SerializeField] private CompositionSequence m_animationApplyHook;

    public override	void	Awake() {
        base.Awake();
        m_animationApplyHook.Stop();
        m_hookClosed2.StopAndHide();
        m_zoneFindGaff.Hide();
    }

    public override	void	Start() {
        base.Start();
        AddApplyToolTask("109_hook", m_zoneApplyHook, task => {
                m_zoneApplyHook.Hide();
                m_zoneFindGaff.Show();
                // A fresh apply blocks input through the apply animation, then plays the
                // closed-hook sequence with a sound. A completed task jumps both sequences to
                // their final frames instead.
                if (!task.complete) {
                    m_inputBlocker.Show();
                    PlayAnimWithSound(m_animationApplyHook).onFinish += finish => {
                        m_inputBlocker.Hide();
                        m_hookClosed2.ShowAndPlay();
                        PlaySound("109/40_stick");
                    };
                } else {
                    m_animationApplyHook.Rewind(immediate: true);
                    m_hookClosed2.Show();
                    m_hookClosed2.Rewind(immediate: true);
                }
            },
            onApplyStart: "109_zoom_stick_on_hook_applying_zone");
        // Hides the closed-hook sequence when the gaff is taken.
        AddFindToolTask("109_gaff", m_animationApplyHook.gameObject, m_zoneFindGaff, task => {
            	m_hookClosed2.Hide();
            });
    }

    protected override void OnToolFoundFinish(Tool tool) {
        base.OnToolFoundFinish(tool);
        DisableAt(DisablingTime);
    }
}
