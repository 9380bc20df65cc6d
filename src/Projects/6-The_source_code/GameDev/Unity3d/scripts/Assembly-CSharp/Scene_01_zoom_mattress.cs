/*
 * Runs the mattress zoom scene as a chain of steps. Cutting the mattress with the bottle piece
 * plays the tear, stand-up and looping idle animations. Clicking the ferret then flies it to the
 * panel on first find and reveals the spoon, and finding the spoon disables the scene. Tutorial
 * steps 2 and 3 guide the player to pick the bottle piece in the inventory and apply it to the
 * mattress. Start records whether the inventory was locked, so OnLeave can undo a lock the
 * tutorial left behind.
 */
using UnityEngine;
using System.Collections.Generic;
using Actions;
using MG_Tools;

public class Scene_01_zoom_mattress : ZoomSceneWide
{
	private const bool FLAG_SOUND_MATTRESS_RIP_UP_CLOTH_CYCLIC = false;
	private const bool FLAG_SOUND_FERRET_UP_CYCLIC             = false;
	private const bool FLAG_SOUND_FERRET_IDLE_CYCLIC           = true;

	// Gamestates.
	public const string GS_FERRET_FOUND = "01_prison_ferret_found";

	
	// Bounds.
	[SerializeField]
	private ActiveZone m_zoneApplyPieceOfBottle;
	[SerializeField]
	private ActiveZone m_zoneFindSpoon;
	[SerializeField]
	private ActiveZone m_zoneFindFerret;
	
	// Sprites.
	[SerializeField]
	private Sprite m_layerSpoon;
	[SerializeField]
	private Sprite m_layerFerret;

	// Animations.
	[SerializeField]
	private CompositionSequence m_animBreath;
	[SerializeField]
	private CompositionSequence m_animStandup;
	[SerializeField]
	private CompositionSequence m_animTear;
	[SerializeField]
	private CompositionSequence m_animIdle;

	// Unused now animation.
	[SerializeField]
	private CompositionSequence m_animFerretStandup;


	/// <summary>
	/// step3 is kept as a field so the bottle-apply callback can advance it when the tool is used.
	/// </summary>
	Tutorial2Step step3;
	/// <summary>
	/// Lock state of the inventory on entry. OnLeave compares against it so it never unlocks an
	/// inventory that was locked before the scene opened.
	/// </summary>
	bool m_inventoryWasLocked;
	
	/// <summary>
	/// At start only the breathing animation plays. The spoon and ferret zones stay hidden until
	/// the cut reveals them.
	/// </summary>
	public override void Awake()
	{
		base.Awake();

		m_zoneFindSpoon.Hide();
		m_zoneFindFerret.Hide();
		
		m_layerFerret.Hide();
		
		m_animTear.Stop();
		
		m_animStandup.StopAndHide();
		m_animBreath.Play();
		m_animIdle.StopAndHide();
		
		m_layerFerret.Hide();
	}

	public override void Start()
	{
		base.Start();

		// Both this and OnLeave skip inventory handling while hint information is being collected.
		if(!GlobalHint.NeedCollectGameInfo)
		{
			m_inventoryWasLocked = InventoryPanel.instance.Locked;
		}

		AddTutorial();
		// This looping ambient sound is stopped as soon as the bottle piece is applied.
		PlaySound("01/01_zoom_mattress_1", true);

		// On first use the animations chain through onFinish: tear, then the breathing animation
		// is destroyed and stand-up plays, then the idle loop starts and the ferret zone appears.
		// destroysOnEnd is set to false so stand-up is not destroyed when it ends.
		AddApplyToolTask(
			"01_piece_of_bottle",
			m_zoneApplyPieceOfBottle,
			task => 
			{
				m_zoneApplyPieceOfBottle.Hide();

				StopSound("01/01_zoom_mattress_1");
				if (!task.complete)
				{

					Screen.AddPageToJournal("chapter_01/01_zoom_mattress_note");
				
					// Step 3 advances only if the tutorial is running and the bottle piece is the
					// active tool.
					if(!Tutorial2.isComplete && step3 != null && InventoryPanel.instance.activeTool != null && InventoryPanel.instance.activeTool.name == "01_piece_of_bottle")
					{
						step3.OnElementAction(m_zoneApplyPieceOfBottle);
					}
					PlayAnimWithSound(
						m_animTear,
						"01/01_zoom_mattress_2",
						isCyclic: false
					).onFinish += (CompositionSequence a) => 
					{
						m_animBreath.Destroy();
						m_animStandup.Show();
						
						m_animStandup.destroysOnEnd = false;
						PlayAnimWithSound(
							m_animStandup,
							"01/01_zoom_mattress_3",
							isCyclic: false
						).onFinish += (CompositionSequence b) =>
						{
							ShowTip("01_ferret");
							
							m_animIdle.Show();
							PlayAnimWithSound(
								m_animIdle,
								"01/01_zoom_mattress_4",
								isCyclic: true
							);

							m_zoneFindFerret.Show();

							m_animFerretStandup.Hide();
						};
					};
				}
				else
				{
					// When the task is already complete, the tear animation is rewound both ways
					// and the scene jumps straight to the idle loop with the ferret zone shown,
					// without playing the chain.
					m_animTear.Rewind(reverseOrder:false);
					m_animTear.Rewind(reverseOrder:true);

					m_animFerretStandup.Hide();
					m_animBreath.Destroy();
					
					m_zoneApplyPieceOfBottle.Hide();
					m_animIdle.Show();
					PlayAnimWithSound(
						m_animIdle,
						"01/01_zoom_mattress_4",
						isCyclic: true
					);
					m_zoneFindFerret.Show();
				}
			},
			effectName: "01_not_cut_mattress_click"
		);

		// The spoon zone opens either way. Only the first find, when SetIfNot stores the key,
		// flies the ferret to the panel; later visits just destroy the ferret layer.
		AddTriggerTask(
			m_zoneFindFerret,
			task => 
			{
				StopSound("01/01_zoom_mattress_4");

				m_zoneFindFerret.Hide();
				m_zoneFindSpoon.Show();
				if(GameState.SetIfNot(GS_FERRET_FOUND, isTransient:true))
				{
					m_animIdle.Destroy();
					FlyToPanel(m_layerFerret);
				}
				else
				{
					m_animIdle.Destroy();
					m_layerFerret.Destroy();
				}
			},
			effectPreference: Cursor.Type.HandAnimated
		);

		// Finding the spoon reaches OnToolFoundFinish below, which disables the scene.
		AddFindToolTask(
			"01_spoon",
			m_layerSpoon.gameObject,
			m_zoneFindSpoon
		);
	}

	protected override void OnToolFoundFinish(Tool tool)
	{
		base.OnToolFoundFinish(tool);
		if (tool.name == "01_spoon")
		{
			DisableAt(DisablingTime);
		}
	}

	/// <summary>
	/// Every OpacityChanger is removed in a loop (there can be several) and full opacity is forced.
	/// The item's Timer is stopped, the item is brought to the front and detached. It then moves
	/// along a 200-sample spline toward the top-left corner while shrinking to 0.2 scale over one
	/// second, after which the in-game panel is revalidated and the item destroyed.
	/// </summary>
	private void FlyToPanel(GameElement item)
	{
		item.Show();
		
		OpacityChanger oc = item.gameObject.GetComponent<OpacityChanger>();
		while(oc != null)
		{
			DestroyImmediate(oc);
			oc = item.gameObject.GetComponent<OpacityChanger>();
			item.opacity = 1.0f;
		}
		Timer timer = item.gameObject.GetComponent<Timer>();
		if(timer != null)
		{
			timer.enabled = false;
		}
		
		item.z = -999.0f;
		item.Detach();
		float duration = 1.0f;
		
		var route = BezierSpline.MakeSimpleSpline(
			item.transform.position,
			new Vector3(App.ScreenWidth, App.ScreenHeight, item.transform.position.z),
			new Vector3(50.0f, 50.0f, item.transform.position.z),
			new Vector3(0.0f, App.ScreenHeight, item.transform.position.z),
			200
		);
		PositionChanger pc = item.gameObject.AddComponent<PositionChanger>();
		pc.Change(route, 0.0f, duration, ChangeType.StartToEnd);
		
		ScaleChanger sc = item.gameObject.AddComponent<ScaleChanger>();
		sc.Change(new Vector3(0.2f, 0.2f, 1.0f), 0.0f, duration, ChangeType.StartToEnd);
		
		item.gameObject.layer = 0;
		
		item.AddTimer(
			duration,
			t => 
			{
				IngamePanel.instance.ValidateStartState();
				item.Destroy();
			}
		);
	}

	/// <summary>
	/// Re-enables the locked-inventory button that step 2 disables. The inventory is unlocked only
	/// if it was unlocked on entry, is locked now, and the tutorial is still at step 2.
	/// </summary>
	public override void OnLeave()
	{
		base.OnLeave();

		if(!GlobalHint.NeedCollectGameInfo)
		{
			(InventoryPanel.instance.btnInventoryLocked as Button).Enable();

			Debug.Log(Tutorial2.currentStep);
			if(!m_inventoryWasLocked && InventoryPanel.instance.Locked && Tutorial2.currentStep == 2)
			{
				InventoryPanel.instance.UnlockInventory();
			}
		}
	}
	/// <summary>
	/// Step 2 targets the inventory slot holding the bottle piece (the last match if there are
	/// several) and draws its arrow at that slot's x and a y of 60. Step 3 targets the mattress
	/// zone and is registered only when the game type is not 2.
	/// </summary>
	private void AddTutorial()
	{
		if(Tutorial2.isComplete)
		{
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
		Tutorial2Step step2 = new Tutorial2Step
		{
			number = 2,
			actionText = "01_apply_tool_action",
			text = "01_apply_tool",
			position = (Vector2)new Vector2(1319.0f,533.0f),
			scene = this
		};
		
		MouseResponder straw = null;
		foreach(var slot in InventoryPanel.instance.slots)
		{
			if(slot.tool != null && slot.tool.name == "01_piece_of_bottle")
			{
				straw = slot;
			}
		}
		step2.availableObjects.Add(new Tutorial2Step.TutorialActionObject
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
			step2.arrows.Add(new Vector2(straw.transform.position.x, 60.0f));
			straw.onMouseClick += step2.OnElementAction;
		}
		
		step2.onStart += (Tutorial2Step step) =>
		{
			InventoryPanel.instance.LockInventory();
			(InventoryPanel.instance.btnInventoryLocked as Button).Disable();
		};
		step2.onFinish += (Tutorial2Step step) =>
		{
			(InventoryPanel.instance.btnInventoryLocked as Button).Enable();
			InventoryPanel.instance.LockInventory();
		};
		    step3 = new Tutorial2Step
		{
			number = 3,
			text = "01_apply_tool",
			actionText = "01_apply_tool_action",
			position = (Vector2)new Vector2(573.0f,390.0f),
			arrows = new List<Vector2>{new Vector2(1240.0f,628.0f)},
			availableObjects = new HashSet<Tutorial2Step.TutorialActionObject>
			{
				new Tutorial2Step.TutorialActionObject
				{
					alredyUsed = false,
					displayAction = Tutorial2Step.DisplayAction.None,
					stepAction = Tutorial2Step.StepAction.None,
					element = m_zoneApplyPieceOfBottle
				}
			},
			scene = this

		};
		
		tutorial.RegisterTutorialStep(step2);
		if(Profiles.current.options.gameType != 2)
		{
			tutorial.RegisterTutorialStep(step3);
		}
		// Dropping the tool back while at step 3 with the bottle piece still fresh returns the
		// tutorial to step 2.
		InventoryPanel.instance.onDropTool += (bool back)=>
		{
			
			if(back && Tutorial2.currentStep == 3 && Tools.Get("01_piece_of_bottle").state == Tool.State.Fresh  && !Tutorial2.isComplete)
			{
				Tutorial2.instance.RevertStep(2);
			}
		};
		//Hack. Tutorial can't understand situation when he have jump out fom scene without "back" - forward/back logic is broken
		if(Tutorial2.currentStep == 3 && Tools.Get("01_piece_of_bottle").state == Tool.State.Fresh)
		{
			Tutorial2.instance.RevertStep(2);
		}
		// If the tutorial is at step 2, or the bottle piece has never been used, it is set back to
		// step 2 before starting. Reopening the scene then resumes from the inventory step.
		if(Tutorial2.currentStep == 2 || !Tools.AlreadyBeenUsed("01_piece_of_bottle"))
		{
			Tutorial2.instance.RevertStep(2);
		}
		tutorial.Start(this);
	}
}
