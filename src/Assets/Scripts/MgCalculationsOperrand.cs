/*
 * A clickable number tile whose value is drawn by a TextMesh child built in Awake. Its Active and
 * Used states drive colour, shininess and mouse input. Activating plays a 0.25 s tint, then starts
 * a repeating pulse and raises OnActivate. State changes are refused while the tile is locked or
 * while that transition runs. Used marks the tile as spent and stops the pulse.
 */
using UnityEngine;

public class MgCalculationsOperrand : MonoBehaviourEx {
  #region Inspector members
  [SerializeField] private Sprite m_layerSelf = null;
  [SerializeField] private int m_value = 1;
  #endregion Inspector members

  #region Colors
  private Color32 m_colorActive = new Color32(255, 237, 72, 255);
  private Color32 m_colorUsed = new Color32(255, 237, 72, 255);
  #endregion Colors
  
  #region Animation constants
  private const float SHININESS_ACTIVE = 1.0f;
  private const float SHININESS_USED = 0.0f;
  
  private const float ACTIVATION_DURATION = 0.25f;
  
  /// <summary>
  /// One pulse cycle is two 0.7 s waits, 1.4 s in all, with each fade filling one wait.
  /// </summary>
  private const float ACTIVITYANIMATION_HALF_PERIOD = 0.7f;
  #endregion Animation constants
  
  #region Fields
  protected bool m_active = false;
  protected bool m_used = false;
  /// <summary>
  /// True from the start of an activation change until its timer fires; the Active setter ignores
  /// requests meanwhile.
  /// </summary>
  protected bool m_activeStateInProcess = false;
  
  private Material m_textMaterial = null;
  private Actions.Action m_activityAction = null;
  #endregion Fields
  
  #region Sounds
  public static string s_activationSound = string.Empty;
  #endregion Sounds
  
  #region Events
  public event System.Action<MgCalculationsOperrand> OnActivate;
  public event System.Action<MgCalculationsOperrand> OnMouseClick;
  #endregion Events
  
  #region Unity events
  public virtual void Awake() {
    Locked = false;
    
    if (m_layerSelf == null) {
      m_layerSelf = GetComponent<Sprite>();
    }
    
    m_layerSelf.onMouseClick += ((resp) => {
      if (!Locked && OnMouseClick != null) {
        OnMouseClick(this);
      }
    });
    
    // создается объект с текстом - для числа
    GameObject text = new GameObject("text");
    text.transform.parent = transform;
    text.transform.localPosition = Vector3.back;
    TextMesh textMesh = text.AddComponent<TextMesh>();
    textMesh.font = (Font)Resources.Load("gui/font/book_antiqua");
    textMesh.anchor = TextAnchor.MiddleCenter;
    textMesh.characterSize = 20;
    textMesh.text = m_value.ToString();
    MeshRenderer mr = text.AddComponent<MeshRenderer>();
    mr.castShadows = false;
    mr.receiveShadows = false;
    // A new copy of the font material, so recolouring this tile's text leaves other text that uses
    // the font unchanged.
    mr.sharedMaterial = new Material(textMesh.font.material);
    m_textMaterial = mr.sharedMaterial;
    mr.sharedMaterial.shader = Shader.Find("GUI/Text Shader");
    mr.sharedMaterial.color = new Color(1, 1, 1, 1);
  }
  #endregion Unity events
  
  #region API methods
  public bool Active {
    get {
      return m_active;
    }
    
    set {
      // Если операнд не заблокирован и состояние не в процессе - то смена состояния возможна
      if (!Locked && !m_activeStateInProcess) {
        // если состояние меняется
        if ((!m_active && value) || (m_active && !value)) {
          ChangeActiveState(value);
        }
      }
    }
  }
  
  public bool Used {
    get {
      return m_used;
    }
    
    set {
      // Если операнд не заблокирован - то смена состояния возможна
      if (!Locked) {
        // Если неактивный элемент помечен как использованный
        if (!m_used && value) {
          // Using a tile ends its pulse, sets ignoreMouse, and tints both sprite and text with the
          // used colour.
          StopActivityAnimation();
          m_used = true;
          m_layerSelf.ignoreMouse = true;
          m_layerSelf.material.color = m_colorUsed;
          m_layerSelf.material.SetFloat("_Shininess", SHININESS_ACTIVE);
          m_textMaterial.color = m_colorUsed;
        }
        // Если использованный стал неиспользованным
        else if (m_used && !value) {
          m_used = false;
          m_layerSelf.ignoreMouse = false;
          m_layerSelf.material.color = Color.white;
          m_textMaterial.color = Color.white;
        }
      }
    }
  }
  
  public int Value {
    get {
      return m_value;
    }
  }
  #endregion API methods
  
  #region Internals
  private void ChangeActiveState(bool value) {
    if (value) {
      // A new activation clears any pending deactivation left from a failed calculation, and the
      // tile ignores the mouse while active.
      NeedToDeactivate = false;
      m_layerSelf.ignoreMouse = true;
      AudioSystem.PlaySound(s_activationSound);
    }
    else {
      StopActivityAnimation();
    }

    // Set before the animations start, so the Active setter refuses new changes for
    // ACTIVATION_DURATION.
    m_activeStateInProcess = true;
    m_active = value;
    
    // анимация активации элемента
    m_layerSelf.RunAction(Actions.IlluminateTo.Create(ACTIVATION_DURATION, value ? SHININESS_ACTIVE : SHININESS_USED));
    m_layerSelf.RunAction(Actions.TintTo.Create(ACTIVATION_DURATION, value ? m_colorActive : Color.white));
    
    // по завершению анимации деактивации необходимо разблокировать возможность нажатия на спрайт
    AddTimer(ACTIVATION_DURATION, (t) => {
      if (!value) {
        m_layerSelf.ignoreMouse = false;
      }
      else {
        RunActivityAnimation();
        if (OnActivate != null) {
          OnActivate(this);
        }
      }

      m_activeStateInProcess = false;

      if (NeedToDeactivate) {
        Active = false;
      }
    });
  }
  #endregion Internals
  
  #region API methods
  public bool Locked {
    get;
    set;
  }
  
  /// <summary>
  /// Set by a failed calculation, so a tile still mid-activation drops back to inactive as soon as
  /// its transition ends.
  /// </summary>
  public bool NeedToDeactivate {
    get;
    set;
  }
  
  protected void RunActivityAnimation() {
    // Each cycle fades to white and low shininess, waits, then fades back to the active colour and
    // full shininess, repeating until StopActivityAnimation.
    if (Active) {
      m_activityAction = m_layerSelf.RunAction(Actions.Cyclic.Create(Actions.Sequence.Create(

        Actions.CallFunc.Create(() => {
          m_layerSelf.RunAction(Actions.IlluminateTo.Create(ACTIVITYANIMATION_HALF_PERIOD, SHININESS_USED));
          m_layerSelf.RunAction(Actions.TintTo.Create(ACTIVITYANIMATION_HALF_PERIOD, Color.white));
        }),
        Actions.Nop.Create(ACTIVITYANIMATION_HALF_PERIOD),
        Actions.CallFunc.Create(() => {
          m_layerSelf.RunAction(Actions.IlluminateTo.Create(ACTIVITYANIMATION_HALF_PERIOD, SHININESS_ACTIVE));
          m_layerSelf.RunAction(Actions.TintTo.Create(ACTIVITYANIMATION_HALF_PERIOD, m_colorActive));
        }),
        Actions.Nop.Create(ACTIVITYANIMATION_HALF_PERIOD)
        )));
    }
  }
  
  protected void StopActivityAnimation() {
    // Removes every action of these types on the sprite, so it also cuts short any activation tint
    // still running, not just the pulse.
    if (m_activityAction != null) {
      m_layerSelf.actionManager.RemoveAllActionByType<Actions.IlluminateTo>();
      m_layerSelf.actionManager.RemoveAllActionByType<Actions.TintTo>();
      m_layerSelf.actionManager.RemoveAllActionByType<Actions.CallFunc>();
      m_layerSelf.actionManager.RemoveAllActionByType<Actions.Sequence>();
      m_layerSelf.actionManager.RemoveAllActionByType<Actions.Cyclic>();
    }
  }
  #endregion Internals
}
