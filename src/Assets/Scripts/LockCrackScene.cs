using System;
using UnityEngine;

/// <summary>
/// A minigame scene where you have to crack the lock. 
/// Apply the jimmy to the lock, then tilt the "stick", which will cause the circles inside the lock to move.
/// </summary>
public class LockCrackScene : MinigameScene, ILockCrackScene
{
    public const float HAND_ANIMATED_CURSOR_RADIUS = 70f;

	[SerializeField]
	private mg_lc_circles[] m_layerCircles= null; //Root reference to the circles that we rotate.

	[SerializeField]
	private mg_lc_stick m_modelStick = null; //The "stick" is the object the player turns.
	[SerializeField]
	private ActiveZone m_zoneApplyJimmy = null; //ApplyJimmy collider.

	[SerializeField]
	private ColorPlane m_planeFade = null; //Plane that closes the scene when clicked.

    [SerializeField]
    private Sprite m_layerPassKey = null;

	[SerializeField]
	private GameObject otherEnd = null;

	/// <summary>
	/// Maximum tilt angle of the stick, in degrees.
	/// </summary>
	[SerializeField]
	int m_winAngleDiapazone = 50;

    /// <summary>
    /// Position of the stick while dragging.
    /// </summary>
	protected Vector2 m_dragPos;
	protected Vector2 m_axis;
	protected Vector2 m_oldPos;
	protected Vector2 m_angles;
	protected float m_oldAngle;
	protected float m_ang;
	protected bool m_isDrag; //Drag to "twist" the jimmy.
	protected bool m_isWin;
	protected bool m_isReady; //True if you have applied the jimmy, and are able to start playing.
	protected Vector2 m_xAngleBounderies = new Vector2(-160.0f,160.0f);
	protected Vector2 m_yAngleBounderies = new Vector2(-160.0f,160.0f);

	public event Action<LockCrackScene> OnClose;


    /// <summary>
    /// Accessors
    /// </summary>

	private float m_lengthStick
	{
		get
		{
			return (m_modelStick.transform.position-otherEnd.transform.position).magnitude;
		}
	}

    /// <summary>
    /// Circle and Stick accessors (to access the provided roots).
    /// </summary>
    public mg_lc_circles[] Circles { get { return m_layerCircles; } }   //Array.
    public mg_lc_stick Stick { get { return m_modelStick; } }

    /// <summary>
    /// ColorPlane that closes the scene when clicked.
    /// </summary>
    public ColorPlane CloseZone { get { return m_planeFade; } }
    public Sprite PassKey { get{ return m_layerPassKey; } }
    protected ActiveZone ApplyJimmyZone { get { return m_zoneApplyJimmy; } }


    /// <summary>
    /// Simply pass to base {@link MinigameScene#Start()} then setup the lock crack scene.
    /// </summary>
    override public void Start()
    {
        // MinigameScene.Start overwrites Profiles.current.lastLevel with this scene's name. The
        // previous value is saved here and restored afterwards, unless there was no profile or the
        // value was empty.
        string levelName = string.Empty;
        if (Profiles.current != null)
        {
            levelName = Profiles.current.lastLevel;
        }
        base.Start();
        if (levelName != string.Empty)
        {
            Profiles.current.lastLevel = levelName;
        }

        UpdateMusicAtmosplere();

        GenericPanel<InventoryPanel>.Show();
        GenericPanel<MinigamePanel>.Hide();

        CloseZone.onMouseClick += Close;

        // Runs when the jimmy is applied. The insert sound plays only if the task was not already
        // complete, and the active tool is dropped before the inventory hides.
        AddApplyToolTask("03_pick", ApplyJimmyZone, (Task task) => {
            isNeededVisit = true;
            if (!task.complete)
            {
                PlaySound("common/mg_lock_insert_jimmy");
            }
            m_isReady = true;

            m_zoneApplyJimmy.Hide();
            m_modelStick.Show();

            if (m_layerPassKey != null)
            {
                m_layerPassKey.Show();
            }

            if (GenericPanel<InventoryPanel>.instance.activeTool != null)
            {
                GenericPanel<InventoryPanel>.instance.DropActiveTool();
            }
            GenericPanel<InventoryPanel>.Hide();
            GenericPanel<MinigamePanel>.Show();
        }, "04_mg_lock_crack_tip");


		NotificationCenter.Post("MGLockStarted", this, null);
        IngamePanel.OnBackAction = () =>
        {
            Close(CloseZone);
        };
    }

    /// <summary>
    /// Hides the stick and the pass key until the jimmy is applied.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        m_modelStick.Hide();

        if (m_layerPassKey != null)
        {
            m_layerPassKey.Hide();
        }

        z = -1001f;
    }

    /// <summary>
    /// Primary update which implements player click drag functionality on the stick.
    /// </summary>
    override public void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);

        // The stick is hidden every frame while an object named info_window exists, and shown
        // again only once m_isReady.
        if(GameObject.Find("info_window"))
        {
            m_modelStick.Hide();
        }
        else if(m_isReady)
        {
            m_modelStick.Show();
        }


        if(Input.GetMouseButtonDown(0)&&m_isReady)
        {
            m_dragPos = Stick.transform.position;
            m_axis = new Vector2(App.mousePosition.x,App.mousePosition.y) - m_dragPos;
            m_oldPos = m_axis;
            // This is the unsigned angle from up, 0 to 180. The stick's z angle is added, the sign
            // is flipped when the press is right of the stick, and one 360 wrap is applied.
            m_oldAngle = Vector2.Angle(m_axis, new Vector2(0,1));
            if(App.mousePosition.x>m_dragPos.x)
                m_oldAngle += Stick.angles.z;
            else
                m_oldAngle += Stick.angles.z*(-1.0f);
            if(App.mousePosition.x>m_dragPos.x)
                m_oldAngle *= -1.0f;
            if(m_oldAngle > 360.0f)
                m_oldAngle = m_oldAngle-360.0f;
            m_isDrag = true;
        }
        if(Input.GetMouseButton(0)&&m_isDrag&&m_isReady)
        {
			if(!m_isWin)
				App.PushCursor(Cursor.Type.Hand);

            m_dragPos = Stick.transform.position;
            m_axis = new Vector2(App.mousePosition.x,App.mousePosition.y) - m_dragPos;
            m_ang = Vector2.Angle(m_axis, new Vector2(0,1));
            float pointDist = (App.mousePosition2D - (Vector2)(m_modelStick.transform.position)).magnitude;
            // Capping at the stick length minus 10 keeps the Asin argument below 1. Example:
            // length 100 with the cursor 150 away gives asin(0.9), about 64 degrees, which is
            // later limited to m_winAngleDiapazone.
            if(pointDist > (m_lengthStick-10.0f))
                pointDist = m_lengthStick-10.0f;
            float angl = Mathf.Asin((pointDist)/m_lengthStick);
            float ccl = Vector2.Angle((App.mousePosition2D - (Vector2)(m_modelStick.transform.position)), new Vector2(0,1));
            Vector3 axes;
            // Right of the stick, ccl becomes 180 minus ccl and the base axis flips to -x,
            // mirroring the left-side tilt.
            if(App.mousePosition2D.x > m_modelStick.transform.position.x)
            {
                ccl = 360.0f-ccl-180.0f;
                axes = MG_Tools.MG_Tool_Functions.RotateVector3ByZ(new Vector3(-1.0f,0,0), ccl*Mathf.Deg2Rad);
            }
            else
            {
                axes = MG_Tools.MG_Tool_Functions.RotateVector3ByZ(new Vector3(1.0f,0,0), ccl*Mathf.Deg2Rad);
            }
            if((angl*Mathf.Rad2Deg)>m_winAngleDiapazone)
            {
                angl = m_winAngleDiapazone*Mathf.Deg2Rad;
            }
            m_modelStick.transform.rotation = Quaternion.AngleAxis(angl*Mathf.Rad2Deg, axes);
        }
		else if(m_isReady)
			App.PushCursor(Cursor.Type.Default);
        if(m_isReady)
        {
            // Order matters: the first circle always gets true, and each later one gets the
            // previous circle's IsWin as already updated this frame, so reordering the array
            // changes the chain.
            for(int i = 0;i<Circles.Length;++i)
            {
                if(i==0)
                {
                    Circles[i].RandomRotation(m_modelStick.transform.eulerAngles, true);
                }
                else
                {
                    Circles[i].RandomRotation(m_modelStick.transform.eulerAngles, Circles[i-1].IsWin);
                }
            }
        }
        if(!Input.GetMouseButton(0) && m_isReady)
        {
            Vector2 position = new Vector2(otherEnd.transform.position.x, otherEnd.transform.position.y);
            // With the button up and the cursor within HAND_ANIMATED_CURSOR_RADIUS of otherEnd,
            // the animated hand is pushed after this frame's default cursor.
            if(Vector2.Distance(position, App.mousePosition2D) <= HAND_ANIMATED_CURSOR_RADIUS)
            {
                App.PushCursor(Cursor.Type.HandAnimated);
            }
        }
        CheckWin();
	}

    /// <summary>
    /// Add a timer which calls the finish/close callback and pops this scene off the scene stack.
    /// </summary>
    virtual public void Close(MouseResponder closeZone)
    {
		App.PushCursor(Cursor.Type.Default);
        GenericPanel<InventoryPanel>.Show();
        GenericPanel<MinigamePanel>.Hide();
        FadeOut();
        // The half-second delay lets the fade run before OnClose and the pop.
        AddTimer(0.5f, (t) => {
			if(OnClose!=null)
	            OnClose(this);
			if(App.screenStack != null)
				App.screenStack.Pop(this);
		});

    }

	/// <summary>
	/// Implement in overriding class to check if crack is won.
	/// </summary>
	virtual public void CheckWin()
	{
	}

	/// <summary>
	/// Implementation to check whether circle "windows" are at their "winning" positions, which will open the lock, thereby
	/// finishing the minigame.
	/// </summary>
	virtual public bool IsWin()
	{
		// Any circle not at its win position makes this false. An empty Circles array counts as a
		// win.
		for(int i = 0;i<Circles.Length;++i)
		{
			if(!Circles[i].IsWin)
				return false;
		}
		if(!m_isWin)
			PlaySound("04/04_mg_lock_cracked");
		return true;
	}


    /// <summary>
    /// Fade out when covered by another screen, fade in when back on top.
    /// </summary>
    override public void OnResignTop()
    {
        FadeOut();
        base.OnResignTop();
    }
    override public void OnBecameTop()
    {
        FadeIn();
        base.OnBecameTop();
    }


    /** Minigame-Defined Methods **/

    /// <summary>
    /// Marks the minigame complete and closes the scene after a short delay.
    /// </summary>
    override public void OnComplete()
    {
        // This does not call the base, so nothing is reported and ReturnToParentLocation is not
        // called; the scene closes 2 seconds later. Close does not read its argument here, so null
        // is passed.
        SetComplete();
        AddTimer(2.0f, (t) => {
            Close(null);
        });
    }

    /// <summary>
    /// When skipping, show all the "windows" at their winning positions by telling them to go.
    /// </summary>
    override public void OnSkip()
    {
        // The base marks the skip and calls OnComplete, which dispatches to the override above and
        // schedules the close. The circles are then sent to their win positions.
        base.OnSkip();

        foreach (mg_lc_circles m_circle in m_layerCircles)
        {
            m_circle.GoToWin();
        }
    }
}
