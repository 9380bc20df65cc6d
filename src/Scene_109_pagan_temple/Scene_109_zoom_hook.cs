/*
 * Lets the player pull the boat hook out and find a gem in this close-up. Each completion path
 * checks whether the other item is already held and disables the zoom once both are held.
 */
using UnityEngine;

public class Scene_109_zoom_hook : ZoomSceneRound {
    [SerializeField] private ActiveZone m_zoneFindHook;
    [SerializeField] private ActiveZone m_zoneFindStone;
    [SerializeField] private CompositionSequence m_animHookOut;
    [SerializeField] private Sprite m_layerStone;

    public override	void	Awake() {
        base.Awake();
        m_animHookOut.Stop();
    }

    public override	void	Start() {
        base.Start();

        AddTriggerTask(m_zoneFindHook, task => {
                m_zoneFindHook.Hide();
                // A fresh trigger plays the pull-out animation and grants the hook after it ends.
                // A completed task only snaps the animation to its end and re-adds the hook if it
                // is not held.
                if (!task.complete) {
                    PlayAnimWithSound(m_animHookOut, "109/40_hook").onFinish += finish => AddHook();
                } else {
                    m_animHookOut.Rewind(immediate: true);
                    if (!Tools.Have("109_hook")) {
                        AddHook();
                    }
                }
            },
            hoverCursor: Cursor.Type.HandAnimated);
        AddFindGemTask("109_gem", m_layerStone.gameObject, m_zoneFindStone, task => {
                if (Tools.Have("109_hook")) {
                    DisableAt(DisablingTime);
                }
            });
    }

    private void AddHook() {
        ToolFoundScreen.Show(Tools.Add("109_hook"), f => {
                if (Tools.Have("109_gem")) {
                    DisableAt(DisablingTime);
                }
            });
    }
}
