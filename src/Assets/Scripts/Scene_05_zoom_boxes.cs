/*
 * Shows a zoom over the boxes with looping idle, light and stream animations and a looping sound.
 * Applying 05_rope_hook throws and pulls, which awards a piece of the two-piece 05_bull_head tool;
 * GS_TOOL_05_BULL_HEAD prevents the piece from being awarded twice.
 */
using UnityEngine;

public class Scene_05_zoom_boxes
  :
  ZoomSceneWide
{
  public const string GS_TOOL_05_BULL_HEAD       = "05_zoom_boxes_get_tool_05_bull_head";
  private const string MOVIE_CORPSE = "05_corpse";
  private const float MOVIE_DURATION_CORPSE = 4;

  [SerializeField] private ActiveZone m_zoneApplyHook;

  [SerializeField] private CompositionSequence m_animIdle;
  [SerializeField] private CompositionSequence m_animLightIdle;
  [SerializeField] private CompositionSequence m_animPull;
  [SerializeField] private CompositionSequence m_animStreamIdle;
  [SerializeField] private CompositionSequence m_animThrow;
  [SerializeField] private CompositionSequence m_animWave;

  [SerializeField] private Sprite m_layerBullHeadFar24;

  public override void Awake() {
    base.Awake();
    m_animIdle.ShowAndPlay();
    m_animLightIdle.ShowAndPlay();
    m_animPull.StopAndHide();
    m_animStreamIdle.ShowAndPlay();
    m_animThrow.Stop();
    m_animWave.StopAndHide();
  }


  public override void Start() {
    base.Start();
    PlaySound("05/05_zoom_05", true);
    // The first time, the handlers chain: the throw's onFinish hides it and starts pull, wave and
    // a second sound, and the pull's onFinish stops that sound and awards the piece. isNeededVisit
    // stays true until the award.
    AddApplyToolTask("05_rope_hook", m_zoneApplyHook, task => {
      m_zoneApplyHook.Hide();
      if (task.complete == false) {
        isNeededVisit = true;
        m_animThrow.onFinish += (CompositionSequence anim) => {
          anim.Hide();
          m_animPull.onFinish += (CompositionSequence animPull) => {
            StopSound("05/05_zoom_05_2");
            AddBullHeadTool();
          };
          m_animPull.ShowAndPlay();
          m_animWave.ShowAndPlay();
          PlaySound("05/05_zoom_05_2", false);
        };
        m_animThrow.ShowAndPlay();
        PlaySound("05/05_zoom_05_1", false);
      } else {
        m_animThrow.Hide();
        m_animPull.Show();
        m_animPull.Rewind(false);
        m_animPull.Rewind(true);
        m_animWave.Destroy();
        m_layerBullHeadFar24.Hide();
        // A revisit shows the pulled state and awards the piece only if the flag is missing, for
        // example when the scene was left before the pull finished.
        if ( !GameState.Has(GS_TOOL_05_BULL_HEAD) ) {
          AddBullHeadTool();
        }
      }
    }
    , "05_zoom_boxes_hook_applying_zone"
    , false );
  }

  /// <summary>
  /// If 05_bull_head already exists, its piecesFound rises by one (from 1 to 2, for example).
  /// Otherwise it is created with pieces 2 and piecesFound 1. Closing the found screen disables the
  /// zoom.
  /// </summary>
  private void AddBullHeadTool() {
    m_layerBullHeadFar24.Hide();
    Tool bullHeadTool = Tools.Get("05_bull_head");
    if (bullHeadTool != null) {
      ++bullHeadTool.piecesFound;
    } else {
      bullHeadTool = Tools.Add("05_bull_head");
      bullHeadTool.pieces = 2;
      bullHeadTool.piecesFound = 1;
    }
    ToolFoundScreen.Show(bullHeadTool, (ToolFoundScreen tfs) => {
      DisableAt(DisablingTime);
    } );
    isNeededVisit = false; //!< Опуcкаем Тула 05_bull_head
    GameState.Set(GS_TOOL_05_BULL_HEAD, true);
  }

  protected override void FirstVisit(Scene obj) {
    base.FirstVisit(obj);
  }
}
