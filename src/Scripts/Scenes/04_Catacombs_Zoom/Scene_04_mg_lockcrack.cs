/*
 * Wraps a lock-cracking minigame: on a win it records completion, then hides the metal rod, slides
 * the pass key and closes via CloseZone.
 */
using UnityEngine;

using Actions;

public class Scene_04_mg_lockcrack : LockCrackScene
{
    [SerializeField]
    Sprite m_layerMetalRod;

    public override void Start()
    {
        base.Start();

        m_inputBlocker.transform.position = new Vector3(m_inputBlocker.transform.position.x, m_inputBlocker.transform.position.y, z + 2);
    }
    
    public override void CheckWin()
    {
        base.CheckWin();

        // m_isWin keeps this block to a single run; after Nop.Create(2) and the hide, the key
        // moves 200 units left over 0.3.
        if (IsWin() && !m_isWin)
        {
            m_isWin = true;

            GameState.Set(name + SUFIX_COMPLETE);

            m_layerMetalRod.RunAction(Sequence.Create(Nop.Create(2), Actions.Hide.Create(), CallFunc.Create(delegate ()
            {
                PassKey.RunAction(MoveBy.Create(.3f, new Vector3(-200, 0, 0)));
                Close(CloseZone);
            })));
        }
    }
    
    public override void OnLeave()
    {
        base.OnLeave();
        if (!GlobalHint.NeedCollectGameInfo)
            IngamePanel.instance.returnButton.Disable();
    }
}
