/*
 * Drives a zoomed view of a bag with a rotating combination lock. Applying the crown element tool
 * shows the rock and enables two arrow buttons. Each arrow click turns the lock sprite by 90
 * degrees, and `degree` tracks the total turn. When that total reaches ±180 the lock hides, the
 * opening animation plays and GS_LOCK_OPENED is saved. Opening the lock reveals the snake fang and
 * screwdriver zones, and finding the screwdriver exposes the note; these three tasks form one
 * composite task. The scene closes or disables once the composite is complete, with the note path
 * and GS_NOTE_CLOSED deciding which callback does it.
 */
using System;
using UnityEngine;


public class Scene_09_zoom_bag : ZoomSceneTall
{
    const string BAG_COMPOSITE_TASK = "09_zoom_bag_composite_task";

    public const string GS_LOCK_OPENED = "09_lock_opened";
    public const string GS_NOTE_CLOSED = "09_zoom_bag_note_closed";

    const float rotationTime = 0.3f;

    enum Colors
    {
        green = 0,
        violet = -90,
        red = -180,
        yellow = -270,
    }

    const Colors color = Colors.red;

    [SerializeField]
    ActiveZone m_zoneApplyCrownElement;

    [SerializeField]
    ActiveZone m_zoneTakeScrewdriver;

    [SerializeField]
    ActiveZone m_zoneTakeNote;

    [SerializeField]
    ActiveZone m_zoneTakeSnakeFang;

    [SerializeField]
    CompositionSequence m_animationOpenLock;

    [SerializeField]
    Sprite m_layerLock;

    [SerializeField]
    Sprite m_layerNote;

    [SerializeField]
    Sprite m_layerScrewdriver;

    [SerializeField]
    Sprite m_layerSnakeFang;

    [SerializeField]
    Sprite m_layerRock;

    [SerializeField]
    GameContainer m_lock;

    [SerializeField]
    Button m_layerRightArrow;

    [SerializeField]
    Button m_layerLeftArrow;

    /// <summary>
    /// Total lock rotation in degrees, starting at 0. A left click adds 90 and a right click
    /// subtracts 90, applied only after the rotation animation finishes. Two left clicks (0→90→180)
    /// or two right clicks (0→-90→-180) open the lock, while a left then a right click returns it
    /// to 0.
    /// </summary>
    float degree;

    /// <summary>
    /// Kept so the note's fly-finish handler and OnToolFoundFinish can test whether all three bag
    /// tasks are done.
    /// </summary>
    Task m_compositeTask;





    public override void Awake()
    {
        base.Awake();

        m_layerNote.Hide();
        m_layerSnakeFang.Hide();
        m_layerScrewdriver.Hide();

        m_zoneTakeNote.Hide();
        m_zoneTakeScrewdriver.Hide();
        m_zoneTakeSnakeFang.Hide();

        m_animationOpenLock.Stop();

        m_note.Hide();
        m_note.globalPos += -PositionShift;
        // The arrows stay inert until the crown element is applied in Start.
        m_layerLeftArrow.Disable();
        m_layerRightArrow.Disable();
        m_layerRock.Hide();
    }

    public override void Start()
    {
        base.Start();

        Screen.AddPageToJournal("chapter_01/09_zoom_portret_note");

        AddApplyToolTask("09_crown_element", m_zoneApplyCrownElement, delegate (Task task)
        {
            PlaySound("09/09_zoom_bag_apply_stone");
            m_zoneApplyCrownElement.Hide();
            m_layerLeftArrow.Enable();
            m_layerRightArrow.Enable();
            m_layerRock.Show();
        }, "09_zoom_bag_on_apply_crown_zone", false);

        // The click handlers are attached only while the lock is still closed. Otherwise
        // OnLockOpen puts the scene straight into its opened state, without rotation or animation.
        if(!GameState.Has(GS_LOCK_OPENED))
        {
            m_layerLeftArrow.onMouseClick += leftButtonClick;
            m_layerRightArrow.onMouseClick += rightButtonClick;
        }
        else
        {
           OnLockOpen();
        }
        

        // The composite groups the fang find, the screwdriver find and the note trigger. The
        // screwdriver callback is the only thing that shows the note zone, so the note is
        // reachable only after the screwdriver is found.
        m_compositeTask = MakeCompositeTask(
             BAG_COMPOSITE_TASK,
             AddFindToolTask("09_snakes_teeth", m_layerSnakeFang.gameObject, m_zoneTakeSnakeFang),
             AddFindToolTask("09_screwdriver", m_layerScrewdriver.gameObject, m_zoneTakeScrewdriver, delegate (Task task)
             {
                 m_zoneTakeNote.Show();
             }),
             AddTriggerTask(m_zoneTakeNote, delegate (Task task)
             {
                    m_zoneTakeNote.Hide();
                    m_layerNote.Hide();

                    // The note appears and flies only when task.complete is false. When it is
                    // true, the callback just hides the note zone and the note layer.
                    if (!task.complete)
                    {
                        m_note.Show();
                        m_noteWasVisible = true;

                        m_note.OnFinishFly += delegate()
                        {
                            // After the note finishes flying, the zoom closes and GS_NOTE_CLOSED
                            // is recorded only if every bag task is complete and the note is still
                            // attached to a screen.
                            if (m_compositeTask.complete && m_note.Screen != null)
                            {
                                Close(m_closeZone);
                                GameState.Set(GS_NOTE_CLOSED);

                                if (m_compositeTask.complete)
                                {
                                    DisableAt(DisablingTime);
                                }
                            }
                            
                        };
                    }
                }, Cursor.Type.HandAnimated)
            
            
             );

        // Disables here only if the note was already closed. If it was not, the note's fly-finish
        // handler performs the close and disable instead.
        m_compositeTask.onComplete = delegate(Task task)
        {
            if(GameState.Has(GS_NOTE_CLOSED))
            {
                DisableAt(DisablingTime);
            }
           
        };

        

    }

    /// <summary>
    /// Both arrows are disabled while the lock turns so clicks cannot overlap. They are re-enabled
    /// in the rotation's onFinish, and a new RotationChanger turns the lock from degree to
    /// degree+90 over rotationTime.
    /// </summary>
    void leftButtonClick(MouseResponder mResponder)
    {
        PlaySound("09/09_zoom_bag_clic");
        m_layerLeftArrow.Disable();
        m_layerRightArrow.Disable();
        m_layerLock.gameObject.AddComponent<RotationChanger>().Change(Vector3.forward, degree, degree + 90f, 0, rotationTime, ChangeType.StartToEnd).onFinish = delegate ()
        {
            m_layerRightArrow.Enable();
            m_layerLeftArrow.Enable();
            degree += 90f;
            // Negating degree makes this true when degree is 180, which happens after two net left
            // turns. The lock-opened flag is set at once, before the open animation ends.
            if ((int)-degree == -180)
            {
                m_lock.Hide();
               PlayAnimWithSound(m_animationOpenLock, "09/09_zoom_03").onFinish = delegate(CompositionSequence finish)
                {
                    OnLockOpen();
                };
                GameState.Set(GS_LOCK_OPENED,true);
            }
        };
    }
    /// <summary>
    /// Mirrors leftButtonClick with a -90 turn. Here the open animation is started with Play and a
    /// separately assigned onFinish, not with PlayAnimWithSound.
    /// </summary>
    void rightButtonClick(MouseResponder mResponder)
    {
        PlaySound("09/09_zoom_bag_clic");
        m_layerLeftArrow.Disable();
        m_layerRightArrow.Disable();
        m_layerLock.gameObject.AddComponent<RotationChanger>().Change(Vector3.forward, degree, degree - 90f, 0, rotationTime, ChangeType.StartToEnd).onFinish = delegate ()
        {
            m_layerRightArrow.Enable();
            m_layerLeftArrow.Enable();
            degree -= 90f;
            if ((int)degree == -180)
            {
                m_lock.Hide();
                m_animationOpenLock.Play();
                m_animationOpenLock.onFinish = delegate (CompositionSequence finish)
                {
                    OnLockOpen();
                 };
                GameState.Set(GS_LOCK_OPENED,true);
            }
        };
    }

    /// <summary>
    /// Shared by the restore path in Start and the end of the open animation. It hides the lock,
    /// applies the same Rewind(false)/Rewind(true) pair used for finished animations, and shows the
    /// two tool zones.
    /// </summary>
    void OnLockOpen()
    {
        m_lock.Hide();
        m_animationOpenLock.Rewind(false);
        m_animationOpenLock.Rewind(true);
        m_zoneTakeSnakeFang.Show();
        m_zoneTakeScrewdriver.Show();
    }

    protected override void OnToolFoundFinish(Tool tool)
    {
        base.OnToolFoundFinish(tool);

        // Closes the zoom after a tool pickup only once the whole composite task is complete.
        if (m_compositeTask.complete)
        {
            CloseAt(DisablingTime);
        }
    }

    public override Nullable<Vector2> GlobalHintCandidate()
    {
        Nullable<Vector2> result = base.GlobalHintCandidate();
        // If the base class offers no hint, the right arrow is suggested, but only while it is
        // both enabled and visible.
        if (!result.HasValue)
        {
            if (m_layerRightArrow.enabled && m_layerRightArrow.visible)
            {
                result = m_layerRightArrow.globalPos;
            } 
        }
        return result;
    }
}
