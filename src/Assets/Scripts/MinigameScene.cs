using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A form of Scene accompanied by an ExitPortal that returns the player to their previous level, or skip-able - which 
/// will also return to their original position after the minigame.
/// 
/// An important feature of Minigames is the tracking of their skip cooldown.
/// </summary>
public class MinigameScene : Scene
{
    /// <summary>
    /// Suffix appended to the minigame name for the game-state key that marks it as not ready to play.
    /// </summary>
    private const string notReadyToPlayName = "_notReadyToPlay";

	protected ActiveZone m_returnPortal = null; //Portal back to the return location.
    private bool m_returnPortalEnlarged = false;
	protected bool m_needReturnToParentLocationOnComplete = true;


    public MinigameScene()
    {
        
    }

    /// <summary>
    /// Private function to call observers FirstVisit and Revisit.
    /// </summary>
    private void OnStart()
    {
        if (m_isFirstVisit && OnFirstVisit != null)
        {
            OnFirstVisit(this);
        }
        else if (!m_isFirstVisit && OnRevisit != null)
        {
            OnRevisit(this);
        }
    }

    /// <summary>
    /// Called on the first visit of the scene.
    /// </summary>
    /// <param name="scene">Scene.</param>
    override protected void FirstVisit(Scene scene)
    {
    }

    /// <summary>
    /// Called on a revisit of the scene; restores a stored skip cooldown if there is one.
    /// </summary>
    /// <param name="scene">Scene.</param>
    override protected void Revisit(Scene scene)
    {
        // A stored cooldown replaces the current value and its key is removed, so it is applied
        // only once.
        if (GameState.Has("skip_cooldown_time_on_load_dressingroom"))
        {
            MinigamePanel.skipCooldown = (float)GameState.Get("skip_cooldown_time_on_load_dressingroom",(object)60.0f);
            GameState.Remove("skip_cooldown_time_on_load_dressingroom");
        }
    }

    /// <summary>
    /// Whether the minigame is ready to play: setting it to false hides the minigame.
    /// 
    /// The minigame is not ready to play if the notReadyToPlayName game-state key is set and true, or if the minigame
    /// is already complete.
    /// </summary>
    public bool readyToPlay
    {
        // Not ready if the flag key is true or the completion key exists. The setter writes only
        // the inverted flag, so setting true never undoes completion.
        get { return !(bool)GameState.Get(name + notReadyToPlayName, false) && !GameState.Has(name + SUFIX_COMPLETE); }
        protected set { GameState.Set(name + notReadyToPlayName, !value); }
    }

    /// <summary>
    /// Another approach to accessing the minigame's ready to play state without initializing it.
    /// </summary>
    /// <returns><c>true</c> if the minigame name is ready to play; otherwise, <c>false</c>.</returns>
    /// <param name="mgName">Mg name.</param>
    public static bool GetReadyToPlayState(string mgName)
    {
        // Same rule as readyToPlay, looked up by name without a scene instance.
        return !(bool)GameState.Get(mgName + notReadyToPlayName, false) && !GameState.Has(mgName + SUFIX_COMPLETE);
    }

    /// <summary>
    /// Loads first, then stops the ambient noise.
    /// </summary>
    override public void Awake()
    {
        base.Awake();
        AudioSystem.StopInternoise();
    }

    /// <summary>
    /// Loads first, then sets some minigame game-states along with IngamePanel/MinigamePanel showing/hiding,
    /// then implements {@link #OnStart()} and plays music.
    /// </summary>
    override public void Start()
    {
        base.Start();

		if(Profiles.current!=null)
		{
	        Profiles.current.lastLevel = name;
		}

        // The return portal exists only when a return location ID is set. Its position and
        // collider size must match the values DoUpdate restores.
        if (m_returnLocationID.Length > 0)
        {
            var portalInvelop = new GameObject("portal_back");
            m_returnPortal = portalInvelop.AddComponent<ActiveZone>();
            m_returnPortal.transform.parent = transform;
            m_returnPortal.transform.position = new Vector3(App.ScreenWidth / 2,  50.0f, -990f);
            m_returnPortal.cursor = Cursor.Type.MoveDown;
            BoxCollider collider = portalInvelop.AddComponent<BoxCollider>();
            collider.size = new Vector3(725.0f, 150.0f , 0.0f);
            m_returnPortal.onMouseClick = OnReturnPortal;
            portals.Add(m_returnLocationID, m_returnPortal);
		}

        GenericPanel<InventoryPanel>.Hide();
        GenericPanel<HiddenObjectPanel>.Hide();
        GenericPanel<MinigamePanel>.Show();

        // SetIfNot keeps a value stored by an earlier run. The panel cooldown itself is reset to
        // 60 on every start, before OnStart lets visit observers change it.
        GameState.SetIfNot(name + "skp_time", 60f);

        MinigamePanel.skipCooldown = 60;

        AudioSystem.PlayRandomMusic();

        if (Profiles.current != null)
        {
            Profiles.current.Save();
        }

        OnStart();


        InventoryPanel.Reload(true);

    }

    /// <summary>
    /// Updates the return portal if it is set (so that players can return to the last location), as well as
    /// normally updating the ancestor scene.
    /// </summary>
    override public void DoUpdate(float timeDelta)
    {
        if (m_returnPortal != null)
        {
            // While the inventory is open the portal moves up to y 100 and grows to 200 high. The
            // flag makes each change happen once per transition instead of every frame.
            if (GenericPanel<InventoryPanel>.instance != null && GenericPanel<InventoryPanel>.visible && GenericPanel<InventoryPanel>.instance.open)
            {
                if (!m_returnPortalEnlarged)
                {
                    m_returnPortal.transform.position = new Vector3(App.ScreenWidth / 2, 100.0f, -990f);
                    m_returnPortal.GetComponent<BoxCollider>().size = new Vector3(725.0f, 200.0f, 0.0f);
                    m_returnPortalEnlarged = true;
                }
            }
            else
            {
                if (m_returnPortalEnlarged)
                {
                    m_returnPortal.transform.position = new Vector3(App.ScreenWidth / 2, 50.0f, -990f);
                    m_returnPortal.GetComponent<BoxCollider>().size = new Vector3(725.0f, 150.0f, 0.0f);
                    m_returnPortalEnlarged = false;
                }
            }
        }
        base.DoUpdate(timeDelta);
    }

    /// <summary>
    /// Stores the remaining skip cooldown of this minigame.
    /// </summary>
    override public void OnDestroy()
    {
        base.OnDestroy();
        // Keeps the remaining skip cooldown under the name plus skp_time when the scene is
        // destroyed.
        GameState.Set(name + "skp_time", MinigamePanel.skipCooldown);
    }

    /// <summary>
    /// Implement an exit portal action to return to the return location.
    /// </summary>
    /// <param name="portal">Portal.</param>
    private void OnReturnPortal(MouseResponder portal)
    {
        // The return location reaches GoToLevel through the portal's userInfo under levelID.
        portal.userInfo["levelID"] = m_returnLocationID;
        GoToLevel(portal);
    }

    /// <summary>
    /// Return to the specified return location ID.
    /// </summary>
    protected virtual void ReturnToParentLocation()
    {
        App.LoadLevel(m_returnLocationID);
    }

	/// <summary>
	/// Specifies minigame completion for Minigame and Prefab systems.
	/// @Override to implement it's own minigame completion.
	/// </summary>
	virtual public void OnComplete()
	{
		SetComplete ();
		// The skipped state is read from the game state, so SetSkipped must run before this for
		// the report to count the skip.
		bool skipped = GameState.Has (name + "_skipped");
		
		PublisherLib.instance.reporter.MiniGameFinished(name, skipped);
        
		if (skipped) {
			PublisherLib.instance.reporter.MiniGameSkipped(name);
		}
		if (m_needReturnToParentLocationOnComplete) {
			ReturnToParentLocation ();
		}
	}

	/// <summary>
	/// Marks the minigame as skipped, then completes it.
	/// @Override to implement it's own minigame skip functionality.
	/// </summary>
	override public void OnSkip()
	{
		base.OnSkip ();
		// Order matters: the skipped key must exist before OnComplete reports the finish.
		SetSkipped ();
		OnComplete ();
	}

	/// <summary>
	/// Sets the minigame game-state as complete (global).
	/// </summary>
	protected void SetComplete()
	{
		GameState.Set(name + SUFIX_COMPLETE);
	}

	/// <summary>
	/// Sets the game-state to skipped (global).
	/// </summary>
	protected void SetSkipped()
	{
		GameState.Set(name + "_skipped");
	}

	/// <summary>
	/// Alias of {@link #OnComplete()}, used by prefab systems.
	/// </summary>
	public void Win()
	{
		OnComplete();
	}

}
