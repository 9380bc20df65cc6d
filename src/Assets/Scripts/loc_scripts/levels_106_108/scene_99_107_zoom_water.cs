/*
 * Zoom where a trigger releases a flower piece. The idle loop finishes, the flower-out animation
 * plays, and then AddTool grants a piece of 106_flower and disables the zoom.
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////

public class Scene_107_zoom_water : ZoomSceneTall
{
  public const string GS_FLOWER_FOUND = "107_zoom_water_flower_found";
  [SerializeField] private ActiveZone m_zoneFindFlower;
  [SerializeField] private CompositionSequence m_animFlowerIdle;
  [SerializeField] private CompositionSequence m_animFlowerOut;

  public override void Awake()
  {
    base.Awake();
    PlaySound("107/38_zoom_water_idle", true);
    m_animFlowerOut.StopAndHide();
  }

  public override void Start()
  {
    base.Start();

    AddTriggerTask(m_zoneFindFlower, delegate (Task task) {
      m_zoneFindFlower.Hide();

      if (!task.complete)
      {
        // The zoom stays marked as needing a visit until AddTool clears it.
        isNeededVisit = true;
        // Turning off cyclic lets the idle animation end so its onFinish can chain into the
        // flower-out animation.
        m_animFlowerIdle.cyclic = false;
        m_animFlowerIdle.onFinish += delegate (CompositionSequence idle) {
          idle.Hide();
          PlayAnimWithSound(m_animFlowerOut, "107/38_zoom_water_flower_out", false).onFinish += delegate (CompositionSequence anim)
          {
            AddTool();
          };
        };
      }
      else
      {
        m_animFlowerIdle.Hide();
        m_animFlowerOut.Show();
        m_animFlowerOut.Rewind(true);
        // For a completed task, the piece is granted only if GS_FLOWER_FOUND was never set.
        if(!GameState.Has(GS_FLOWER_FOUND))
          AddTool();
      }
    }, Cursor.Type.HandAnimated);
  }

  private void AddTool()
  {
    // Example: with no 106_flower tool, it is created as 1 of 2 pieces; if it exists with 1 found,
    // piecesFound becomes 2.
    Tool tool = Tools.Get("106_flower");
    if (tool != null)
      tool.piecesFound++;
    else
    {
      tool = Tools.Add("106_flower");
      tool.pieces = 2;
      tool.piecesFound = 1;
    }

    isNeededVisit = false;
    GameState.Set(GS_FLOWER_FOUND);
    ToolFoundScreen.Show(tool, delegate(ToolFoundScreen tfs) {
        DisableAt(DisablingTime);  
    });
  }
}
