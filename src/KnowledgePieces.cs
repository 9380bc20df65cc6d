/*
 * Runs the knowledge-box screen, where gem tools from the inventory are placed into the slots of
 * five containers. Start saves which side panels were visible and hides them. When gems are
 * waiting, it flies each one from the inventory to the box. It then builds the 25 slots and binds
 * gem clicks and the drop zone. Picking up a gem (OnGemClickHandler) stores it in
 * m_currentMovingElement and shows m_zoneGemResponder; releasing over that zone
 * (OnApplyGemElement) puts it into the first active container. OnLeave restores the saved panels,
 * and s_instance lets other code reach the open screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VELDATIX.Utils;

/// <summary>
/// Экран наборов камней в коробке знаний
/// </summary>
public class KnowledgePieces : Screen
{
	#region Gamestates
	/// <summary>
	/// Game-state key for the visited flag that Start passes to GameState.SetIfNot.
	/// </summary>
	public const string GS_ALREADY_VISITED = "knowledge_box_already_visited";
	/// <summary>
	/// Set while the tutorial sits at step 16, and removed when the tutorial gem is pressed.
	/// </summary>
	public const string GS_NEED_TO_OPEN = "need_to_open_knowladge_box";
	#endregion
	#region Fields
	[SerializeField]
	private GemElement[] m_gemElements;
	[SerializeField]
	private GemContainer[] m_containers;
	[SerializeField]
	private ColorPlane
		m_fade;
	[SerializeField]
	private ActiveZone
		m_zoneGemResponder;
	
	private static KnowledgePieces
		s_instance;
	/// <summary>
	/// Panel visibility captured in Start so OnLeave can show the same panels again.
	/// </summary>
	bool
		m_inventoryPanelWasVisibled,
		m_minigamePanelWasVisibled,
		m_shadowsPanelWasVisibled,
		m_hoPanelWasVisibled;
	/// <summary>
	/// Gem currently held by the player; set on pick-up, cleared on release, and read by
	/// OnApplyGemElement.
	/// </summary>
	GemElement
		m_currentMovingElement;
	/// <summary>
	/// Set when gems were taken from the inventory, so OnLeave reloads the inventory panel it shows
	/// again.
	/// </summary>
	bool
		m_inventoryMustBeReload;
	#endregion Fields
	#region Overrides
	public override void Awake ()
	{
		// Assigned before base.Awake so the static Instance is available while the base class
		// initialises.
		s_instance = this;
		base.Awake ();
		m_zoneGemResponder.Hide ();
	}
	public override void Start()
	{
		base.Start();
		
		//save
		m_inventoryPanelWasVisibled = GenericPanel<InventoryPanel>.visible;
		m_minigamePanelWasVisibled = GenericPanel<MinigamePanel>.visible;
		m_shadowsPanelWasVisibled = GenericPanel<ShadowsPanel>.visible;
		m_hoPanelWasVisibled = GenericPanel<HiddenObjectPanel>.visible;

		GenericPanel<MinigamePanel>.Hide ();
		GenericPanel<ShadowsPanel>.Hide ();
		GenericPanel<HiddenObjectPanel>.Hide ();

		//is first run
		if (GameState.SetIfNot (GS_ALREADY_VISITED, true) || UnusedGemsExist) {
			m_inventoryMustBeReload = true;

			bool foundGem = false;
			List<Tool> aliveTools = Tools.GetAllAlive ();
			
			for (int toolIndex = 0; toolIndex < aliveTools.Count; toolIndex++)
			{
				//find newly-added gems
				if (GemsList.IsGem (aliveTools [toolIndex]))
				{
					foundGem = true;
					
					// Resets the tool state so the same gem is not handled as new a second time.
					aliveTools [toolIndex].state = 0;//set new state to prevent double showing
					
					GemElement
						currentGem = null;
					
					foreach (var element in m_gemElements)
					{
						if (element.ToolName == aliveTools [toolIndex].name)
						{
							// Marked as flying and hidden until its flight lands; OnLeave clears
							// the list in case a flight never finishes.
							GemElement.s_inFlyingList.Add (element);
							element.HideAll ();
							currentGem = element;
							break;
						}
					}
					
					var tool_gameobj = GameObject.Find ("tool_" + aliveTools [toolIndex].name);
					Sprite
						toolSprite = null;
					
					if (tool_gameobj != null)
					{
						toolSprite = tool_gameobj.GetComponent <Sprite> ();
					}
					
					// The inventory is opened so the gem's sprite can start its flight from there;
					// it is hidden again after three seconds.
					if (!m_inventoryPanelWasVisibled)
					{
						GenericPanel<InventoryPanel>.Show ();
					}
					
					InventoryPanel.DoOpen ();
					
					if (tool_gameobj != null)
					{
						m_inputBlocker.Show ();
						// Input stays blocked for the 1 s wait plus the 1 s flight, so every gem
						// found in one pass flies at the same time.
						AddTimer (1f, t =>
						{						
							ToolFoundScreen.FlyToPanel (toolSprite, 1f, IngamePanel.instance.KnowladgeBoxPosition, a =>
							{
								InventoryPanel.DoClose ();
								GemElement.s_inFlyingList.Remove (currentGem);

								currentGem.FadeIn ();
								
								m_inputBlocker.Hide ();
							}, false, true, true);
						});
					}
				}
			}
			
			//if no gems
			if (!foundGem)
			{//restore tools
				GenericPanel<InventoryPanel>.Hide ();
			}
			else
			{
				AddTimer (3, t => GenericPanel<InventoryPanel>.Hide ());
			}
		}
		else
		{
			GenericPanel<InventoryPanel>.Hide ();
		}
		
		//close slinghot
		if (Slingshot.Instance != null)
		{
			Slingshot.Instance.Close ();
		}

		IngamePanel.OnBackAction = Close;
		m_fade.onMouseClick += responder =>
		{
			Close ();			
		};

		// Depth value set on the screen before the slots are built.
		z = -2000;
					
		ushort
			index = 0;
		int
			i = 0;
		// The 25 positions are split in order 3, 4, 5, 6, 7 across m_containers[0..4]; index is
		// pre-incremented at the first slot of each group, so m_containers needs at least five
		// entries.
		var targetPositions = GemTargerPositions;
		ValidateGem (targetPositions [i++], m_containers [index]); //18
		ValidateGem (targetPositions [i++], m_containers [index]); //17
		ValidateGem (targetPositions [i++], m_containers [index]); //16

		ValidateGem (targetPositions [i++], m_containers [++index]); //15
		ValidateGem (targetPositions [i++], m_containers [index]); //14
		ValidateGem (targetPositions [i++], m_containers [index]); //13
		ValidateGem (targetPositions [i++], m_containers [index]); //12

		ValidateGem (targetPositions [i++], m_containers [++index]); //11
		ValidateGem (targetPositions [i++], m_containers [index]); //10
		ValidateGem (targetPositions [i++], m_containers [index]); //09
		ValidateGem (targetPositions [i++], m_containers [index]); //08
		ValidateGem (targetPositions [i++], m_containers [index]); //07

		ValidateGem (targetPositions [i++], m_containers [++index]); //06
		ValidateGem (targetPositions [i++], m_containers [index]); //05
		ValidateGem (targetPositions [i++], m_containers [index]); //04
		ValidateGem (targetPositions [i++], m_containers [index]); //03
		ValidateGem (targetPositions [i++], m_containers [index]); //02
		ValidateGem (targetPositions [i++], m_containers [index]); //01
		ValidateGem (targetPositions [i++], m_containers [++index]); //00
		ValidateGem (targetPositions [i++], m_containers [index]); //1
		ValidateGem (targetPositions [i++], m_containers [index]); //2
		ValidateGem (targetPositions [i++], m_containers [index]); //3
		ValidateGem (targetPositions [i++], m_containers [index]); //4
		ValidateGem (targetPositions [i++], m_containers [index]); //5
		ValidateGem (targetPositions [i], m_containers [index]); //6

		
		foreach (var element in m_gemElements)
		{
			element.OnGemClick += OnGemClickHandler;
		}

		m_zoneGemResponder.onMouseUp += OnApplyGemElement;

		KnowledgeBoxOnPanel.UpdatePanelState ();
		
		if (Tools.Have ("04_gem")) //normal world
		{
			AddTutorial ();
		}
	}
	/// <summary>
	/// flag true means a gem was picked up, and the drop zone is shown for it; false means it was
	/// released, and input is blocked for 0.5 s while it settles.
	/// </summary>
	void OnGemClickHandler (GemElement element, bool flag)
	{
		if (!flag)
		{
			m_currentMovingElement = null;
			m_inputBlocker.Show ();
			
			AddTimer (0.5f, t =>
			{
				m_inputBlocker.Hide ();
			});
		}
		else
		{
			PlaySound (m_sounds ["get_stone"]);
			m_currentMovingElement = element;
		}
		
		m_zoneGemResponder.visible = flag;
	}
	/// <summary>
	/// Creates a slot at a position; if a gem is already recorded there, the slot is marked used
	/// and that gem element is moved under the container's GameObject.
	/// </summary>
	void ValidateGem (Vector2 position, GemContainer container)
	{
		var gemTargetPosition = new GemTargetPosition ();
		gemTargetPosition.TargetPosition = position;
		gemTargetPosition.UsedGem = null;
		gemTargetPosition.IsFree = true;
		var toolName = GemElement.GetToolNameByPosition (gemTargetPosition.TargetPosition);
		if (toolName != string.Empty)
		{
			foreach (GemElement element in m_gemElements)
			{
				if (element.ToolName == toolName)
				{
					gemTargetPosition.UsedGem = element;
					gemTargetPosition.IsFree = false;
					element.ChangeParent (container.gameObject);
				}
			}
		}
		
		container.Add (gemTargetPosition);
	}
	/// <summary>
	/// OnClose runs before the panels come back, then the flying list is cleared and the box
	/// indicator is refreshed.
	/// </summary>
	public override void OnLeave ()
	{
		if (OnClose != null)
			OnClose ();
		
		//restore tools
		if (m_inventoryPanelWasVisibled)
		{
			GenericPanel<InventoryPanel>.Show ();

			if (m_inventoryMustBeReload)
			{
				InventoryPanel.Reload ();
			}
		}
		
		if (m_minigamePanelWasVisibled)
		{
			GenericPanel<MinigamePanel>.Show ();
		}

		if (m_shadowsPanelWasVisibled)
		{
			GenericPanel<ShadowsPanel>.Show ();
		}

		if (m_hoPanelWasVisibled)
		{
			GenericPanel<HiddenObjectPanel>.Show ();
		}
		
		GemElement.s_inFlyingList.Clear ();
		
		KnowledgeBoxOnPanel.UpdatePanelState ();
		
		base.OnLeave ();
	}
	static Action m_onCloseKnowledgeBox = null;
	public static Action OnClose
	{
		get { return m_onCloseKnowledgeBox; }
		set { m_onCloseKnowledgeBox = value; }
	}

	/// <summary>
	/// OnLeave is called directly here before the pop, so the panels are restored before this
	/// screen leaves the stack.
	/// </summary>
	public void Close()	
	{
		OnLeave();
		screenStack.Pop (this);
	}


	public static KnowledgePieces Instance
	{
		get { return s_instance; }
	}
	#endregion Overrides
	#region Methods
	/// <summary>
	/// Only the first container whose IsActive is true takes the held gem; the zone is hidden even
	/// when no container is active.
	/// </summary>
	void OnApplyGemElement (MouseResponder responder)
	{
		foreach (var container in m_containers)
		{
			if (container.IsActive)
			{
				PlaySound (m_sounds ["set_stone"]);
				var place = container.GetFirstFree ();
				
				// Apply is used for a gem's first placement and ReApply when it already sits in a
				// slot.
				if (!m_currentMovingElement.AlredyApplyed)
				{
					m_currentMovingElement.Apply (place, container);
				}
				else
				{
					m_currentMovingElement.ReApply (place, container);
				}
				
				// If the placement opened the container, input is blocked for 0.7 s while its
				// opening animation plays.
				if (container.Opened)
				{
					container.PlayOpeningAnimation ();
					m_inputBlocker.Show ();
					AddTimer (0.7f, t => m_inputBlocker.Hide ());
				}
				
				break;
			}
		}
		
		(responder as ActiveZone).Hide ();
	}

	public ActiveZone InputBlocker
	{
		get { return m_inputBlocker; }
	}

	/// <summary>
	/// True as soon as any alive tool is recognised by GemsList.IsGem.
	/// </summary>
	public bool UnusedGemsExist
	{
		get
		{
			foreach (var tool in Tools.GetAllAlive ())
			{
				if (GemsList.IsGem (tool))
				{
					return true;
				}
			}
			return false;
		}
	}

	public override void OnBecameTop ()
	{
		base.OnBecameTop ();
		// Back is rebound on every return to the top, because OnResignTop clears it.
		IngamePanel.OnBackAction = Close;
		FadeIn ();
	}

	public override void OnResignTop ()
	{
		base.OnResignTop ();
		IngamePanel.OnBackAction = null;
		FadeOut ();
	}

	public override void FadeOut ()
	{
		base.FadeOut ();
		foreach (var gemElement in m_gemElements)
		{
			gemElement.FadeOut ();
		}
		foreach (var container in m_containers)
		{
			container.FadeOut ();
		}
	}
	
	public void FadeIn()
	{
		base.FadeIn ();
		foreach (var gemElement in m_gemElements)
		{
			gemElement.FadeIn ();
		}
		foreach (var container in m_containers)
		{
			container.FadeIn ();
		}
	}

	public struct GemTargetPosition
	{
		public Vector2 TargetPosition;
		public bool IsFree;
		public GemElement UsedGem;
	}
	#endregion Methods

	/// <summary>
	/// freeGems counts owned gems that are not placed. Each unopened door then adds back the gems
	/// placed in its own range of positions. slotIndex ends as the value of the lowest unopened
	/// door. Example: door 1 is open and doors 2 to 5 are not, so slotIndex is 4; with one loose
	/// gem and three placed in positions 3..24, freeGems is 4 and the result is true.
	/// </summary>
	public static bool ReadyToOpenSlot
	{
		get
		{
			short slotIndex = 7;
			var ted = GemTargerPositions;
			var usedGemNames = new List <string> ();
			var usedGemPostions = new List <Vector2> ();
			foreach (var tp in ted)
			{
				var toolName = GemElement.GetToolNameByPosition (tp);
				if (toolName != string.Empty)
				{
					usedGemNames.Add (toolName);
					usedGemPostions.Add (tp);
				}
			}
			
			Debug.LogWarning ("do not use names");

			int freeGems = 0;
			GemsList.Create ();
			foreach (var g in GemsList.List)
			{
				if (Tools.Have (g) && !usedGemNames.Contains (g))
				{
					freeGems++;
				}
			}
			
			if (!GemContainer.WasOpened ("layer_door_5"))
			{
				slotIndex = 7;
				freeGems = CheckUsedGems (ted, usedGemPostions, freeGems, 18, 24);
			}
			
			if (!GemContainer.WasOpened ("layer_door_4"))
			{
				slotIndex = 6;
				freeGems = CheckUsedGems (ted, usedGemPostions, freeGems, 12, 17);
			}
			
			if (!GemContainer.WasOpened ("layer_door_3"))
			{
				slotIndex = 5;
				freeGems = CheckUsedGems (ted, usedGemPostions, freeGems, 7, 11);
			}
			
			if (!GemContainer.WasOpened ("layer_door_2"))
			{
				slotIndex = 4;
				freeGems = CheckUsedGems (ted, usedGemPostions, freeGems, 3, 6);
			}
			
			if (!GemContainer.WasOpened ("layer_door_1"))
			{
				slotIndex = 3;
				freeGems = CheckUsedGems (ted, usedGemPostions, freeGems, 0, 2);
			}
			
			return slotIndex <= freeGems;
		}
	}

	/// <summary>
	/// Adds one for each position in the inclusive range min..max that holds a placed gem.
	/// </summary>
	static int CheckUsedGems (List<Vector2> targetPositions, List<Vector2> usedGemPostions, int freeGems, int min, int max)
	{
		for (int i = min; i <= max; i++)
		{
			if (usedGemPostions.Contains (targetPositions [i]))
			{
				freeGems++;
			}
		}
		return freeGems;
	}
	
	/// <summary>
	/// Returns a new list on every call; the five groups hold 3, 4, 5, 6 and 7 points, matching the
	/// container split in Start.
	/// </summary>
	static List <Vector2> GemTargerPositions
	{
		get
		{
			var ted = new List <Vector2> ();
			ted.Add (new Vector2 (450.5564f, 968.5558f));//1
			ted.Add (new Vector2 (457.9556f, 835.267f));
			ted.Add (new Vector2 (462.9703f, 701.631f));
			
			ted.Add (new Vector2 (654f, 898.9547f));//2
			ted.Add (new Vector2 (749f, 899.5f));
			ted.Add (new Vector2 (658.7136f, 762.7552f));
			ted.Add (new Vector2 (750.3272f, 763.5918f));
			
			ted.Add (new Vector2 (899f, 973.5f));//3
			ted.Add (new Vector2 (997.0445f, 972.3223f));
			ted.Add (new Vector2 (948f, 836.1598f));
			ted.Add (new Vector2 (905f, 702.5f));
			ted.Add (new Vector2 (997f, 700.5f));
			
			ted.Add (new Vector2 (1155f, 972.5296f));//4
			ted.Add (new Vector2 (1245.015f, 968.5f));
			ted.Add (new Vector2 (1148f, 835.5f));
			ted.Add (new Vector2 (1241f, 835.5f));
			ted.Add (new Vector2 (1148f, 696.5f));
			ted.Add (new Vector2 (1235.985f, 697.5444f));
			
			ted.Add (new Vector2 (1447.985f, 968.4703f));//5
			ted.Add (new Vector2 (1392f, 905.5f));
			ted.Add (new Vector2 (1497.941f, 896.4556f));
			ted.Add (new Vector2 (1440f, 833.5f));
			ted.Add (new Vector2 (1385.956f, 766.4703f));
			ted.Add (new Vector2 (1490.828f, 757.6213f));
			ted.Add (new Vector2 (1434.956f, 693.5f));
			
			return ted;
		}
	}

	public override void OnDestroy ()
	{
		base.OnDestroy ();
		
		s_instance = null;
		
		KnowledgeBoxOnPanel.UpdatePanelState ();
	}

	/// <summary>
	/// Registers tutorial step 16 on the gem sprite "layer_gem_18" and runs only when the tutorial
	/// is incomplete and the in-game panel exists.
	/// </summary>
	void AddTutorial ()
	{
		if (Tutorial2.isComplete)
			return;
		
		var tut = Tutorial2.instance;
		if (IngamePanel.instance == null)
			return;
		
		var pos = new Vector2 (1060, 800);
		var responder = GetObject<Sprite> ("layer_gem_18", true);
		
		tut.availablesResponders.Add (responder);
		var step = new Tutorial2Step ()
		{
			number = 16,
			actionText = "in_knowledge_box_action",
			text = "in_knowledge_box_text",
			position = pos,
			scene = this,
			arrows = new List <Vector2> ()
			{
				new Vector2 (932, 386),
				new Vector2 (450, 1024 - 64),//gem
			},
			availableObjects = new HashSet<Tutorial2Step.TutorialActionObject> ()
			{
				new Tutorial2Step.TutorialActionObject ()
				{
					alredyUsed = false,
					displayAction = Tutorial2Step.DisplayAction.None,
					stepAction = Tutorial2Step.StepAction.None,
					element = responder
				},
			}
		};

		responder.onMouseDown += step.OnElementAction;
		// Pressing the gem both advances the step and clears the need-to-open flag.
		responder.onMouseDown += resp => GameState.Remove (GS_NEED_TO_OPEN);	
		tut.RegisterTutorialStep (step);
		if (Tutorial2.currentStep == 16)
		{
			GameState.Set (GS_NEED_TO_OPEN);
		}
		
		tut.Start (this, false);
	}
}
