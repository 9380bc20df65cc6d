/*
 * Runs a shelf puzzle: the books are shuffled, and the player drags one book onto another to swap
 * their places. Start records each book's solved position in its book_14_mg component, then
 * shuffles the books. Four books stay hidden until the "13_tables" tool is applied; that shows
 * them and calls StartGame. StartGame hooks up dragging only once the help state is set, and each
 * successful swap checks IsWin. A win plays the win sequence and then the secret sequence, and
 * shows the zone where a find-tool task gives out the upper element.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class scene_14_mg : MinigameScene  
{
	[SerializeField]private ActiveZone m_zoneApplyTables;
	[SerializeField] private ActiveZone m_zoneTipNoFoundHelp;
	[SerializeField] private CompositionSequence m_win;
	[SerializeField] private CompositionSequence m_secret17;
	[SerializeField] private ActiveZone m_zoneUpElement;
	[SerializeField] Sprite m_layerUp;
	[SerializeField] Sprite[] m_books;
	/// <summary>
	/// Position the dragged book had at mouse-down; the book it is dropped onto moves here.
	/// </summary>
	private Vector2 old_pos;
	/// <summary>
	/// Book from the last drop, pushed back to depth -100 on the next mouse-down.
	/// </summary>
	private Sprite old_element;
	
	
	public override void Start()
	{
		base.Start();
		readyToPlay = false;
		m_zoneTipNoFoundHelp.Hide();
		// SetWinPos must run before Mix, because it stores the current layout as the target;
		// called after the shuffle, it would make the shuffled layout the solution.
		if(!GameState.Has(this.name + SUFIX_COMPLETE))
		{
			SetWinPos( );
			Mix( );
			
			m_books[1].Hide( );
			m_books[6].Hide( );
			m_books[9].Hide( );
			m_books[11].Hide( );
			
			GenericPanel<MinigamePanel>.Hide();
			GenericPanel<InventoryPanel>.Show();
		}
		AddApplyToolTask("13_tables", m_zoneApplyTables, delegate(Task task) {
			if(!task.complete) PlaySound("14_mg_books/14_mg_books_apply_tables"); 
			m_books[1].Show( );
			m_books[6].Show( );
			m_books[9].Show( );
			m_books[11].Show( );
			readyToPlay = true;
			m_zoneApplyTables.Hide();
			StartGame();	
		}, 
			"14_mg_books_shelf_on_apply_tables");
		if(GameState.Has(this.name + SUFIX_COMPLETE))
		{
			SetWinPos( );
			m_zoneUpElement.Show();
			m_secret17.Show();
			m_secret17.Rewind(true);
			GenericPanel<MinigamePanel>.Hide();
			GenericPanel<InventoryPanel>.Show();
		}            
		AddFindToolTask("14_minigame_4_element_2", m_layerUp.gameObject, m_zoneUpElement);  
	}
	
	
	/// <summary>
	/// Only the world z changes; null is ignored, as happens before the first drop.
	/// </summary>
	private void ResetDepth(Sprite element)
	{
		if(element != null)
			element.transform.position = new Vector3(element.transform.position.x, element.transform.position.y, -100);
	}


	public override void Awake()
	{
		base.Awake();
		m_returnLocationID = "14_archive_cellar";        
		m_zoneUpElement.Hide();
		m_win.StopAndHide();
		m_secret17.Stop();		
	}
	
	
	private void SetWinPos( )
	{
		foreach(var e in m_books)
		{
			var b = e.GetComponent<book_14_mg>();
			b.WinPos = e.pos;
		}
	}
	
	
	/// <summary>
	/// Each book swaps positions with one picked from index v upward, and v grows each step, so the
	/// books still hold exactly the original set of positions.
	/// </summary>
	private void Mix( )
	{
		int v = 0;
		foreach(var e in m_books)
		{
			old_pos = e.pos;
			int i = Randomizer.Int(v, m_books.Length - 1);
			e.pos = m_books[i].pos;
			m_books[i].pos = old_pos;
			v++;
		}
	}
	
	
	private bool IsWin( )
	{
		foreach(var e in m_books)
		{
			var b = e.GetComponent<book_14_mg>();
			if(b.WinPos != e.pos)
				return false;
		}
		return true;
	}
	
	
	/// <summary>
	/// If the element lies within 60 units of another book, it takes that book's position and the
	/// other book goes to old_pos. E.g. A is picked at (100,0) and dropped at (205,30), about 30
	/// from B at (200,0): A moves to (200,0) and B to (100,0). Only the first match in array order
	/// counts.
	/// </summary>
	private bool IsMoveTo(Sprite element )
	{
		foreach(var e in m_books)
		{
			if(element == e)
				continue;
			if(Vector2.Distance(element.pos, e.pos) < 60)
			{
				element.pos = e.pos;				 
				e.pos = old_pos;
				old_pos = Vector2.zero;
				return true;
			}
		}
		return false;
	}
	
	
	private void StartGame()
	{
		// Without the help state the books stay inert, and a tip zone repeats the hint on click.
		if(GameState.Has("14_zoom_desk_mg_books_shelf_help_found"))
		{
			GenericPanel<MinigamePanel>.Show();
			GenericPanel<InventoryPanel>.Hide();
			foreach(var e in m_books)
			{
				var element = e;				
				// Handlers are added with +=, once for each StartGame call.
				element.onMouseDown += delegate(MouseResponder obj) {
					ResetDepth(old_element);
					old_pos = element.pos;
					// Raised to -400 while dragged; both drag callbacks set it back to -100.
					element.z = -400;
					App.DragItem(obj as GameElement, delegate (Vector2 v1) {Debug.Log(element.z);	element.z = -100; Debug.Log(element.z);				
						old_element = element;
						// Returns true only when a swap happened; a swap that completes the layout
						// also calls OnComplete.
						if(IsMoveTo(element))
						{
							PlaySound("14_mg_books/14_mg_books_exchange_tables");
							if (IsWin())
								OnComplete();
							return true;				
						}
						return false;}, 
						delegate (Vector2 v2)  {element.z = -100;				
					});
					
				};				
			}
		}
		else 
		{
			ShowTip("14_mg_books_shelf_while_help_not_found");
			m_zoneTipNoFoundHelp.Show();
			ShowTipOnClick(m_zoneTipNoFoundHelp, "14_mg_books_shelf_while_help_not_found");
		}
	}	
	
	/// <summary>
	/// Blocks input, hides the portal and clears the back action, so nothing interrupts the timed
	/// return to the parent location.
	/// </summary>
	protected override void OnToolFoundFinish(Tool tool)
	{
		base.OnToolFoundFinish(tool);
		m_returnPortal.Hide();
		m_inputBlocker.Show();
		IngamePanel.OnBackAction  = null;
		AddTimer(2, delegate(Timer t) {
			ReturnToParentLocation();
		});
	}
	
	public override void OnComplete()
	{	
		m_needReturnToParentLocationOnComplete = false;
		base.OnComplete();
		SetWinPos();
		m_inputBlocker.Show();
		m_win.ShowAndPlay();		
		m_zoneUpElement.Show();		
		// The end of the win sequence hands over to the secret sequence. The secret's handler is
		// assigned with =, replacing any earlier one, and it releases input and restores the
		// inventory panel.
		m_win.onFinish += delegate (CompositionSequence obj) {
			m_win.StopAndHide();
			m_secret17.ShowAndPlay();
		};
		
		m_secret17.onFinish = delegate (CompositionSequence finish) {
			m_inputBlocker.Hide();
			GenericPanel<MinigamePanel>.Hide();
			GenericPanel<InventoryPanel>.Show();     
		};		
	}
	
	/// <summary>
	/// When the base finds nothing to hint, this points at the return portal and records which
	/// portal was hinted.
	/// </summary>
	public override Vector2? GlobalHintCandidate( )
	{
		var p = base.GlobalHintCandidate();
		if(p == null)
		{
			p = this.m_returnPortal.globalPos;
			GameState.Set("is_transition_hinted");
			GameState.Set("is_portal_hinted", this.m_returnPortal.name);
		} 
		return p;
	}
}
