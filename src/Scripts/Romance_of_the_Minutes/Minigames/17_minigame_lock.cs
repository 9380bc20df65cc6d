/*
 * Lock-cracking minigame for the box. After the base win check succeeds once, it slides the metal
 * rod off to the right, waits, records GS_CRACKED in GameState and closes.
 */
using UnityEngine;

public class minigame_17_lock : LockCrackScene
{
    /// <summary>
    /// The box zoom checks this same string to show its open-box zone.
    /// </summary>
    public const string GS_CRACKED = "17_mg_lock_complete";

    [SerializeField]
    private Sprite m_layerMetalRod;

    public override void Start()
    {
        base.Start();
        RegisterTipOnActiveZonesClick("04_mg_lock_crack_tip", ApplyJimmyZone);
        // Keeps the input blocker's z two above the scene's z.
        m_inputBlocker.transform.position = new Vector3(m_inputBlocker.transform.position.x, m_inputBlocker.transform.position.y, z + 2);

        IngamePanel.OnBackAction = ()=> {
            Close(CloseZone);
        };

    }

    public override void CheckWin()
    {
        base.CheckWin();
        // m_isWin guards against starting the close sequence twice.
        if (IsWin() && !m_isWin)
        {
            m_isWin = true;
            // Nop.Create(2) delays the state write and Close, while the rod moves to x 3500 over
            // 0.5 at the same time.
            RunAction(((Actions.Sequence)
                        Actions.Sequence.Create(
                                                Actions.Nop.Create(2),
                                                Actions.CallFunc.Create(() =>
                                                                            {
                                                                                GameState.Set(GS_CRACKED, true);
                                                                                Close(CloseZone);
                                                                            
                                                                            }))));

            m_layerMetalRod.RunAction(Actions.MoveTo.Create(0.5f, 
                new Vector3(3500, m_layerMetalRod.globalPos.y, m_layerMetalRod.transform.position.z)));
        }

    }

    public override void OnLeave()
    {
        base.OnLeave();
        // The return button is disabled on leave unless GlobalHint.NeedCollectGameInfo is set.
        if (!GlobalHint.NeedCollectGameInfo)
        {
            IngamePanel.instance.returnButton.Disable();
        }

    }
}
