/*
 * Runs a lock-picking zoom scene in stages. Applying the spoon tool opens the cover. Applying the
 * stud tool shows the pick and sets m_isReady. After that, DoUpdate turns each mouse drag into a
 * tilt of the pick and passes the tilt angle to the circles in array order. Each circle after the
 * first also receives whether the circle before it is won, so the circles are solved one after
 * another. CheckWin fires once, when every circle reports IsWin: it slides the lock part, records
 * the cracked state and disables the scene.
 */
using UnityEngine;
using Actions;
using MG_Tools;

public class Scene_01_zoom_lock : ZoomSceneWide, ILockCrackScene
{
	/// <summary>
	/// The spoon key is stored permanently when the cover opens. The cracked key is stored as
	/// transient when the lock opens.
	/// </summary>
	public const string GS_SPOON_USED = "01_zoom_lock_spoon_used";
	public const string GS_LOCK_CRACKED = "01_zoom_lock_cracked";

	[SerializeField]
	private mg_lc_circles[] m_circles;
	[SerializeField]
	private mg_lc_stick m_stick;
	[SerializeField]
	private Sprite m_gear;
	[SerializeField]
	private Sprite m_lock_part;
	[SerializeField]
	private GameObject otherEnd;

	// Bounds around lock cover.
	// Can't use GamePlaceholder for it, because there is animation of alphachannel on it.
	[SerializeField]
	private ActiveZone m_zoneApplyRod;
	[SerializeField]
	private ActiveZone m_zoneApplyPin;

	[SerializeField]
	private ActiveZone m_tutorialResponder;

	[SerializeField]
	private CompositionSequence m_animOpenCover;

	/// <summary>
	/// These drag values are recomputed from the pick position and the mouse on the press frame and
	/// on every held frame.
	/// </summary>
	private Vector2 m_dragPos;
	private Vector2 m_axis;
	private float m_oldAngle;
	
	Vector3 m_secondaryStickShakeAxis = Vector3.zero;
	
	private bool m_isDeadCenter;
	private bool m_isDrag;
	/// <summary>
	/// Returns true only when every circle reports IsWin. An empty array also yields true, which
	/// would let CheckWin fire on the first frame.
	/// </summary>
	public bool IsWin(){
		foreach(mg_lc_circles item in Circles){
			if(!item.IsWin){
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// Latch that keeps the body of CheckWin from running more than once.
	/// </summary>
	private bool m_isWin;
	/// <summary>
	/// Set by the stud task. Every input branch in DoUpdate requires it, so dragging does nothing
	/// before the pick is inserted.
	/// </summary>
	private bool m_isReady;

	/// <summary>
	/// Distance from the pick to its other end. DoUpdate divides the mouse distance by it to get a
	/// sine for Asin.
	/// </summary>
	private float m_lengthStick{
		get { 
			return (m_stick.transform.position - otherEnd.transform.position).magnitude;
		}
	}

	/// <summary>
	/// Only the rod zone starts active: the pin zone, the cover animation and the pick stay hidden
	/// until the tool tasks reveal them.
	/// </summary>
	public override void Awake()
	{
		base.Awake();

		m_zoneApplyPin.Hide();
		m_animOpenCover.Stop();
		m_stick.Hide();

		onClose += DoClose;
	}

	public override void Start()
	{
		base.Start();
		foreach(mg_lc_circles item in Circles){
			// When a circle is won, its "shiny" child sprite is shown. Every circle also receives
			// the pick's position through SetParams.
			item.OnCircleWin = (mg_lc_circles curr_circkle) =>{
				curr_circkle.GetChild("shiny").GetComponent<Sprite>().Show();
			};
			item.SetParams(m_stick.transform.position);
		}
		
		m_gear.StopAnimation();

		// The callback runs both on a fresh application and on an already completed task. In the
		// completed case it destroys the cover animation instead of replaying it.
		AddApplyToolTask(
			"01_spoon",
			m_zoneApplyRod,
			task => {
				m_zoneApplyRod.Hide();
				m_zoneApplyPin.Show();

				if (!task.complete){

					Screen.AddPageToJournal("chapter_01/01_zoom_lock_note");
				
					InventoryPanel.instance.DropActiveTool(true, true);
					GameState.Set(GS_SPOON_USED);

					// Input stays blocked until the cover animation's onFinish hides the blocker.
					m_inputBlocker.Show();
					PlayAnimWithSound(
						m_animOpenCover,
						"01/01_zoom_lock",
						isCyclic: false
					).onFinish += (CompositionSequence anim) =>{
						m_inputBlocker.Hide();
					};
					m_animOpenCover.Play();
				}
				else {
					m_animOpenCover.Destroy();
				}
			},
			effectName: "01_lock_click",
			letDropTool: true
		);

		// Reveals the pick and enables dragging. The insert sound plays only on first use.
		AddApplyToolTask(
			"01_stud",
			m_zoneApplyPin,
			task => {
				isNeededVisit = true;
				m_zoneApplyPin.Hide();
				Stick.Show();
				if(!task.complete){
					PlaySound("common/mg_lock_insert_jimmy");
				}
				
				m_isReady = true;
			},
			effectName: "01_after_opening_lock_cover_click"
		);				
		
		// Sets the starting tilt of the pick before any drag.
		Stick.transform.eulerAngles = new Vector3(14.56f, 48.0f, 0.0f);
	}

	private bool isActivated = false;

	// Update is called once per frame
	public override void DoUpdate (float timeDelta)
	{
		base.DoUpdate(timeDelta);
		
		// Swaps the minigame and inventory panels every frame, depending on whether the stud has
		// been used. DoClose restores the inventory panel when the scene closes.
		if(Tools.AlreadyBeenUsed("01_stud")){
			MinigamePanel.Show();
			InventoryPanel.Hide();
			AddTutorialOnce();
		}
		else {
			MinigamePanel.Hide();
			InventoryPanel.Show();
		}

		// Latches on the first click after the pick is ready. Circles are not rotated before that
		// click.
		if(Input.GetMouseButtonDown(0) && m_isReady)
		{
			isActivated = true;
		}

		// On the press frame, m_oldAngle is the angle (0 to 180) between the click vector and up.
		// The pick's z angle is added on the right side and subtracted on the left. The sum is
		// negated on the right side and reduced by 360 when it exceeds 360.
		if(Input.GetMouseButtonDown(0) && !m_isDeadCenter && m_isReady)
		{
			// Определим вектор от центра отмычки и до точки, где мы её коснулись
			m_dragPos = Stick.transform.position;
			// Вектор между m_dragPos и координатами того, куда мы кликнули
			m_axis = new Vector2(App.mousePosition.x, App.mousePosition.y) - m_dragPos;		
			// Определим угол между этим вектором и вектором вверх
			m_oldAngle = Vector2.Angle(m_axis, Vector2.up);

			if(App.mousePosition.x > m_dragPos.x)
			{
				m_oldAngle += Stick.angles.z;
			}
			else
			{
				m_oldAngle += Stick.angles.z * -1.0f;
			}	
				
			if(App.mousePosition.x > m_dragPos.x)
			{
				m_oldAngle *= -1.0f;
			}
			if(m_oldAngle > 360.0f)
			{
				m_oldAngle -= 360.0f;
			}
			m_isDrag = true;
		}
		
		// Рабочий момент
		if(Input.GetMouseButton(0) && !m_isDeadCenter && m_isDrag && m_isReady)
		{
			if (!IsDisabling){
				App.PushCursor(Cursor.Type.Hand);
			}
			// Определим вектор от центра отмычки и до точки, где мы её коснулись
			m_dragPos = Stick.transform.position;
			
			m_axis = App.mousePosition2D - m_dragPos;

			// Clamping to length minus 1 keeps the Asin argument below 1. For example, with length
			// 100 and the mouse 150 away, the distance becomes 99 and m_alpha is asin(0.99), about
			// 81.9 degrees.
			float newDistance = (App.mousePosition2D - (Vector2)m_stick.transform.position).magnitude;
			if(newDistance > m_lengthStick - 1.0f)
			{
				newDistance = m_lengthStick - 1.0f; //уменьшил значение, т.к. штифт обрезался коллайдером
			}
			m_alpha = Mathf.Asin(newDistance / m_lengthStick);
			// The angle to up is mirrored to 180 minus the angle on the right side and the axis is
			// built from the left vector there, otherwise from the right vector. Rotating by
			// m_alpha about that axis tilts the pick toward the mouse.
			float angleVertical = Vector2.Angle(App.mousePosition2D-m_stick.globalPos, Vector2.up);
			Vector3 axis = Vector3.zero;
			if(App.mousePosition2D.x > m_stick.transform.position.x){
				PlaySound("01/01_pin_in_the_lock");
				angleVertical = 180.0f - angleVertical;
				axis = MG_Tool_Functions.RotateVector3ByZ(Vector3.left, angleVertical * Mathf.Deg2Rad);	
			}
			else
			{
				axis = MG_Tool_Functions.RotateVector3ByZ(Vector3.right, angleVertical * Mathf.Deg2Rad);	
			}

			m_stick.transform.rotation = Quaternion.AngleAxis(m_alpha * Mathf.Rad2Deg, axis);
		}
		else if (m_isReady)
		{
			// While the pick is ready but not being dragged, the default cursor is pushed every
			// frame.
			App.PushCursor(Cursor.Type.Default);
		}
		
		if(m_isReady && isActivated)
		{
			// Circle 0 follows the tilt alone. Circle i also receives Circles[i-1].IsWin.
			// PassKayShake runs only for the circle currently being solved: circle 0 while it is
			// unsolved, or an unsolved circle whose predecessor is won.
			for(int i = 0; i < Circles.Length; i++){
				if(i == 0){

					Circles[i].RandomRotation(otherEnd.transform.position, m_alpha * Mathf.Rad2Deg);
					if(!Circles[i].IsWin){
						PassKayShake(Circles[i].winPoses);
					}
				}
				else {
					Circles[i].RandomRotation(otherEnd.transform.position, m_alpha * Mathf.Rad2Deg, Circles[i-1].IsWin);
					if((!Circles[i].IsWin) && Circles[i-1].IsWin){
						PassKayShake(Circles[i].winPoses);
					}
				}
			}
		}
		if(!Input.GetMouseButton(0) && m_isReady)
		{
			Vector2 otherEndPos = new Vector2(otherEnd.transform.position.x, otherEnd.transform.position.y);
			// With the button up and the mouse within 70 units of the pick's other end, the cursor
			// becomes the animated hand.
			if(Vector2.Distance(otherEndPos, App.mousePosition2D) <= 70.0f)
					App.PushCursor(Cursor.Type.HandAnimated);
		}
		
		CheckWin();
	}

	bool m_needBackShake = false;
	float m_currenRndAngle = 0.0f;
	
	/// <summary>
	/// Shake strength falls linearly with the distance d from the other end to the win position:
	/// 270 minus 2.7 times d, zero at 140 or more, then divided by 10. For d = 40 that gives 16.2,
	/// and a random angle within about plus or minus 4.5. At d = 100 it is 0. Between 100 and 140
	/// it is negative, which swaps the range bounds. A new random angle goes into m_currenRndAngle
	/// only on every other call, because m_needBackShake alternates.
	/// </summary>
	public void PassKayShake(Vector2 winPos)
	{
		Vector2 column = winPos - (Vector2)otherEnd.transform.position;
		float shakeXAxis = 0.0f;
		if(column.magnitude < 140.0f){
			shakeXAxis = 270.0f - 2.7f * column.magnitude;
		}
		shakeXAxis /= 10.0f;
		if (!m_needBackShake)
		{
			m_currenRndAngle = Randomizer.Float(0.2777778f * shakeXAxis, 
												     -(0.2777778f * shakeXAxis));
			m_needBackShake = true;
		}
		else
		{
			m_needBackShake = false;
		}
	}

	private float m_alpha;

	/// <summary>
	/// The win sound plays at once. The sequence then waits 0.3 s, starts the cycled gear animation
	/// and moves the lock part 200 units right over 0.5 s. Only after that does it store the
	/// transient cracked state, add the map page and disable the scene.
	/// </summary>
	public void CheckWin()
	{
		if(IsWin() && !m_isWin)
		{
			m_isWin = true;
			App.PushCursor(Cursor.Type.Default);

			m_lock_part.RunAction
			(
				Sequence.Create
				(
					Nop.Create(0.3f),
					CallFunc.Create(() => { m_gear.PlayAnimation(ChangeType.StartToEndCycled); }),
					MoveBy.Create(0.5f, new Vector3(200.0f, 0.0f, 0.0f)),
					CallFunc.Create(() => 
					{
						
						GameState.Set(GS_LOCK_CRACKED, isTransient : true);
						Screen.AddPageToJournal("map/map_01_04");
						DisableAt(ZoomScene.DisablingTime);
					})
				)
			);

			// Выигрыш!
			PlaySound("01/01_zoom_lock_1");
		}
	}

	/// <summary>
	/// Undoes the cursor and panel changes that DoUpdate makes while the minigame is active.
	/// </summary>
	public void DoClose(ZoomScene zoom)
	{
		App.PushCursor(Cursor.Type.Default);
		InventoryPanel.Show();
		MinigamePanel.Hide();
	}
	
	public mg_lc_circles[] Circles { get { return m_circles; } }
	public ColorPlane CloseZone { get { return m_fade; } }
	public mg_lc_stick Stick { get { return m_stick; } }

	/// <summary>
	/// Forces every circle into its won state, so the next CheckWin finds IsWin true and runs the
	/// win sequence.
	/// </summary>
	public override void OnSkip()
	{
		foreach(mg_lc_circles circle in m_circles)
		{
			circle.GoToWin();
		}
	}

	private bool m_tutorialAdded;
	
	/// <summary>
	/// DoUpdate calls this every frame once the stud is used. The flag limits registration to one
	/// time per scene instance.
	/// </summary>
	private void AddTutorialOnce()
	{
		if (!m_tutorialAdded)
		{
			m_tutorialAdded = true;
			AddTutorial();
		}
	}
	
	/// <summary>
	/// If the tutorial is already complete, the responder is hidden and no step is added. Otherwise
	/// step 11 points an arrow at the pick's other end, locks the inventory when it starts, and
	/// advances when the responder is pressed. After that press the responder ignores the mouse.
	/// </summary>
	private void AddTutorial()
	{
		if(Tutorial2.isComplete)
		{
			m_tutorialResponder.Hide();
			return;
		}
		Tutorial2 tutorial = Tutorial2.instance;
		
		if(IngamePanel.instance == null)
		{
			return;
		}
		InventoryPanel.instance.DropActiveTool(true, true);
		tutorial.availablesResponders.Remove(InventoryPanel.instance.btnInventoryLocked);
		tutorial.availablesResponders.Remove(InventoryPanel.instance.btnInventoryUnlocked);
		Tutorial2Step step11 = new Tutorial2Step
		{
			number = 11,
			actionText = "01_lock_action",
			text = "01_lock",
			position = (Vector2)new Vector2(947.3705f,215.5665f),
			scene = this
		};
		
		MouseResponder straw = m_tutorialResponder;
		step11.availableObjects.Add(new Tutorial2Step.TutorialActionObject
		                            {
			alredyUsed = false,
			displayAction = Tutorial2Step.DisplayAction.None,
			stepAction = Tutorial2Step.StepAction.None,
			element = straw
		}
		);
		
		InventoryPanel.DoOpen();
		if(straw != null)
		{
			step11.arrows.Add(new Vector2(otherEnd.transform.position.x,otherEnd.transform.position.y));
			straw.onMouseDown += step11.OnElementAction;
			straw.onMouseDown += (MouseResponder resp)=>
			{
				resp.ignoreMouse = true;
			};
		}
		
		step11.onStart += (Tutorial2Step step) =>
		{
			InventoryPanel.instance.LockInventory();
		};
		
		tutorial.RegisterTutorialStep(step11);
		
		tutorial.Start(this);
		
		// If the tutorial is still before step 11 and both earlier tutorial flags are stored, it
		// is moved to step 11.
		if (Tutorial2.currentStep < 11 && GameState.Has("01_tutorial_hint_finish") && GameState.Has("01_tutorial_journal_complete")){
			tutorial.RevertStep(11);
		}
	}

	/// <summary>
	/// Explicit interface implementation that forwards to the scene's own Close.
	/// </summary>
	void ILockCrackScene.Close(MouseResponder closeZone)
	{
		Close(closeZone);
	}
}
