/*
 * Runs a two-operand arithmetic puzzle. Clicking an operand activates it and adds it to a
 * selection of at most two, and clicking an operation picks it. Once an operation and two operands
 * are present, the operation checks their result against the result slots. Each reported
 * calculation unlocks the operands and clears the selection, and a matched slot also removes the
 * next fuse. Once every slot is done, OnComplete fires and Open handles it. Skip and Reset force
 * the whole puzzle into its solved or its initial state.
 */
using UnityEngine;
using System.Collections.Generic;

public class MgCalculationsField : MonoBehaviourEx {
  #region Constants
  /// <summary>
  /// Selection size that locks the operands and allows a calculation; TryToCalculate reads indices
  /// 0 and 1 at exactly this count.
  /// </summary>
  public const int MAX_OPERRANDS = 2;
  #endregion Constants

  #region Inspector params
  [SerializeField] private List<MgCalculationsOperrand> m_operrands = null;
  [SerializeField] private List<MgCalculationsOperation> m_operations = null;
  [SerializeField] private List<MgCalculationsResult> m_results = null;
  [SerializeField] private List<MgCalculationsFuse> m_fuses = null;
  [SerializeField] private ActiveZone m_zoneFieldBlocker = null;
  #endregion Inspector params

  #region Fields
  /// <summary>
  /// Operands picked since the last calculation, in click order; after each calculation, Skip and
  /// Reset it is replaced by a new list rather than cleared.
  /// </summary>
  protected List<MgCalculationsOperrand> m_activeOperrands = null;
  /// <summary>
  /// Operation chosen for the current calculation; it is null until one is clicked and again after
  /// each calculation.
  /// </summary>
  protected MgCalculationsOperation m_activeOperation = null;
  #endregion Fields
  
  #region Sounds
  public static string s_openingSound = string.Empty;
  #endregion Sounds

  #region GUI actions events
  public event System.Action<bool> OnComplete;
  #endregion GUI actions events

  #region Unity events
  public virtual void Awake() {
    m_activeOperrands = new List<MgCalculationsOperrand>();
    
    foreach (MgCalculationsOperrand o in m_operrands) {
      // The two click handlers run in this order: the operand starts activating, then joins the
      // selection, and the second pick locks every operand.
      o.OnMouseClick += this.ActivateOperrand;
      o.OnMouseClick += this.AddOperrand;
      // An operand finishes activating only when its animation timer fires, so a calculation can
      // also start from here when the operation was chosen first.
      o.OnActivate += this.TryToResolveCalculation;
    }
    
    foreach (MgCalculationsOperation o in m_operations) {
      o.OnMouseClick += this.TryToResolveCalculation;
      o.OnCalculate += this.OnAnyCalculationDone;
    }
    
    OnComplete += this.Open;
  }
  #endregion Unity events
  
  #region Internals
  private void AddOperrand(MgCalculationsOperrand o) {
    m_activeOperrands.Add(o);
    
    if (m_activeOperrands.Count == MAX_OPERRANDS) {
      ChangeLockStateForOperrands(true);
    }
  }
  
  private void ActivateOperrand(MgCalculationsOperrand o) {
    if (!o.Used) {
      o.Active = true;
    }
  }
  
  private void ChangeLockStateForOperrands(bool state) {
    // Орераторы становятся недоступными для выбора
    foreach (MgCalculationsOperrand operrand in m_operrands) {
      operrand.Locked = state;
    }
  }
  
  private void TryToResolveCalculation(MgCalculationsOperation operation) {
    // Если не выбрана операция - выбираем новую
    if (m_activeOperation == null) {
      m_activeOperation = operation;
    }
    
    TryToCalculate();
  }
  
  /// <summary>
  /// Called from an operand's OnActivate; with no operation chosen it does nothing, and the
  /// calculation waits for an operation click.
  /// </summary>
  private void TryToResolveCalculation(MgCalculationsOperrand o) {
    // Если выбрана операция - считаем результат
    if (m_activeOperation != null) {
      TryToCalculate();
    }
  }
  
  private void TryToCalculate() {
    // Если выбрано два операнда - считаем результат
    if (m_activeOperrands.Count == MAX_OPERRANDS) {
      m_activeOperation.Calculate(m_activeOperrands[0], m_activeOperrands[1], m_results);
    }
  }
  
  /// <summary>
  /// Вычисление закончинось - попытка сбросить состояния и проверить на заверщенность
  /// </summary>
  private void OnAnyCalculationDone(MgCalculationsOperrand a, MgCalculationsOperrand b, MgCalculationsResult r) {
    // Операторы снова становятся доступными для выбора
    ChangeLockStateForOperrands(false);
    
    // Убираем ссылки
    m_activeOperrands = new List<MgCalculationsOperrand>();
    m_activeOperation = null;

    // Если вычисление удачное - необходимо убрать стоперы
    if (r != null) {
      // One fuse goes per successful calculation; a failed one reports a null result and removes
      // none.
      RemoveNextFuse();
    }
    TryToComplete();
  }
  
  private void TryToComplete() {
    // Any slot not yet done ends the check; with an empty slot list, the first calculation
    // completes the puzzle.
    foreach (MgCalculationsResult r in m_results) {
      if (!r.Done) {
        return;
      }
    }
    
    // отправляем сообщение о завершенности МГ
    if (OnComplete != null) {
      OnComplete(false /*rewind*/);
    }
  }
  #endregion Internals
  
  #region API methods
  public virtual void Skip(bool rewind = false) {
    // Комбинации операторов сбрасываются
    foreach (MgCalculationsOperrand o in m_activeOperrands) {
      o.Locked = false;
      o.Active = false;
    }
    m_activeOperrands = new List<MgCalculationsOperrand>();
    m_activeOperation = null;
    
    // Выбранные операторы помечаются как неактивные и использованные
    foreach (MgCalculationsOperrand o in m_operrands) {
      // Locked is cleared before Used is set because the operand's Used setter ignores changes
      // while locked; every operand is locked again right after.
      o.Locked = false;
      o.Used = true;
    }
    ChangeLockStateForOperrands(true);
    
    // Помечаем результаты как сделанные
    foreach (MgCalculationsResult r in m_results) {
      r.Done = true;
    }
    
    // удаляем оставшиеся стопоры
    foreach (MgCalculationsFuse f in m_fuses) {
      if (!f.Removed) {
        // Fuses animate away on a normal skip and jump straight to their end state on rewind.
        f.Remove(!rewind);
      }
    }
    
    if (OnComplete != null) {
      OnComplete(rewind);
    }
  }
  
  public virtual void Reset() {
    // Комбинации операторов сбрасываются
    m_activeOperrands = new List<MgCalculationsOperrand>();
    m_activeOperation = null;
    foreach (MgCalculationsOperrand o in m_operrands) {
      o.Locked = false;
      o.Active = false;
    }
    
    // Выбранные операторы становятся неиспользованными
    foreach (MgCalculationsOperrand o in m_operrands) {
      o.Locked = false;
      o.Used = false;
    }
    
    // Помечаем результаты как несделанные
    foreach (MgCalculationsResult r in m_results) {
      r.Done = false;
    }
    
    // возвращаем стопоры
    foreach (MgCalculationsFuse f in m_fuses) {
      if (f.Removed) {
        f.Restore();
      }
    }
  }

  public void Run() {
    m_zoneFieldBlocker.Hide();
  }

  public void RemoveNextFuse() {
    foreach (MgCalculationsFuse f in m_fuses) {
      if (!f.Removed) {
        f.Remove();
        break;
      }
    }
  }

  public virtual void Open(bool rewind) {
    if (rewind) {
      transform.position = new Vector3(transform.position.x, -1000.0f, transform.position.z);
    }
    else {
      RunAction(Actions.MoveTo.Create(0.5f, new Vector3(transform.position.x, -1000.0f, transform.position.z)));
      AudioSystem.PlaySound(s_openingSound);
    }
  }
  #endregion API methods
}
