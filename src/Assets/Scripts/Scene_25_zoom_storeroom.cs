/*
 * Storeroom close-up scene where a four-button sequence password opens a door. Behind the door a
 * lens and an ocular can be found, and holding both reveals a hatch leading to the tunnel scene.
 * Awake hides the interactive zones and chooses the lock's tip based on whether the flag close-up
 * was visited. Start wires the password events, the door and hatch tasks and the tool searches.
 * Progress lives in the GS_ game-state keys, and the door and hatch handlers branch on
 * task.complete to either play first-time effects or only restore the end state.
 */
using UnityEngine;

public class Scene_25_zoom_storeroom : ZoomSceneTall {
  public const string NAME = "25_zoom_storeroom";
  // состояние сцены
  public const string GS_DOOR_OPENED = "25_zoom_storeroom_open_door_clicked";
  public const string GS_HATCH_OPENED = "25_zoom_storeroom_open_hatch_clicked";

  #region Inspector members
  [SerializeField] private ActiveZone m_zoneOpenDoor;
  [SerializeField] private ActiveZone m_zoneOpenHatch;
  [SerializeField] private ActiveZone m_zoneGoToTunel;
  [SerializeField] private ActiveZone m_zoneFindLens;
  [SerializeField] private ActiveZone m_zoneFindOcular;
  [SerializeField] private ActiveZone m_zonePassword;

  [SerializeField] private CompositionSequence m_animOpenHatch;
  [SerializeField] private CompositionSequence m_animVictory;

  [SerializeField] private Sprite m_layerButton1;
  [SerializeField] private Sprite m_layerButton2;
  [SerializeField] private Sprite m_layerButton3;
  [SerializeField] private Sprite m_layerButton4;
  [SerializeField] private Sprite m_layerCloseDoor;
  [SerializeField] private Sprite m_layerLens;
  [SerializeField] private Sprite m_layerOcular;
  [SerializeField] private Sprite m_layerSign;

  [SerializeField] private SequencePassword m_pass;
  [SerializeField] private SequencePasswordElement m_zoneEnterPassword1;
  [SerializeField] private SequencePasswordElement m_zoneEnterPassword2;
  [SerializeField] private SequencePasswordElement m_zoneEnterPassword3;
  [SerializeField] private SequencePasswordElement m_zoneEnterPassword4;
  #endregion Inspector members

  #region Event handlers
  public override void Awake() {
    base.Awake();
    
    isNeededVisit = true;
    
    // Everything beyond the lock starts hidden; the password, door and hatch handlers and
    // ValidateHatch show zones as progress allows.
    m_zoneOpenDoor.Hide();
    m_zoneOpenHatch.Hide();
    m_zoneGoToTunel.Hide();
    m_zoneFindLens.Hide();
    m_zoneFindOcular.Hide();

    // если была посещена сцена с флагом
    if (GameState.Has("19_zoom_flag_visited")) {
      // Если дверь закрыта
      if (!GameState.Has(GS_DOOR_OPENED)) {
        // выводим подсказку
        m_zonePassword.onMouseClick += (action) => {
          ShowTip("25_storeroom_password_found");
          m_zonePassword.Hide();
        };
      } else {
        m_zonePassword.Hide();
      }
    } else {
      // если нет, то специальная подсказка, и заставляем идти туда
      m_zonePassword.onMouseClick += (action) => {
        ShowTip("25_storeroom_on_lock_click_without_password");
      };
      SetNeedToVisitScene("19_zoom_flag");
    }
    
    m_animOpenHatch.Stop();
    m_animVictory.Stop();
  }
  
  public override void Start() {
    base.Start();
    
    Screen.AddPageToJournal("map/map_25_26");
    
    // Link to the tunnel scene; its zone stays hidden until OpenHatch shows it.
    CreateLevelLink(m_zoneGoToTunel, "26_tunel", true, Cursor.Type.MoveDown);
    
    // если пароль был введен верно
    m_pass.OnFinish += (pass) => {
      // если пароль был введен впервые
      if (!pass.Done) {
        PlayAnimWithSound(m_animVictory, "25/25_zoom_storeroom_victory");
      } else {
        m_animVictory.Rewind(true);
      }
      
      // если дверь не была еще открыта - можно пройти дальше
      if (!GameState.Has(GS_DOOR_OPENED)) {
        m_zoneOpenDoor.Show();
      }
      
      // прячем спрайты кнопок
      m_layerButton1.Hide();
      m_layerButton2.Hide();
      m_layerButton3.Hide();
      m_layerButton4.Hide();
    };

    // вешаем задачи на кнопки и сообщения об ошибки, если нажали неверную кнопку
    {
      // Setting an element hides its zone and button sprite, rewinding progress does the same, and
      // a reset shows both again.
      m_zoneEnterPassword1.OnSetRealtime += (resp) => { PassElementSet(m_layerButton1, resp); };
      m_zoneEnterPassword2.OnSetRealtime += (resp) => { PassElementSet(m_layerButton2, resp); };
      m_zoneEnterPassword3.OnSetRealtime += (resp) => { PassElementSet(m_layerButton3, resp); };
      m_zoneEnterPassword4.OnSetRealtime += (resp) => { PassElementSet(m_layerButton4, resp); };

      m_zoneEnterPassword1.OnProgressRewind += (resp) => { PassElementSet(m_layerButton1, resp); };
      m_zoneEnterPassword2.OnProgressRewind += (resp) => { PassElementSet(m_layerButton2, resp); };
      m_zoneEnterPassword3.OnProgressRewind += (resp) => { PassElementSet(m_layerButton3, resp); };
      m_zoneEnterPassword4.OnProgressRewind += (resp) => { PassElementSet(m_layerButton4, resp); };

      m_zoneEnterPassword1.OnReset += (resp) => { PassElementReset(m_layerButton1, resp); };
      m_zoneEnterPassword2.OnReset += (resp) => { PassElementReset(m_layerButton2, resp); };
      m_zoneEnterPassword3.OnReset += (resp) => { PassElementReset(m_layerButton3, resp); };
      m_zoneEnterPassword4.OnReset += (resp) => { PassElementReset(m_layerButton4, resp); };

      m_zoneEnterPassword1.OnError += PassElementError;
      m_zoneEnterPassword2.OnError += PassElementError;
      m_zoneEnterPassword3.OnError += PassElementError;
      m_zoneEnterPassword4.OnError += PassElementError;
    }
    
    // открытие двери
    {
      AddTriggerTask(m_zoneOpenDoor, (task) => {
        m_zoneOpenDoor.Hide();
        
        // Only the first completion records the door state; the journal page and OpenDoor run on
        // both paths.
        if (!task.complete) {
          GameState.Set(GS_DOOR_OPENED, true);
        }
        
        Screen.AddPageToJournal("map/map_25_26");
        OpenDoor();
      }, Cursor.Type.HandAnimated);
    }
    
    // добавление объектива и окуляра в инвентарь
    AddFindToolTask("25_lens", m_layerLens.gameObject, m_zoneFindLens);
    AddFindToolTask("25_ocular", m_layerOcular.gameObject, m_zoneFindOcular);
    
    // Открытие лаза
    {
      // Checked once here for tools already held; OnToolFoundFinish checks again after each new
      // find.
      ValidateHatch();
      
      AddTriggerTask(m_zoneOpenHatch, (task) => {
        if (!task.complete) {
          // Input stays blocked for the length of the hatch animation and is released, with a tip,
          // when it finishes.
          m_inputBlocker.Show();
          PlayAnimWithSound(m_animOpenHatch, "25/25_zoom_storeroom_open_hatch").onFinish += (anim) => {
            m_inputBlocker.Hide();
            ShowTip("25_storeroom_after_hatch_opened");
          };
          GameState.Set(GS_HATCH_OPENED, true);
        } else {
          m_animOpenHatch.Rewind();
          m_animOpenHatch.Rewind(true);
        }
        
        OpenHatch();
      }, Cursor.Type.HandAnimated);
    }
  }
  #endregion Event handlers

  #region API methods
  /// <summary>
  /// Reveals the lens and ocular find zones, which stay hidden until the door opens.
  /// </summary>
  public void OpenDoor() {
    m_layerCloseDoor.Hide();
    m_layerSign.Hide();
    m_zoneOpenDoor.Hide();
    
    m_zoneFindLens.Show();
    m_zoneFindOcular.Show();
  }
  
  public void ValidateHatch() {
    // The hatch zone is visible only when both the ocular and the lens are held; holding just one
    // keeps it hidden.
    m_zoneOpenHatch.visible = Tools.Have("25_ocular") && Tools.Have("25_lens");
  }
  
  /// <summary>
  /// Replaces the hatch zone with the tunnel link created in Start.
  /// </summary>
  public void OpenHatch() {
    m_zoneOpenHatch.Hide();
    m_zoneGoToTunel.Show();
  }
  #endregion API methods

  #region Overrides
  protected override void OnToolFoundFinish(Tool tool) {
    base.OnToolFoundFinish(tool);
    // если добавили одно приспособление (окуляр ли объектив) для открытия входа в туннель
    // то необходимо удостовериться - вдруг добавили второе
    ValidateHatch();
  }
  #endregion Overrides
  
  #region Callbacks
  private void PassElementSet(Sprite button, MouseResponder resp) {
    (resp as ActiveZone).Hide();
    button.Hide();
  }

  private void PassElementReset(Sprite button, MouseResponder resp) {
    (resp as ActiveZone).Show();
    button.Show();
  }
  #endregion Callbacks

  #region Error Callbacks
  private void PassElementError(MouseResponder resp) {
    SequencePasswordElement el = ((SequencePasswordElement)(resp.GetComponent<SequencePasswordElement>()));
    el.ResetRecursively();
  }
  #endregion Error Callbacks

  #region Custom visit
  protected override void FirstVisit(Scene scene) {
    base.FirstVisit(scene);
    Screen.AddPageToJournal("chapter_03/25_zoom_storeroom_note");
  }
  #endregion Custom visit

  #region Global Hints
  public override Vector2? GlobalHintCandidate() {
    Vector2? arrowPos = base.GlobalHintCandidate();

    // The password hint applies only when the base scene offers none, the door is still shut and
    // the flag close-up was visited; it points at the next expected password element.
    if (arrowPos == null && !GameState.Has(GS_DOOR_OPENED) && GameState.Has("19_zoom_flag_visited")) {
      arrowPos = m_pass.Next.Responder.transform.position;
    }

    return arrowPos;
  }
  #endregion Global Hints
}
