/*
 * Connects scene hotspots to zoom, hidden-object and mini-game screens, and follows each zoom from
 * opening to closing. The link creators store the target level ID in the zone's userInfo, set a
 * cursor and a click handler, and add the zone to m_portals and to the category lists that the
 * hint searches read. Opening a zoom loads its screen and records the ID in m_requestedZooms. When
 * the "ScreenStarted" notification names that screen, ScreenStarted calls OnZoomOpen and
 * subscribes OnZoomClose, which may hide the portal and clears m_is_zoom_open.
 */
using UnityEngine;
using Actions;

public partial class Scene : Screen
{
    #region zoom
    public void CreateFSZoomLink(ActiveZone portal, string levelID, Cursor.Type? cursor = null)
    {
        // A full-screen zoom is an ordinary level link that runs GoToLevel on click, so
        // CreateLevelLink also registers it in m_portals under levelID.
        CreateLevelLink(portal, levelID, cursor);
        if (portal != null)
        {
            m_zooms.Add(portal);
            // GlobalHintCandidate reads this flag for "_zoom_" portals whose cursor isn't Zoom and
            // reports such a zone through "is_portal_hinted".
            GameState.Set(levelID + "_is_fs_zoom", true);
            // The star is added when the cursor is left out or is Zoom; any other cursor passed in
            // gets no star.
            if (cursor == null || (cursor == Cursor.Type.Zoom && cursor != null))
                AddAttractionStar(portal);
        }
    }

    public void CreateFSZoomLink(string activeZoneName, string levelID, Cursor.Type? cursor = null)
    {
        CreateFSZoomLink(GetObject<ActiveZone>(activeZoneName, false), levelID, cursor);
    }

    public void CreateZoomLink(ActiveZone portal, string levelID)
    {
        if (portal != null)
        {
            // If porta disable - than don't give him effect
            if (!GameState.Has(levelID + SUFIX_DISABLED))
            {
                portal.onMouseClick += OpenZoom;
                portal.userInfo.Add("levelID", levelID);

                portal.userInfo.Add("zoomPortal", true);

                portal.cursor = Cursor.Type.Zoom;

                AddAttractionStar(portal);
            }
            else
                portal.Hide();

            // PS Zoom always in list for disable/enable compability
            m_zooms.Add(portal);
            // m_portals is a Dictionary, so a second link with the same levelID throws.
            // OnZoomClose later finds the zone by the zoom screen's name, so that name must equal
            // this levelID.
            m_portals.Add(levelID, portal);
        }
    }

    public void CreateZoomLink(string activeZoneName, string levelID)
    {
        CreateZoomLink(GetObject<ActiveZone>(activeZoneName, false), levelID);
    }

    protected virtual void OnZoomOpen(ZoomScene zoom)
    {
    }

    protected void OpenZoom(MouseResponder portal)
    {
        string levelID = portal.userInfo["levelID"] as string;
        OpenZoom(levelID);
    }

    protected void OpenZoomByReleaseTool(MouseResponder portal)
    {
        SetupLoadingAnimationPos(portal);
        TouchScreenHint.DestroyAllNavigationCursor(this);


        OpenZoom(portal.userInfo["levelID"] as string);
        // Stays true until OnZoomClose resets it, so OpenZoomOnTouchScreen ignores further taps
        // while the zoom is loading or open.
        m_is_zoom_open = true;
    }

    protected void OpenZoom(string zoomLevelID)
    {
        App.LoadScreen(zoomLevelID);
        m_requestedZooms.Add(zoomLevelID);
        // Static and shared by all scenes: while it is true, GoToLevel skips dropping the held
        // tool. OnWrongTool sets it back to false.
        m_dontDropTool = true;

        OnZoomOpenEx(zoomLevelID);
    }

    void OpenZoomOnTouchScreen(MouseResponder portal)
    {
        if (m_is_zoom_open)
        {
            return;
        }

        object o;
        // && binds tighter than ||, so the zoom opens when the zone already showed its navigation
        // cursor or when a tool is held; otherwise the tap only shows the cursor.
        if (portal.userInfo.TryGetValue("cursorShowed", out o) && (bool)o ||
            InventoryPanel.instance.activeTool != null)
        {
            SetupLoadingAnimationPos(portal);
            TouchScreenHint.DestroyAllNavigationCursor(this);


            OpenZoom(portal.userInfo["levelID"] as string);
            m_is_zoom_open = true;
        }
        else TouchScreenHint.ShowNavigationCursor(portal);
    }

    void OpenZoom(GameEvent gameEvent)
    {
        // Flags the event as processed, then repeats the steps of OpenZoom(string) for the
        // author's level ID.
        gameEvent.processed = true;
        string levelID = gameEvent.author.userInfo["levelID"] as string;
        App.LoadScreen(levelID);
        m_requestedZooms.Add(levelID);
        m_dontDropTool = true;

        OnZoomOpenEx(levelID);
    }
    //==============================
    // ZOOM CLOSE
    //==============================
    public virtual void OnZoomClose(ZoomScene zoom)
    {
        // A zoom that closes while disabled hides its portal, which is found by the zoom's name in
        // m_portals.
        if (!zoom.enabled && m_portals.ContainsKey(zoom.name))
        {
            ActiveZone az = m_portals[zoom.name];
            az.Hide();
        }
        m_is_zoom_open = false;
        OnZoomCloseEx();
    }

    void ScreenStarted(Notification notify)
    {
        Screen scr = notify.sender as Screen;
        foreach (string s in m_requestedZooms)
        {
            if (s == scr.name)
            {
                ZoomScene zs = scr as ZoomScene;
                OnZoomOpen(zs);
                zs.onClose += OnZoomClose;
                // Removing from the list inside the foreach would break the enumeration on its
                // next step, so the loop stops right after. Only the first matching request is
                // consumed.
                m_requestedZooms.Remove(s);
                break;
            }
        }
    }

    #endregion zoom

    #region Hidden Object
    // Hidden Object
    public void CreateHOLink(ActiveZone portal, string levelID)
    {
        // Hidden-object links always use the Zoom cursor and are collected in m_hiddenObjects,
        // which HintCandidate offers whenever the zone is clickable.
        CreateLevelLink(portal, levelID, Cursor.Type.Zoom);
        if (portal != null)
        {
            m_hiddenObjects.Add(portal);
        }
    }

    public void CreateHOLink(string activeZoneName, string levelID)
    {
        CreateHOLink(GetObject<ActiveZone>(activeZoneName, false), levelID);
    }
    #endregion Hidden Object


    #region MiniGame
    public void CreateMGLink(ActiveZone portal, string levelID, Cursor.Type? cursor = null)
    {
        CreateLevelLink(portal, levelID, cursor);
        if (portal != null)
        {
            // m_miniGames feeds both hint searches, which read each zone's "levelID" to judge
            // whether the mini-game is ready.
            m_miniGames.Add(portal);
        }
    }

    public void CreateMGLink(string activeZoneName, string levelID, Cursor.Type? cursor = null)
    {
        CreateMGLink(GetObject<ActiveZone>(activeZoneName, false), levelID, cursor);
    }
    #endregion
}
