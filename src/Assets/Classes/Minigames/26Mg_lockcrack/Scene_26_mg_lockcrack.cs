/*
 * Wraps the chest's lock-crack puzzle: a win shows the open handle, records GS_COMPLETE and closes
 * the scene.
 */
using UnityEngine;

public class Scene_26_mg_lockcrack : LockCrackScene {
    public const string GS_COMPLETE = "26_mg_lockcrack_complete";

    [SerializeField] private Sprite m_layerHandleOpen;

    public override void Awake() {
        base.Awake();

        m_layerHandleOpen.Hide();
    }

    public override void Start()
    {
        base.Start();
        m_inputBlocker.transform.position = new Vector3(m_inputBlocker.transform.position.x, m_inputBlocker.transform.position.y, z + 2);

    }

    public override void CheckWin() {
        base.CheckWin();
        // m_isWin latches the win so the handle, state and Close run once even if CheckWin is
        // called again.
        if (IsWin() && !m_isWin) {
			m_isWin = true;
            m_layerHandleOpen.ShowAndFadeIn();
            GameState.Set(GS_COMPLETE, true);

            Close(CloseZone);
        }
    }

    public override void OnLeave() {
        base.OnLeave();
        if (!GlobalHint.NeedCollectGameInfo) {
            IngamePanel.instance.returnButton.Disable();
        }
    }
}
