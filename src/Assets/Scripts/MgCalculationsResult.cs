/*
 * A target number slot. Setting Done to true the first time fades in its marker and raises OnDone,
 * and setting it back to false hides the marker; repeating the current value changes nothing.
 */
using System;
using UnityEngine;

public class MgCalculationsResult : MonoBehaviour {
  #region Events
  public event System.Action<MgCalculationsResult> OnDone;
  #endregion Events
  
  #region Inspector members
  [SerializeField] private int m_value = 0;
  [SerializeField] private Sprite m_layerMarker = null;
  #endregion Inspector members
  
  #region Fields
  private bool m_done = false;
  #endregion Fields
  
  #region Unity events
  public virtual void Awake() {
    // The marker starts hidden, so only finished slots show it.
    m_layerMarker.Hide();
  }
  #endregion Unity events
  
  #region API methods
  public bool Done {
    get {
      return m_done;
    }
    
    set {
      if (!m_done && value) {
        m_layerMarker.ShowAndFadeIn();
        if (OnDone != null) {
          OnDone(this);
        }
        m_done = value;
      }
      else if (m_done && !value) {
        m_layerMarker.Hide();
        m_done = value;
      }
    }
  }
  
  public int Value {
    get {
      return m_value;
    }
  }
  #endregion API methods
}
