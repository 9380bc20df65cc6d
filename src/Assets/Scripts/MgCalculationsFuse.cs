/*
 * A fuse that is removed either by sliding its sprite to a target position or, without animation,
 * by jumping there and hiding. Restore puts the sprite back where it was at removal time.
 */
using UnityEngine;

public class MgCalculationsFuse : MonoBehaviourEx {
  #region Inspector params
  [SerializeField] private Sprite m_selfLayer = null;
  
  [SerializeField] private Vector3 m_targetPos = Vector3.zero;
  private Vector3 m_startPos = Vector3.zero;
  #endregion Inspector params
  
  #region Sounds
  public static string s_removeSound = string.Empty;
  #endregion Sounds

  #region Unity events
  public virtual void Awake() {
    Removed = false;
  }
  #endregion Unity events
  
  #region  API methods
  public bool Removed {
    get;
    set;
  }
  
  public void Remove(bool withAnim = true) {
    Removed = true;
    // Saved on every removal, so Restore returns the sprite to the position it had just before.
    m_startPos = m_selfLayer.transform.position;
    
    if (withAnim) {
      m_selfLayer.RunAction(Actions.MoveTo.Create(0.5f, m_targetPos));
      AudioSystem.PlaySoundMultiShot(s_removeSound);
    } else {
      m_selfLayer.transform.position = m_targetPos;
      m_selfLayer.Hide();
    }
  }
  
  public void Restore() {
    m_selfLayer.transform.position = m_startPos;
    m_selfLayer.Show();
    
    Removed = false;
  }
  #endregion  API methods
}
