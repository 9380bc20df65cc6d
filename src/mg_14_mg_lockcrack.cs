/*
 * Lock-crack scene that closes itself on the first win check that finds the lock solved, and saves
 * its completion flag. The back action is routed to the same close.
 */
using UnityEngine;

public class Scene_14_mg_lockcrack : LockCrackScene 
{
    public override void Start()
    {
        base.Start();
        m_inputBlocker.transform.position = 
            new Vector3(m_inputBlocker.transform.position.x, 
                        m_inputBlocker.transform.position.y, 
                        z + 2f);
        IngamePanel.OnBackAction = delegate() {  
            Close(CloseZone);
        };
    }

    public override void CheckWin()
    {
        base.CheckWin();        
        // m_isWin limits the close and the save to the first winning check.
        if (IsWin() && !m_isWin)
        {
            m_isWin = true;
            Close(CloseZone);
            GameState.Set(name + SUFIX_COMPLETE, true);
        }
    }

    public override void OnLeave()
    {
        base.OnLeave();
        // The return button is disabled on leave unless NeedCollectGameInfo is set.
        if (!GlobalHint.NeedCollectGameInfo)
            IngamePanel.instance.returnButton.Disable();
    }
}
