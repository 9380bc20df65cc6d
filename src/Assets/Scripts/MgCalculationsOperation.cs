/*
 * An operation button that takes two operands and the result slots, and marks the first unfinished
 * slot whose value equals their product or sum. It reports the outcome through OnCalculate, with a
 * null result when nothing matches. Its own MarkResultAsDone handler then marks both operands used
 * on success, or unlocks and deactivates them on failure.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class MgCalculationsOperation : MonoBehaviourEx {
  #region Operation types
  public enum Type {
    Production = 1,
    Summa
  }
  #endregion Operation types

  #region Inspector members
  [SerializeField] private Button m_buttonSelf = null;
  
  [SerializeField] private Type m_type = Type.Production;
  #endregion Inspector members
  
  #region Events
  public event System.Action<MgCalculationsOperation> OnMouseClick;
  public event System.Action<MgCalculationsOperrand, MgCalculationsOperrand, MgCalculationsResult> OnCalculate;
  #endregion Events
  
  #region Unity events
  public virtual void Awake() {
    if (m_buttonSelf == null) {
      m_buttonSelf = GetComponent<Button>();
    }
    
    // Clicks are forwarded only while the operation is not locked.
    m_buttonSelf.onMouseClick += ((resp) => {
      if (!Locked && OnMouseClick != null) {
        OnMouseClick(this);
      }
    });
    
    OnCalculate += MarkResultAsDone;
  }
  #endregion Unity events
  
  #region API methods
  public bool Locked {
    get;
    set;
  }
  
  public virtual void Calculate(MgCalculationsOperrand a, MgCalculationsOperrand b, List<MgCalculationsResult> abilityResults) {
    // Проходим по всем возможным результатам и проверяем - подходит ли вычисление
    foreach (MgCalculationsResult r in abilityResults) {
      // Example: operands 3 and 4 match a slot of 12 for Production or 7 for Summa. Finished slots
      // are skipped, so two slots with the same value are filled one per calculation.
      if (!r.Done) {
        switch (m_type) {
          case Type.Production:
            if (a.Value * b.Value == r.Value) {
              r.Done = true;
              if (OnCalculate != null) {
                OnCalculate(a, b, r);
              }
              return;
            }
            break;
          case Type.Summa:
            if (a.Value + b.Value == r.Value) {
              r.Done = true;
              if (OnCalculate != null) {
                OnCalculate(a, b, r);
              }
              return;
            }
            break;
        }
      }
    }
    
    // Необходимо вернуть обратно в исходное состояние все операторы - т.к. подходящего результата не найдено
    if (OnCalculate != null) {
      OnCalculate(a, b, null);
    }
  }
  
  private void MarkResultAsDone(MgCalculationsOperrand a, MgCalculationsOperrand b, MgCalculationsResult r) {
    // Необходимо пометить операторы как использованные 
    if (r != null) {
      // Locked is cleared first because the operand's Used setter ignores changes while locked.
      a.Locked = false;
      a.Used = true;
      b.Locked = false;
      b.Used = true;
    // Необходимо разблокировать операторы - т.к. подходящего результата не найдено
    }
    else {
      a.Locked = false;
      // NeedToDeactivate makes the operand deactivate itself when its activation animation ends,
      // in case the Active = false below is ignored because that animation is still running.
      a.NeedToDeactivate = true;
      a.Active = false;
      b.Locked = false;
      b.NeedToDeactivate = true;
      b.Active = false;
    }
  }
  #endregion API methods
}
