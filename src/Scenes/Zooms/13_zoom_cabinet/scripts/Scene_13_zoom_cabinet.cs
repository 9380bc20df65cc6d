/*
 * Runs the cabinet zoom: clicking the door reveals the bucket and cloak zones, and any found tool
 * closes the zoom. The door callback always destroys the idle door sequence. When its task isn't
 * complete, it records GS_DOOR_OPENED and plays the opening with input blocked; otherwise it
 * destroys the opening sequence and shows the zones directly.
 */
using UnityEngine;

public class Scene_13_zoom_cabinet : ZoomSceneTall
{
	[SerializeField] ActiveZone	m_zoneOpenDoor;
	[SerializeField] ActiveZone	m_zoneTakeBucket;
	[SerializeField] ActiveZone	m_zoneTakeCloak;
	[SerializeField] CompositionSequence	m_animationOpenDoor;
	[SerializeField] CompositionSequence	m_animationDoorIdle;
	[SerializeField] Sprite	m_layerBucket;
  public const string GS_DOOR_OPENED = "13_zoom_cabinet_door_opened";

  public override void Awake()
  {
    base.Awake();

    m_animationOpenDoor.StopAndHide();
    m_zoneTakeBucket.Hide();
    m_zoneTakeCloak.Hide();
  }

  public override void Start()
  {
    base.Start();

	PlaySound("13/13_zoom_wardrobe", true);

    AddTriggerTask(m_zoneOpenDoor,
                   delegate (Task task)
                   {																
                     m_zoneOpenDoor.Hide();
                     Destroy(m_animationDoorIdle.gameObject);
                     if (!task.complete)
                     {
                       GameState.Set(GS_DOOR_OPENED, true);
                       m_animationOpenDoor.destroysOnEnd = true;
                       m_inputBlocker.Show();
						 PlayAnimWithSound(m_animationOpenDoor, "13/13_zoom_wardrobe_door_open", false).onFinish += delegate(CompositionSequence finish) { 
							 m_inputBlocker.Hide(); 
						 };						
                       // The zones appear at once, while input stays blocked until the opening
                       // sequence finishes.
                       m_zoneTakeBucket.Show();
                       m_zoneTakeCloak.Show();
                     }
                     else
                     {
                       m_zoneTakeBucket.Show();
                       m_zoneTakeCloak.Show();
                       Destroy(m_animationOpenDoor.gameObject);
                     }
                   },
                   Cursor.Type.HandAnimated);

    AddFindToolTask(
              "13_empty_bucket",
              m_layerBucket.gameObject,
              m_zoneTakeBucket);
  }

  /// <summary>
  /// Closes the zoom for whichever tool is passed, without checking its name.
  /// </summary>
  protected override void OnToolFoundFinish(Tool tool)
  {
    base.OnToolFoundFinish(tool);

    DisableAt(DisablingTime);
  }
}
