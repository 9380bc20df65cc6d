/*
 * Runs a lock-cracking minigame on top of LockCrackScene. Start moves the input blocker to the
 * scene's z plus 2 and makes the in-game back action close the scene. CheckWin adds a win path
 * that runs once, guarded by m_isWin: it saves the completion flag, then plays a short animation
 * where the lock slides and fades and the door squashes, and closes the scene when that ends.
 */
using UnityEngine;

public class Scene_10_mg_lockcrack : LockCrackScene
{
    public const string GS_COMPLETE = "10_mg_lockcrack_complete";

    [SerializeField] private Sprite m_layerLock;
    [SerializeField] private Sprite m_layerLockDoor;
    [SerializeField] private Sprite m_layerLockMask;

    public override void Start()
    {
        base.Start();

        // Only z changes, to the scene's z + 2; x and y keep their current values.
        m_inputBlocker.transform.position = new Vector3
            (m_inputBlocker.transform.position.x, m_inputBlocker.transform.position.y, z + 2f);

        IngamePanel.OnBackAction = () => Close(CloseZone);
    }

    public override void CheckWin()
    {
        base.CheckWin();

        // m_isWin keeps later CheckWin calls from restarting the animation and the close once the
        // lock is solved.
        if (IsWin() && !m_isWin)
        {
            m_isWin = true;
            PlayWinAnim(() => Close(CloseZone));
            // The flag is written at once, about 0.5s before the close callback fires.
            GameState.Set(GS_COMPLETE, true);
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

    /// <summary>
    /// Timeline: at 0s the lock moves 500 units right over 0.5s; at 0.25s the mask hides, the lock
    /// fades over 0.25s and the door scales to y 0.9 in 0.05s; at 0.5s OnFinish runs, if one was
    /// given.
    /// </summary>
    public void PlayWinAnim(System.Action OnFinish)
    {
        m_layerLock.RunAction(Actions.MoveBy.Create(0.5f, new Vector2(500, 0f)));
        AddTimer(0.25f, t =>
        {
            m_layerLockMask.Hide();
            m_layerLock.RunAction(Actions.FadeOut.Create(0.25f));
            m_layerLockDoor.RunAction(Actions.ScaleTo.Create(0.05f, new Vector3(1f, 0.9f, 1f)));
        });

        AddTimer(0.5f, t =>
        {
            if (OnFinish != null)
                OnFinish();
        });
    }
}
