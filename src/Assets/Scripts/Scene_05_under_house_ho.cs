/*
 * Runs a dressing-room hidden-object scene in which clicking four zones (beet bag, coal bag,
 * basket, barrel) plays each opening animation once and makes the matching DressingItem
 * collectable, while dragging the knife and shovel layers onto zones produces the fur and coal
 * items. Awake puts layers and items in their initial state, and Start wires every task and
 * reapplies results already recorded in GameState, so a revisit skips animations and sounds. While
 * an animation plays, the shared m_inputBlocker is shown and then hidden in that animation's
 * onFinish. DoUpdate gates the barrel zone and fish item each frame, and GlobalHintCandidate
 * points at the shovel, then the knife.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Scene_05_under_house_ho
  :
  DressingScene
{
  /// <summary>
  /// GameState keys: each is set the first time its action happens and read in Start, DoUpdate or
  /// the hint, so results survive leaving and re-entering the scene.
  /// </summary>
  public const string GS_BAGS_OPENED_BEET       = "05_ho_bags_opened_beet";
  public const string GS_BAGS_OPENED_COAL       = "05_ho_bags_opened_coal";
  public const string GS_BASKET_OPENED          = "05_ho_basket_opened";
  public const string GS_BARREL_OPENED          = "05_ho_barrel_opened";
  public const string GS_FUR_CREATED            = "05_ho_fur_created";
  public const string GS_COAL_CREATED           = "05_ho_coal_created";

  [SerializeField] private ActiveZone m_zoneCoalTip;
  [SerializeField] private ActiveZone m_zoneGetCoal; //!< Зона для получения угля
  [SerializeField] private ActiveZone m_zoneOpenBagBeets; //!< Зона открытия мешка со свеклой
  [SerializeField] private ActiveZone m_zoneOpenBarrel;
  [SerializeField] private ActiveZone m_zoneOpenBasket;
  [SerializeField] private ActiveZone m_zoneOpenBagCoal; //!< Зона открытия мешка с углем
  [SerializeField] private ActiveZone m_zoneTakeFur; //!< Зона для получения меха

  [SerializeField] private CompositionSequence m_animBagBeets;    //!< Анимация открытого мешка со свеклой (возможно, без корня)
  [SerializeField] private CompositionSequence m_animBagCoal;     //!< Анимация открытого мешка с углем
  [SerializeField] private CompositionSequence m_animBarrelOpening;  
  [SerializeField] private CompositionSequence m_animBasketOpening; //!< Анимация открытия корзинки (возможно без пера)
  [SerializeField] private CompositionSequence m_animFurCut;     //!< Анимация отрезания меха
  [SerializeField] private CompositionSequence m_animIdle;       //!< Анимация покачивания (дым из трубы)
  [SerializeField] private CompositionSequence m_animSpider;     //!< Анимация паука

  [SerializeField] private Sprite m_layerBlade;   //!< Слой с ножом
  [SerializeField] private Sprite m_layerShowel;  //!< Слой с совочком
  [SerializeField] private CompositionElement m_layerBeetRoot; //!< Корень свеклы в мешке
  [SerializeField] private Sprite m_fur;

  [SerializeField] private DressingItem m_itemCoat;
  [SerializeField] private DressingItem m_itemCoal; //!< Деталь с углём
  [SerializeField] private DressingItem m_itemBeat; //!< Деталь со свеклой (возможно в комплекте с корнем свеклы)
  [SerializeField] private DressingItem m_itemFish;
  [SerializeField] private DressingItem m_itemFur; //!< Деталь с мехом

  public  Scene_05_under_house_ho() {}

  public override void Awake()
  {
    base.Awake();
    m_returnLocationID = "05_under_house";

    // волшебная строчка, чтоб все слои стали в начальное положаение.
    m_animBagBeets.Play();
    m_animBagBeets.Stop();
    m_animBagCoal.Play();
    m_animBagCoal.Stop();
    m_animBarrelOpening.Stop();
    m_animBasketOpening.Stop();
    m_animFurCut.Stop();
    m_animIdle.Play();

    PlayRandomAnimation(m_animSpider, string.Empty, 0, 10, 5);

    // The fur and coal items appear only after their drag actions succeed; the barrel zone's
    // visibility is then driven every frame by DoUpdate.
    m_itemFur.Hide();
    m_zoneOpenBarrel.Hide();
    m_zoneGetCoal.Hide();
    m_itemCoal.Hide();
  }

  public override void Start()
  {
    base.Start();
    ShowTipOnClick(m_zoneCoalTip, "05_ho_click_on_opened_coal_bag");

    AddTutorial(); // Добавляем в Start, чтобы другие сцены успели наложить свои компоненты.

#region Открытие мешка со свеклой
    // The first time, the beet item becomes Ready and the root layer hides only in onFinish, after
    // the animation. On a revisit (task.complete) the same end state is applied at once, with no
    // sound.
    AddTriggerTask(m_zoneOpenBagBeets, task => {
      m_zoneOpenBagBeets.Hide();

      if (task.complete == false)
      {
        GameState.Set(GS_BAGS_OPENED_BEET);

        // Blocks other clicks while the opening animation runs; the onFinish handler below is what
        // removes the blocker.
        m_inputBlocker.Show();

        PlayAnimWithSound(m_animBagBeets, "05/05_zoom_ho_4").onFinish += (CompositionSequence anim) => {
          m_itemBeat.Ready = true;
          m_layerBeetRoot.Hide();
          m_inputBlocker.Hide();
        };
      }
      else
      {
        m_itemBeat.Ready = true;
        m_layerBeetRoot.Hide();
        m_animBagBeets.Rewind(true);
      }
    }, Cursor.Type.HandAnimated
    );
#endregion

#region Открытие мешка с углём
    // No item becomes Ready here: opening the bag only records GS_BAGS_OPENED_COAL, which the
    // shovel drop checks before coal can be scooped.
    AddTriggerTask(m_zoneOpenBagCoal, task => {
      m_zoneOpenBagCoal.Hide();
      if (task.complete ==  false)
      {
        GameState.Set(GS_BAGS_OPENED_COAL);
        m_inputBlocker.Show();
        PlayAnimWithSound(m_animBagCoal, "05/05_zoom_ho_3").onFinish += (CompositionSequence anim) => { m_inputBlocker.Hide(); };
        m_itemCoal.Hide();
      }
      else
      {
        m_animBagCoal.Rewind(true);
      }
    }, Cursor.Type.HandAnimated
    );
#endregion

#region открытие корзинки (м.б. с пером)
    AddTriggerTask(m_zoneOpenBasket, task => {
      m_zoneOpenBasket.Hide();
      if (task.complete == false)
      {
        GameState.Set(GS_BASKET_OPENED);
        m_inputBlocker.Show();
        // The coat is made fully opaque, shown and made Ready only after the basket animation
        // ends; the revisit branch does the same immediately.
        PlayAnimWithSound(m_animBasketOpening, "05/05_zoom_ho_5").onFinish += (CompositionSequence anim) => {
          m_inputBlocker.Hide();
          m_itemCoat.opacity = 1;
          m_itemCoat.Show();
          m_itemCoat.Ready = true;
        };
      }
      else
      {
        m_animBasketOpening.Rewind(false);
        m_animBasketOpening.Rewind(true);
        m_itemCoat.opacity = 1;
        m_itemCoat.Ready = true;
        m_itemCoat.Show();
      }
    }, Cursor.Type.HandAnimated
    );
#endregion

    // This zone is hidden in Awake and shown only through DoUpdate while BarrelCanBeOpened holds;
    // opening makes the fish item Ready.
    AddTriggerTask(m_zoneOpenBarrel, task => {
      m_zoneOpenBarrel.Hide();
      if (task.complete == false)
      {
        GameState.Set(GS_BARREL_OPENED);
        m_inputBlocker.Show();
        PlayAnimWithSound(m_animBarrelOpening, "05/05_zoom_ho_1").onFinish += (CompositionSequence anim) => {
          m_itemFish.Ready = true;
          m_inputBlocker.Hide();
        };
      }
      else
      {
        m_itemFish.Ready = true;
        m_animBarrelOpening.Rewind(false);
        m_animBarrelOpening.Rewind(true);
      }
    }, Cursor.Type.HandAnimated
    );


#region Для устранения требования двух кликов.
    // A single drag of the knife does the cut. The drop callback returns true only when the
    // release hit-tests inside the fur zone, which consumes the knife. GS_FUR_CREATED is set right
    // away, before the cut animation ends.
    if (!GameState.Has(GS_FUR_CREATED)) {
      m_layerBlade.onMouseDown = (MouseResponder handle) => {
        DragItem(m_layerBlade, (Vector2 mp) => {
          App.OverrideCursor(null);

          if (App.HitTestItem(m_zoneTakeFur.GetComponent<Collider>()))
          {
            m_layerBlade.Hide();

            PlayAnimWithSound(m_animFurCut, "05/05_zoom_ho_2").onFinish += (CompositionSequence anim) => {
              m_fur.Hide();
              m_itemFur.Ready = true;
              m_itemFur.ignoreMouse = false;
              m_itemFur.Show();
            };
            m_zoneTakeFur.Hide();
            GameState.Set(GS_FUR_CREATED);
            return true;
          }

          return false;
        });
      };
    } else {
      m_animFurCut.Rewind(false);
      m_animFurCut.Rewind(true);
      m_fur.Hide();
      m_itemFur.Ready = true;
      Debug.Log("item_fur");
      // A revisit still shows the fur item, but it ignores the mouse if
      // DressingItem.IsAlreadyFound reports it already found in this scene.
      m_itemFur.ignoreMouse = DressingItem.IsAlreadyFound(this.name, "fur");
      m_itemFur.Show();
      m_zoneTakeFur.Hide();
      m_layerBlade.Hide();
    }

    // Attraction stars mark both the shovel and the coal zone until coal is created.
    if (!GameState.Has(GS_COAL_CREATED)) {
      AddAttractionStar(m_zoneGetCoal);
      m_layerShowel.Show();
      AddAttractionStar(m_layerShowel);
      m_layerShowel.onMouseDown = (MouseResponder handle) => {

        DragItem(m_layerShowel, (Vector2 mp) => {
          // This check comes first, so until the coal bag is opened every drop returns false
          // without clearing the cursor override or hit-testing the zone.
          if (!GameState.Has(GS_BAGS_OPENED_COAL)) return false;
          App.OverrideCursor(null);
          if (App.HitTestItem(m_zoneGetCoal.GetComponent<Collider>()))
          {
            m_zoneCoalTip.Hide();
            m_itemCoal.Ready = true;
            m_itemCoal.ignoreMouse = false;
            m_itemCoal.Show();
            m_layerShowel.Hide();
            m_zoneGetCoal.Hide();
            PlaySound("05/05_zoom_ho");
            GameState.Set(GS_COAL_CREATED);
            return true;
          }

          return false;
        });
      };
    } else {
      m_itemCoal.Ready = true;
      // Same revisit rule as the fur: the coal item shows but ignores the mouse once it has been
      // found.
      m_itemCoal.ignoreMouse = DressingItem.IsAlreadyFound(this.name, "coal");
      m_itemCoal.Show();

      m_zoneGetCoal.Hide();
      m_layerShowel.Hide();
      m_zoneCoalTip.Hide();
    }
#endregion

    // These tips are registered after the branches above, so they attach even when the zones were
    // already hidden.
    ShowTipOnClick(m_zoneGetCoal, "05_ho_click_on_coal");
    ShowTipOnClick(m_zoneTakeFur, "05_ho_click_on_fur");
  }

  /// <summary>
  /// The fish item ignores the mouse until the barrel is opened. Once it has been found, its
  /// ignoreMouse is no longer touched here.
  /// </summary>
  public override void DoUpdate(float timeDelta) {
    m_zoneOpenBarrel.visible = BarrelCanBeOpened;
    if (!DressingItem.IsAlreadyFound(this.name, "fish")) {
      m_itemFish.ignoreMouse = !GameState.Has(GS_BARREL_OPENED);
    }
    base.DoUpdate(timeDelta);
  }

  /// <summary>
  /// True only while the barrel is unopened and glue, needle and cape_button_1 have all been found
  /// in this scene. For example, with glue and needle found but not the button, it is false and the
  /// zone stays hidden.
  /// </summary>
  public bool BarrelCanBeOpened {
    get {
      return (!GameState.Has(GS_BARREL_OPENED) &&
              DressingItem.IsAlreadyFound(this.name, "glue") &&
              DressingItem.IsAlreadyFound(this.name, "needle") &&
              DressingItem.IsAlreadyFound(this.name, "cape_button_1")
              ) ;
    }
  }

  /// <summary>
  /// Returns early if the tutorial is complete or there is no IngamePanel. Otherwise it registers
  /// step 18, whose only action object is the input blocker: the blocker is shown when the step
  /// starts, a click on it calls OnElementAction, and it hides when the step finishes.
  /// </summary>
  private void AddTutorial() {
    if (Tutorial2.isComplete) return;

    Tutorial2 tutorial = Tutorial2.instance;

    if (IngamePanel.instance == null) return; // if exists different scene hierarchy

    tutorial.availablesResponders.Add(IngamePanel.instance.menuButton);

    var stepCoatIsCut = new Tutorial2Step() {
      number = 18,
      actionText = "05_ho_action",
      text = "05_ho",
      position = new Vector2(837, 672),
      scene = this
    };

    stepCoatIsCut.arrows = new List<Vector2>() { new Vector2(960, 100) };
    stepCoatIsCut.availableObjects = new HashSet<Tutorial2Step.TutorialActionObject>() {
      new Tutorial2Step.TutorialActionObject {
        alredyUsed = false,
        displayAction = Tutorial2Step.DisplayAction.None,
        stepAction = Tutorial2Step.StepAction.None,
        element = m_inputBlocker // This element need for close tutorial and process step action.
      } };

    stepCoatIsCut.onStart += (Tutorial2Step step) => {
      m_inputBlocker.Show();
    };
    stepCoatIsCut.onFinish += (Tutorial2Step step) => {
      m_inputBlocker.Hide();
    };
    m_inputBlocker.onMouseClick += stepCoatIsCut.OnElementAction;

    tutorial.RegisterTutorialStep(stepCoatIsCut);
    tutorial.Start(this);
  }

  /// <summary>
  /// Base hints take precedence. After that, the shovel is the target until coal is created, then
  /// the knife until fur is created, and otherwise null. For example, with coal created but no fur,
  /// the hint is the knife's position.
  /// </summary>
  public override Vector2? GlobalHintCandidate() {
    Vector2? candidate = base.GlobalHintCandidate(); 
    if (candidate == null) { 
      if (!GameState.Has(GS_COAL_CREATED)) {
        candidate = m_layerShowel.globalPos;
      } else if (!GameState.Has(GS_FUR_CREATED)) {
        candidate = m_layerBlade.globalPos;
      }
    }
    return candidate;
  }

}
