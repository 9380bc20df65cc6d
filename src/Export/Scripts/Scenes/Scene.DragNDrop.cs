/*
 * Holds most of a scene's runtime behaviour: lifecycle hooks, level links, task registration, edge
 * scrolling with its indicators, lock-crack mini-games and the two hint searches. Awake builds the
 * root task, the fade plane and the "ScreenStarted" observer. Start makes this the current scene
 * and binds right-click to dropping the held tool. Tasks live both under m_globalTask and, while
 * incomplete, in m_activeTasks keyed by trigger name. GlobalHintCandidate and HintCandidate read
 * those tasks, the portal lists and GameState to return a screen position to hint at, and they
 * store the chosen zone's name in GameState so that consecutive hints move between zones.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Actions;

public partial class Scene : Screen
{
    /// <summary>
    /// Assigned in Start, so it refers to the scene that started most recently, not necessarily the
    /// one on top.
    /// </summary>
    public static Scene CurrentScene;

    public string ReturnLocationID { get { return m_returnLocationID; } }
    protected string m_returnLocationID = string.Empty;	// used to override default "back" action
    protected string m_lastHintedName = string.Empty;

    /// <summary>
    /// Maps a level ID to the zone that leads there. It is filled by CreateLevelLink,
    /// CreateZoomLink and CreateLockcrackLink, and Dictionary.Add throws if the same level ID is
    /// linked twice. OnZoomClose, OnLockClose, OnStart and both hint searches look zones up here.
    /// </summary>
    Dictionary<string, ActiveZone> m_portals = new Dictionary<string, ActiveZone>();

    public Dictionary<string, List<Task>> activeTasks
    {
        get { return m_activeTasks; }
    }
    /// <summary>
    /// Trigger name to the tasks on that trigger that were still incomplete when registered.
    /// Completed tasks are never removed, so every reader checks complete itself.
    /// </summary>
    Dictionary<string, List<Task>> m_activeTasks = new Dictionary<string, List<Task>>();
    protected bool m_complete;
    public bool complete
    {
        get { return m_complete; }
        set { m_complete = true; }
    }


    /// <summary>
    /// Zones that should be hinted as soon as any of their listed tools is held and assembled;
    /// filled by RegisterClosesApplyTool.
    /// </summary>
    Dictionary<MouseResponder, List<string>> m_closesApplyTools = new Dictionary<MouseResponder, List<string>>();
    /// <summary>
    /// Zones added by RegisterZoneForHint; HintCandidate offers each one whenever it is clickable.
    /// </summary>
    List<MouseResponder> m_zonesForHint = new List<MouseResponder>();

    /// <summary>
    /// Static, so a value set by one scene carries into the next; see GoToLevel.
    /// </summary>
    public static bool m_dontDropTool;

     public Dictionary<string, ActiveZone> portals { get { return m_portals; } }

    // Zooms
    protected List<ActiveZone> m_zooms = new List<ActiveZone>();
    // HOs
    private List<ActiveZone> m_hiddenObjects = new List<ActiveZone>();
    // MGs
    private List<ActiveZone> m_miniGames = new List<ActiveZone>();
    protected ColorPlane m_fade;
    List<string> m_requestedZooms = new List<string>();
    protected List<string> m_hintIgnoredTasks = new List<string>();
    /// <summary>
    /// Starts true, but OnStart sets it to false, and the tool-fly callbacks reload the inventory
    /// only when it is true.
    /// </summary>
    bool m_isNeedToReloadInventoryOnToolBeginFly = true;
    [SerializeField]
    private List<GameObject> m_objectsForDestroy = new List<GameObject>();

    /// <summary>
    /// Set when a zoom is opened from a tap or a released tool, and cleared by OnZoomClose.
    /// </summary>
    bool m_is_zoom_open = false;

    /// <summary>
    /// These four lists are rebuilt by each GlobalHintCandidate call and filled by FindActiveTasks.
    /// activeApplyToolTaskZones and activeApplyToolTaskToolNames grow together, so equal indices
    /// pair a zone with its tool.
    /// </summary>
    List<MouseResponder> activeFindToolTaskZones;
    List<MouseResponder> activeApplyToolTaskZones;
    List<string> activeApplyToolTaskToolNames;
    List<MouseResponder> activeTriggerTaskZones;

    public override void Awake()
    {
        // The root task is named after the scene; every AddXXXTask adds its task under it.
        m_globalTask = new Task(name + "_global");

        base.Awake();
        OnAwakeScrollable();
        OnAwake();

        // Removed again in OnDestroy, so a destroyed scene no longer receives screen starts.
        NotificationCenter.AddObserver("ScreenStarted", ScreenStarted);

        GameObject go = new GameObject("__fade");
        m_fade = go.AddComponent<ColorPlane>();
        // The plane spans the whole view, with its hot spot at the centre.
        m_fade.hotSpot = new UnityEngine.Vector2(UI.viewSize.x / 2, UI.viewSize.y / 2);
        m_fade.Init(new UnityEngine.Vector2(UI.viewSize.x, UI.viewSize.y));
        go.transform.parent = transform;
        // The scene's own local position is subtracted so that the plane lands at the screen
        // centre wherever the scene is placed; z -700 keeps it in front of the scene content.
        go.transform.localPosition = new UnityEngine.Vector3(App.ScreenWidth / 2, App.ScreenHeight / 2, -700f) - transform.localPosition;
        go.renderer.material.color = UnityEngine.Color.black;
        m_fade.opacity = 0.5f;
        // The fade stays hidden at half black until ShowPostCard fades it in.
        m_fade.Hide();
        DestroyObjectsIfNeeded();
        // Clears this scene's needed-visit flag each time the scene wakes.
        isNeededVisit = false;
    }

    public override void Start()
    {
        base.Start();
        CurrentScene = this;
        MouseResponder[] responders = this.GetComponentsInChildren<MouseResponder>();
        foreach (MouseResponder m in responders)
            m.onRightMouseDown = DropActiveTool;
        // OnStart reads the visited flag before the next line sets it, so m_isFirstVisit is true
        // on the first entry only.
        OnStart();

        // SetIfNot writes the flag only when it is absent, so later visits leave it unchanged.
        GameState.SetIfNot(name + SUFIX_VISITED, true);
    }

    public override void OnLeave()
    {
        // Saves the find-tool and trigger flags for this scene so that IsHaveFindTools and
        // IsHaveTriggers give other scenes the state at leaving time.
        RecalcTasksFlag();
        OnLeaveEx();

        //save activate transition.
        GlobalHint.RewriteGameInfo(this);
        base.OnLeave();
    }

 
    public override void OnDestroy()
    {
        base.OnDestroy();
        NotificationCenter.RemoveObserver(ScreenStarted);
    }

    void DestroyObjectsIfNeeded()
    {
        // The listed objects are destroyed only when UI.needOptimizeGraphics is set; otherwise
        // they stay.
        if (UI.needOptimizeGraphics)
        {
            foreach (var gameObject in m_objectsForDestroy)
            {
                Destroy(gameObject);
            }
        }
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        OnUpdate(timeDelta);
    }

    Task m_globalTask;
    public Task globalTask { get { return m_globalTask; } }

    #region Attraction Star
    protected void AddAttractionStar(GameElement obj)
    {
        DoAddAttractionStar(obj);
    }
    #endregion Attraction Star

    #region Zoom
    public void ZoomOut()
    {
        ZoomedScreen zs = gameObject.GetComponent<ZoomedScreen>();
        if (zs != null)
            zs.ZoomToMinScale();
    }

    public void ZoomOut(float waitToUnlock)
    {
        ZoomedScreen zs = gameObject.GetComponent<ZoomedScreen>();
        if (zs != null)
            zs.ZoomToMinScale(waitToUnlock);
    }
    #endregion Zoom

    // other scenes' names: cursorType, pit, easyTargetPos for cursor; isPaired, backwardTransition for isPortalBack
    public void CreateLevelLink(ActiveZone portal, string levelID, Cursor.Type? cursor = null, Cursor.Type? cursorType = null,
        Cursor.Type? pit = null, Cursor.Type? easyTargetPos = null, bool isPaired = false, bool backwardTransition = false)
    {
        // The extra parameters are aliases; the first non-null one wins, so cursor takes priority
        // over cursorType, then pit, then easyTargetPos.
        cursor = cursor ?? cursorType ?? pit ?? easyTargetPos;
        // Either flag makes this link the scene's back target, which SetOnButtonBackAction binds
        // to the back button and OnStart uses to place the return portal.
        if (isPaired || backwardTransition)
            m_returnLocationID = levelID;
        if (portal != null)
        {
            portal.onMouseClick += GoToLevel;
            portal.userInfo.Add("levelID", levelID);

            // With no cursor given, a level link shows MoveUp.
            portal.cursor = (cursor == null) ? Cursor.Type.MoveUp : (Cursor.Type)cursor;
            // Throws if levelID already has a link in this scene.
            m_portals.Add(levelID, portal);
        }
    }

    public void CreateLevelLink(string activeZoneName, string levelID, Cursor.Type? cursor = null)
    {
        ActiveZone activeZone = GetObject<ActiveZone>(activeZoneName, false);
        CreateLevelLink(activeZone, levelID, cursor);
    }

    public void CreateLevelLink(ActiveZone activeZone, string levelID, bool isPortalBack, Cursor.Type? cursor = null)
    {
        if (isPortalBack)
        {
            // Marking the link as the way back only sets m_returnLocationID; the link itself is
            // created as usual.
            m_returnLocationID = levelID;
        }
        CreateLevelLink(activeZone, levelID, cursor);
    }

    /// <summary>
    /// Puts the loading animation at the portal, raised to TouchScreenHint.minLowBound when the
    /// portal sits lower than that.
    /// </summary>
    void SetupLoadingAnimationPos(MouseResponder portal)
    {
        UnityEngine.Vector2 pos = portal.transform.position;
        if (pos.y < TouchScreenHint.minLowBound)
            pos.y = TouchScreenHint.minLowBound;
        LoadingAnimation.animationPos = pos;
    }

    protected void GoToLevel(MouseResponder portal)
    {
        // When a tool is held, m_dontDropTool is false and the tool wasn't taken by click, a click
        // first tries to drop the tool. If DropActiveTool returns true, that click does nothing
        // else and the level isn't loaded.
        if (InventoryPanel.instance != null)
            if (!m_dontDropTool)
                if (!InventoryPanel.instance.toolTakedByClick)//apply tool by click
                    if (InventoryPanel.instance.DropActiveTool(true, true))
                        return;
        // Input is blocked before loading, and the portal then ignores the mouse so that repeated
        // clicks can't load twice.
        m_inputBlocker.Show();
        App.LoadLevel(portal.userInfo["levelID"] as string);
        portal.ignoreMouse = true;
    }

    protected void GoToLevel(string levelID)
    {
        if (InventoryPanel.instance != null)
            if (!m_dontDropTool)
                if (!InventoryPanel.instance.toolTakedByClick)//apply tool by click
                    if (InventoryPanel.instance.DropActiveTool(true, true))
                        return;
        m_inputBlocker.Show();
        App.LoadLevel(levelID);
    }

    protected void GoToLevelAt(float time, string levelID)
    {
        // Input is blocked immediately, while the level loads only when the timer fires `time`
        // seconds later.
        m_inputBlocker.Show();
        AddTimer(time, t =>
        {
            GoToLevel(levelID);
        });
    }

    protected void GoToLevelAt(float time, ActiveZone portal)
    {
        m_inputBlocker.Show();
        AddTimer(time, t =>
        {
            GoToLevel(portal);
        });
    }

    protected void ScrollTo(float posX, Action onFinish = null)
    {
        // Uses a one-second scroll.
        ScrollTo(posX, 1, onFinish);
    }

    protected void ScrollTo(float posX, float duration, Action onFinish = null)
    {
        // Tweens the scene's x from its current value to posX over duration seconds, then runs
        // onFinish if one was given.
        float fromX = x;
        FloatAction fa = FloatAction.Create("x", this, duration, fromX, posX);
        Sequence s = Sequence.Create(fa,
                                     CallFunc.Create(() =>
                                                            {
                                                                if (onFinish != null)
                                                                    onFinish();
                                                            }));
        RunAction(s);
    }

    #region Tasks AND Triggers

    #region Apply Tool Task
    // ignoreIfApplied: other scenes' name for multiuse
    public ApplyToolTask AddApplyToolTask(string toolName, GameElement trigger, Action<Task> callback, string tip, bool multiuse = false, bool ignoreIfApplied = false)
    {
        // ignoreIfApplied is an alias that also turns on multiuse.
        multiuse = multiuse || ignoreIfApplied;
        // This click handler is added on top of the task: the tip shows only when no tool is held,
        // so applying a tool doesn't also show it.
        trigger.onMouseClick += responder =>
        {
            if (InventoryPanel.instance.activeTool == null)
                ShowTip(tip);
        };

        return AddApplyToolTask(toolName, trigger, callback, multiuse);
    }

    public ApplyToolTask AddApplyToolTask(string toolName, GameElement trigger, Action<Task> callback, bool multiuse, params string[] tip)
    {
        trigger.onMouseClick += responder =>
        {
            if (InventoryPanel.instance.activeTool == null)
                ShowTip(tip[Randomizer.Int(0, tip.Length - 1)]);
        };

        return AddApplyToolTask(toolName, trigger, callback, multiuse);
    }
    #endregion

    #region Trigger
    public void AddTrigger(MouseResponder trigger, Action<MouseResponder> callback, Cursor.Type cursor, bool tapAndPosint = false)
    {
        // The cursor is set on the same line after the return, so it changes only when both
        // trigger and callback are given.
        if (trigger == null || callback == null)
            return; trigger.cursor = cursor;

        Action<MouseResponder> dropCallback = mrsp =>
        {
            // The callback runs only when there is no inventory panel or when no tool was dropped,
            // so a click made with a held tool only drops it.
            if (InventoryPanel.instance == null || !InventoryPanel.instance.DropActiveTool(true, true))
                callback(trigger);
        };
        // With tapAndPosint the callback runs on mouse down instead of on a full click.
        if (tapAndPosint) trigger.onMouseDown += dropCallback;
        else trigger.onMouseClick += dropCallback;
    }
    #endregion

    #region Find Tool Task
    public FindToolTask AddFindGemTask(string gem, GameObject gemObj, GameElement trigger, Action<Task> callback = null)
    {
        // Either trigger or gemObj may be null: the trigger falls back to the GameElement on
        // gemObj, and gemObj falls back to the trigger's GameObject. With neither, or with no
        // GameElement on gemObj, no task is made and null is returned.
        if (trigger == null)
        {
            if (gemObj == null)
            {
                return null;
            }

            trigger = gemObj.GetComponent<GameElement>();

            if (trigger == null)
            {
                return null;
            }
        }

        if (gemObj == null)
        {
            gemObj = trigger.gameObject;
        }

        // Behaves like AddFindToolTask except for the completion handler: OnGemFound flies the
        // item to the panel instead of opening ToolFoundScreen.
        trigger.cursor = Cursor.Type.HandAnimated;
        FindToolTask t = new FindToolTask(gem, gemObj, trigger);
        t.onComplete += OnGemFound;
        // RecalcFindToolsFlag(true) never passes its inner test, so finishing any find task sets
        // "<scene>_is_has_find_tools" to false until the next RecalcTasksFlag, which OnLeave runs.
        t.onComplete += a =>
        {
            GameState.Remove(trigger.name + "_trigger_active");
            RecalcFindToolsFlag(true);
        };

        if (callback != null) t.onComplete += callback;
        m_globalTask.AddSubtask(t);

        AddAttractionStar(trigger);
        // Only tasks still incomplete at registration are indexed for hints and flags.
        if (!t.complete)
        {
            List<Task> taskList = null;
            if (m_activeTasks.ContainsKey(trigger.name))
            {
                taskList = m_activeTasks[trigger.name];
            }
            else
            {
                taskList = new List<Task>();
                m_activeTasks.Add(trigger.name, taskList);
            }
            taskList.Add(t);
        }

        return t;
    }

    /// <summary>
    /// When the task is already complete, only leftovers are removed: the trigger is hidden and the
    /// reference object destroyed. Otherwise the tool is created or fetched, one more piece is
    /// counted, and the item flies to the panel; the inventory reloads afterwards only while
    /// m_isNeedToReloadInventoryOnToolBeginFly is true.
    /// </summary>
    private void OnGemFound(Task task)
    {
        FindToolTask t = task as FindToolTask;
        if (t.complete)
        {
            if (t.trigger != null)
            {
                t.trigger.Hide();
            }

            if (t.reference != null)
            {
                Destroy(t.reference);
                t.reference = null;
            }
        }
        else
        {
            // Hide trigger
            if (t.trigger != null)
            {
                t.trigger.Hide();
            }


            GameObject refObj = t.reference;

            Tool newTool = null;
            if (!Tools.Have(t.toolName))
            {
                newTool = Tools.Add(t.toolName);
            }
            else
            {
                newTool = Tools.Get(t.toolName);
            }

            // For a tool in pieces each find adds one: with pieces 3, after two finds piecesFound
            // is 2 and both hint searches still treat the tool as unusable until the third. t.tag
            // is stored in GameState as found.
            if (newTool.pieces > 1)
            {
                newTool.piecesFound++;
                GameState.Set(t.tag, true);
            }

            // flying stays true until the fly callback clears it, and that happens only on the
            // reload path.
            newTool.flying = true;
            ToolFoundScreen.FlyToPanel(refObj.GetComponent<GameElement>(), t.toolName, tfs =>
            {
                if (m_isNeedToReloadInventoryOnToolBeginFly)
                {
                    newTool.flying = false;
                    InventoryPanel.Reload(false);
                }
                OnToolFoundFinish(newTool);
            }, true);
        }
    }

    GameObject AddLine(UnityEngine.Vector3 start, UnityEngine.Vector3 end, UnityEngine.Color color)
    {
        // Makes a standalone two-point line, 3 units wide, in the given colour; the caller parents
        // it.
        GameObject myLine = new GameObject("line");
        UnityEngine.LineRenderer lr = myLine.AddComponent<UnityEngine.LineRenderer>();
        lr.material = new UnityEngine.Material(UnityEngine.Shader.Find("vexillum/Sprites/Normal"));
        lr.material.color = color;
        lr.SetWidth(3f, 3f);
        lr.SetVertexCount(2);
        lr.SetPosition(0, start);
        lr.SetPosition(1, end);
        return myLine;
    }

    void HighlightZones(bool flag)
    {
        // Does nothing unless App.CHEATS_ENABLED. With flag true, every ActiveZone that has a
        // BoxCollider gets a "zone_info" child with a tinted plane, its name and four border
        // lines; with flag false those children are destroyed. OnUpdate calls this when Left
        // Control goes down or up, and onResignTop clears it.
        if (!App.CHEATS_ENABLED)
        {
            return;
        }
        HighlightSizes(flag);
        ActiveZone[] zones = GetComponentsInChildren<ActiveZone>();
        foreach (var z in zones)
        {
            if (flag)
            {
                BoxCollider box = z.collider as BoxCollider;
                if (box == null)
                {
                    // Zones with other collider types, or none, get no overlay.
                    continue; 
                }
                var inGO = new GameObject("zone_info");
                inGO.transform.parent = z.transform;
                var go = new GameObject();
                go.transform.parent = inGO.transform;
                ColorPlane p = go.AddComponent<ColorPlane>();
                // The hot spot at (0, box height) anchors the plane at its top-left corner.
                p.hotSpot = new UnityEngine.Vector2(0, box.size.y);
                p.Init(box.size);
                p.opacity = 0.2f;
                
                p.transform.position = UnityEngine.Vector3.zero;
                
                // The colour encodes the zone's state; see GetZoneColor.
                p.renderer.material.color = GetZoneColor(z);
                p.ignoreMouse = true;
                TextMesh t = inGO.AddComponent<TextMesh>();

                t.text = z.name;
                t.anchor = TextAnchor.UpperLeft;
                t.alignment = TextAlignment.Left;
                t.characterSize = 15f;
                MeshRenderer meshRenderer = inGO.AddComponent<MeshRenderer>();
                meshRenderer.castShadows = true;
                meshRenderer.receiveShadows = true;
                meshRenderer.material = t.font.material;
                meshRenderer.material.color = new Color32(0xf1, 0xff, 0x00, 0xff);
                TextMeshExtensions.AlignWords(t, 600,50);
                // The label sits at the top-left corner of the collider bounds, at z -5000 so that
                // it draws in front of the scene.
                t.transform.position = new UnityEngine.Vector3(z.collider.bounds.min.x, z.collider.bounds.max.y, -5000f);

                // The four lines run along the left, top, right and bottom edges of the collider
                // bounds, each in the zone's colour.
                AddLine(new UnityEngine.Vector3(z.collider.bounds.min.x, z.collider.bounds.max.y, -5000f),
                        new UnityEngine.Vector3(z.collider.bounds.min.x, z.collider.bounds.min.y, -5000f),
                        GetZoneColor(z)).transform.parent = inGO.transform;
                AddLine(new UnityEngine.Vector3(z.collider.bounds.min.x, z.collider.bounds.max.y, -5000f),    
                        new UnityEngine.Vector3(z.collider.bounds.max.x, z.collider.bounds.max.y, -5000f),
                        GetZoneColor(z)).transform.parent = inGO.transform;
                AddLine(new UnityEngine.Vector3(z.collider.bounds.max.x, z.collider.bounds.max.y, -5000f),
                        new UnityEngine.Vector3(z.collider.bounds.max.x, z.collider.bounds.min.y, -5000f),
                        GetZoneColor(z)).transform.parent = inGO.transform;
                AddLine(new UnityEngine.Vector3(z.collider.bounds.max.x, z.collider.bounds.min.y, -5000f),
                        new UnityEngine.Vector3(z.collider.bounds.min.x, z.collider.bounds.min.y, -5000f),
                        GetZoneColor(z)).transform.parent = inGO.transform;
            }
            else
            {
                GameObject go = z.GetChild("zone_info", false);
                if (go != null)
                {
                    Destroy(go);
                }
            }
        }
    }

    void HighlightSizes(bool flag)
    {
        // Draws fixed red planes and a blue plane (ScreenWidth - 480) by ScreenHeight, all under
        // "main_size_object", and destroys that object when flag is false.
        if (flag)
        {
            float X = (App.ScreenWidth - 480);
            float Y = App.ScreenHeight;
            GameObject mainSizeGO = new GameObject("main_size_object");
            mainSizeGO.transform.parent = transform;

            GameObject leftPanel = new GameObject("left_panel");
            leftPanel.transform.parent = mainSizeGO.transform;

            ColorPlane plane = leftPanel.AddComponent<ColorPlane>();
            plane.hotSpot = UnityEngine.Vector2.zero;

            plane.transform.position = new UnityEngine.Vector3(240, 0, -6000);
            plane.Init(new UnityEngine.Vector2(328, 180));
            plane.opacity = 0.3f;
            plane.renderer.material.color = UnityEngine.Color.red;
            plane.ignoreMouse = true;

            GameObject rightPanel = new GameObject("right_panel");
            rightPanel.transform.parent = mainSizeGO.transform;

            ColorPlane rightPlane = rightPanel.AddComponent<ColorPlane>();
            rightPlane.hotSpot = new UnityEngine.Vector2(220, 0);

            rightPlane.transform.position = new UnityEngine.Vector3(1680, 0, -6000);
            rightPlane.Init(new UnityEngine.Vector2(220, 300));
            rightPlane.opacity = 0.3f;
            rightPlane.renderer.material.color = UnityEngine.Color.red;
            rightPlane.ignoreMouse = true;

            GameObject rightUpPanel = new GameObject("right_up_panel");
            rightUpPanel.transform.parent = mainSizeGO.transform;

            ColorPlane rightUpPlane = rightUpPanel.AddComponent<ColorPlane>();
            rightUpPlane.hotSpot = new UnityEngine.Vector2(250, 320);

            rightUpPlane.transform.position = new UnityEngine.Vector3(1680, 1080, -6000);
            rightUpPlane.Init(new UnityEngine.Vector2(250, 320));
            rightUpPlane.opacity = 0.3f;
            rightUpPlane.renderer.material.color = UnityEngine.Color.red;
            rightUpPlane.ignoreMouse = true;

            GameObject playSizePanel = new GameObject("size_plane");
            playSizePanel.transform.parent = mainSizeGO.transform;

            ColorPlane playSizePlane = playSizePanel.AddComponent<ColorPlane>();
            playSizePlane.hotSpot = new UnityEngine.Vector2(X / 2, Y / 2);

            // Adding the scene's x shifts the blue plane with the current scroll offset.
            playSizePlane.transform.position = new UnityEngine.Vector3(App.ScreenWidth / 2f + x, App.ScreenHeight / 2f, -2000);
            playSizePlane.Init(new UnityEngine.Vector2(X, Y));
            playSizePlane.opacity = 0.3f;
            playSizePlane.renderer.material.color = UnityEngine.Color.blue;
            playSizePlane.ignoreMouse = true;

        }
        else
        {
            GameObject go = GetChild("main_size_object", false);
            if (go != null)
            {
                Destroy(go);
            }
        }
    }

    UnityEngine.Color GetZoneColor(ActiveZone zone)
    {
        // Checks run in order: hidden zones are gray, visible zones that ignore the mouse are
        // white, and clickable zones are green.
        if (!zone.visible)
            return UnityEngine.Color.gray;
        if (zone.ignoreMouse)
            return UnityEngine.Color.white;
        return UnityEngine.Color.green;
    }

    #endregion
    #endregion

    #region Lock Cracking
    protected void OpenMGLockcrack(string levelID)
    {
        // m_lockCrackScene is static, so the requested name is visible to whichever scene's
        // MGLockStarted observer runs.
        m_lockCrackScene = levelID;
        m_dontDropTool = true;
        // While this is true, OnFreeze keeps the MGLockStarted observer and OnUnFreeze doesn't add
        // it again.
        m_lockCrackLoadingInProgress = true;
        App.LoadScreen(levelID);
    }

    protected void OpenMGLockcrack(MouseResponder portal)
    {
        string levelID = portal.userInfo["levelID"] as string;
        OpenMGLockcrack(levelID);
    }

    public void CreateLockcrackLink(ActiveZone portal, string levelID)
    {
        if (portal != null)
        {
            // A completed lock hides its portal, but the portal still goes into m_portals so that
            // OnLockClose can find it by name.
            if (!GameState.Has(levelID + SUFIX_COMPLETE))
            {
                portal.m_cursor = Cursor.Type.Zoom;
                portal.userInfo.Add("levelID", levelID);
                // Lock portals get the Zoom cursor but carry zoomPortal false, unlike zoom links.
                portal.userInfo.Add("zoomPortal", false);

                portal.onMouseClick += OpenMGLockcrack;
                AddAttractionStar(portal);
            }
            else
                portal.Hide();
            m_portals.Add(levelID, portal);
        }
        else
        {
            // A null portal is only logged; nothing is registered.
            LOG.Log("portal to MG " + levelID + " is null");
        }
    }

    public void MGLockStarted(Notification notify)
    {
        Screen scr = notify.sender as Screen;
        // Only the screen whose name matches the pending request is handled. Clearing
        // m_lockCrackScene afterwards makes later notifications fall through.
        if (m_lockCrackScene == scr.name)
        {
            LockCrackScene lsc = scr as LockCrackScene;
            OnLockOpen(lsc);
            lsc.OnClose += OnLockClose;
            m_lockCrackScene = string.Empty;
        }
    }

    void OpenLockOnTouchScreen(MouseResponder portal)
    {
        object o;
        // Same two-tap rule as OpenZoomOnTouchScreen: the lock opens when the zone already showed
        // its navigation cursor or a tool is held.
        if (portal.userInfo.TryGetValue("cursorShowed", out o) && (bool)o ||
            InventoryPanel.instance.activeTool != null)
        {
            SetupLoadingAnimationPos(portal);
            TouchScreenHint.DestroyAllNavigationCursor(this);

            OpenMGLockcrack(portal.userInfo["levelID"] as string);
        }
        else TouchScreenHint.ShowNavigationCursor(portal);
    }

    public virtual void ValidateLayers()
    {
    }

    public virtual void OnLockOpen(LockCrackScene scene)
    {

    }

    public virtual void OnLockClose(LockCrackScene scene)
    {
        ValidateLayers();
        SetOnButtonBackAction();
        // The indexer throws if the lock scene's name has no entry in m_portals, so a completed
        // lock must have been linked through CreateLockcrackLink.
        if (GameState.Has(scene.name + SUFIX_COMPLETE))
            m_portals[scene.name].Hide();
    }

    public override void OnFreeze()
    {
        base.OnFreeze();
        // While a lock-crack screen is loading, the observer stays registered so that the started
        // notification still reaches this scene.
        if (!m_lockCrackLoadingInProgress)
            NotificationCenter.RemoveObserver(MGLockStarted);
    }

    public override void OnUnFreeze()
    {
        base.OnUnFreeze();
        // Trace: OpenMGLockcrack sets the flag, OnFreeze keeps the observer, and OnUnFreeze then
        // resets the flag instead of adding a second observer. Without a load in progress,
        // OnFreeze removes the observer and OnUnFreeze adds it back.
        if (!m_lockCrackLoadingInProgress)
            NotificationCenter.AddObserver("MGLockStarted", MGLockStarted);
        else
            m_lockCrackLoadingInProgress = false;
    }
    #endregion

    // Zooms
    #region OnZoomOpen, OnZoomClose
    #region OnZoomOpen
    void OnZoomOpenEx(string zoomID)
    {
        // A scene that isn't a ZoomScene hands a frozen internoise to the zoom through
        // ZoomScene.ContinuedInternoise after unfreezing it, or clears that static when it has
        // none. A ZoomScene opening another zoom only unfreezes the internoise it already carries.
        if (GetComponent<ZoomScene>() == null)
        {
            if (m_internoise != null && m_internoise.frozen)
            {
                m_internoise.UnFreeze();
                ZoomScene.ContinuedInternoise = m_internoise;
            }
            else ZoomScene.ContinuedInternoise = null;
        }
        else if (ZoomScene.ContinuedInternoise != null && ZoomScene.ContinuedInternoise.frozen)
        {
            ZoomScene.ContinuedInternoise.UnFreeze();
        }
    }
    #endregion OnZoomOpen
    #endregion

    #region Scrolling
    public UnityEngine.Camera camera { get { return m_camera; } set { m_camera = value; } }

    protected bool m_scrolled;
    protected ActiveZone m_zoneScrolledLeft;
    protected ActiveZone m_zoneScrolledRight;

    [SerializeField]
    protected UnityEngine.Camera m_camera;

    protected Sprite m_sceneSprite;

    void OnAwakeScrollable()
    {
    }

    protected float m_scrollLeftDistance;
    protected float m_scrollRightDistance;

    protected Sprite m_layerIndicatorLeft;
    protected Sprite m_layerIndicatorRight;

    /// <summary>
    /// The indicator is rechecked only when the value really changes and scrolling is active.
    /// </summary>
    public float scrollLeftDistance
    {
        get { return m_scrollLeftDistance; }
        set
        {
            if (m_scrollLeftDistance != value)
            {
                m_scrollLeftDistance = value;
                if (scrolled)
                    ValidateLeftScrollIndicator();
            }
        }
    }

    public float scrollRightDistance
    {
        get { return m_scrollRightDistance; }
        set
        {
            if (m_scrollRightDistance != value)
            {
                m_scrollRightDistance = value;
                if (scrolled)
                    ValidateRightScrollIndicator();
            }
        }
    }

    public virtual bool scrolled
    {
        get
        {
            return m_scrolled;
        }
        set
        {
            if (m_scrolled != value)
            {
                // Runs only on a real change, so setting the same value twice doesn't rebuild or
                // destroy the edge zones.
                SetScrollActive(value, false);
            }
        }
    }

    protected void SetScrollActive(bool active, bool scrollOnlyScale)
    {
        if (active)
        {
            // Each edge zone is ZONE_SCROLLED_WIDTH (100) wide and as tall as the view, placed at
            // the left and right sides at mid-height; hovering them drives ScrollSceneIfNeeded.
            m_zoneScrolledLeft = CreateScrolledZone("zone_scrolled_left",
                   new UnityEngine.Vector2(UI.leftSide + 50f - 5, App.ScreenHeight / 2),
                   new UnityEngine.Vector2(ZONE_SCROLLED_WIDTH, UI.viewSize.y));
            m_zoneScrolledRight = CreateScrolledZone("zone_scrolled_right",
                   new UnityEngine.Vector2(UI.rightSide - 50f, App.ScreenHeight / 2),
                   new UnityEngine.Vector3(ZONE_SCROLLED_WIDTH, UI.viewSize.y));

            m_zoneScrolledLeft.cursor = Cursor.Type.MoveLeft;
            m_zoneScrolledRight.cursor = Cursor.Type.MoveRight;
        }
        else if (m_scrolled)
        {
            // Edge zones and indicators are destroyed only when scrolling was on, so turning off a
            // scene that never scrolled is harmless.
            if (m_zoneScrolledLeft != null)
                Destroy(m_zoneScrolledLeft.gameObject);
            if (m_zoneScrolledRight != null)
                Destroy(m_zoneScrolledRight.gameObject);

            DestroyScrollIndicators();
        }

        // The flag is written last, after the branch above has already read the old value.
        m_scrolled = active;
    }

    void OnPositionChange(GameElement ge)
    {
        ScrolledView sView = GetComponent<ScrolledView>();
        // Reaching either ScrolledView frontier, as compared by MathHelper.IsSame, runs the
        // matching end action, which hides that edge zone and stops inertia.
        if (ge == this && sView != null)
        {
            if (MathHelper.IsSame(x, sView.leftFrontier))
            {
                ScrollLeftEndAction();
            }
            else if (MathHelper.IsSame(x, sView.rightFrontier))
            {
                ScrollRightEndAction();
            }
        }
    }

    ActiveZone CreateScrolledZone(string name, UnityEngine.Vector2 zonePosition, UnityEngine.Vector2 size)
    {
        GameObject go = new GameObject(name);
        ActiveZone az = go.AddComponent<ActiveZone>();
        UnityEngine.BoxCollider bc = go.AddComponent<UnityEngine.BoxCollider>();
        bc.size = size;
        // The zone gets only a BoxCollider of the given size, at z -910.
        go.transform.localPosition = new UnityEngine.Vector3(zonePosition.x,
                                                             zonePosition.y,
                                                             -910.0f);
        return az;
    }

    protected string lastHintedName
    {
        get
        {
            // Kept in GameState per scene, so the hint rotation survives leaving and re-entering;
            // it defaults to an empty string.
            return (string)GameState.Get(name+"_lastHintedName", string.Empty);
        }
        set
        {
            GameState.Set(name+"_lastHintedName", value);
        }
    }

    #region Horizontal scroll arrows
    protected void BlinkScrollArrowsIfNeeded()
    {
        // Blinks only when SetIfNot returns true for the per-scene key "<scene>indicators_blink".
        if (GameState.SetIfNot(name + "indicators_blink", true))
        {
            IlluminateScrollsIndicator();
        }
    }

    protected virtual void ValidateScrollIndicators()
    {
        ValidateLeftScrollIndicator();
        ValidateRightScrollIndicator();
    }

    private void ValidateLeftScrollIndicator()
    {
        // Example: with m_scrollLeftDistance 200, the left arrow hides at x 200 and shows at x
        // 150.
        if (x >= m_scrollLeftDistance)
        {
            HideLeftScrollIndicator();
        }
        else
        {
            ShowLeftScrollIndicator();
        }
    }

    private void ValidateRightScrollIndicator()
    {
        // Example: with m_scrollRightDistance 300, the right arrow hides once x reaches -300.
        if (x <= -m_scrollRightDistance)
        {
            HideRightScrollIndicator();
        }
        else
        {
            ShowRightScrollIndicator();
        }
    }

    void OnPositionDidChange(GameElement scrollObject)
    {
        ValidateScrollIndicators();
    }

    protected virtual void CreateScrollIndicators()
    {
        // skipMessage is true when the left indicator already existed, so the five-second
        // auto-hide timer is started only when the indicators are first built.
        bool skipMessage = m_layerIndicatorLeft != null;
        if (m_layerIndicatorLeft == null)
        {
            m_layerIndicatorLeft = Sprite.Create("indicator_left",
                                                Shader.Find("vexillum/Sprites/NormalShiny"),
                                                WebPTexturesCache.GetTextureEx("gui/common/scene_skroll_indicator"),
                                                new UnityEngine.Vector2(170, 86));
            m_layerIndicatorLeft.HotSpotToCenter();
            m_layerIndicatorLeft.transform.localPosition =
                new UnityEngine.Vector3(55, -120, 0) + new UnityEngine.Vector3(50, App.ScreenHeight / 2, -5500);
            // Rotated 180 degrees so that it points opposite to the right indicator, which uses
            // the same texture.
            m_layerIndicatorLeft.transform.eulerAngles = new UnityEngine.Vector3(0, 0, 180);
            m_layerIndicatorLeft.ignoreMouse = true;
        }

        if (m_layerIndicatorRight == null)
        {

            m_layerIndicatorRight = Sprite.Create("indicator_right",
                                                 Shader.Find("vexillum/Sprites/NormalShiny"),
                                                 WebPTexturesCache.GetTextureEx("gui/common/scene_skroll_indicator"),
                                                 new UnityEngine.Vector2(170, 86));
            m_layerIndicatorRight.HotSpotToCenter();
            m_layerIndicatorRight.transform.localPosition =
                new UnityEngine.Vector3(-55, -120, 0) + new UnityEngine.Vector3(App.ScreenWidth - 50, App.ScreenHeight / 2, -5500);
            m_layerIndicatorRight.ignoreMouse = true;
        }
        if (!skipMessage)
        {
            this.AddTimer(5, (t) =>
            {
                // Once "<scene>_hide_scrolls" is set, ShowLeftScrollIndicator and
                // ShowRightScrollIndicator no longer show the arrows in this scene.
                GameState.Set(name + "_hide_scrolls", true);
                HideScrollIndicators();
            });
        }

    }

    public void DestroyScrollIndicators()
    {
        if (m_layerIndicatorLeft != null)
        {
            // Destroyed immediately and set to null so that CreateScrollIndicators builds new ones
            // the next time.
            DestroyImmediate(m_layerIndicatorLeft.gameObject);
            m_layerIndicatorLeft = null;
        }

        if (m_layerIndicatorRight != null)
        {
            DestroyImmediate(m_layerIndicatorRight.gameObject);
            m_layerIndicatorRight = null;
        }
    }

    void IlluminateScrollsIndicator()
    {
        if (m_layerIndicatorLeft != null && m_layerIndicatorRight != null)
        {
            // One pass brightens to 1 and back to 0 over 0.2 s each; Repeat runs it three times,
            // about 1.2 s in total.
            IlluminateTo iTo = IlluminateTo.Create(0.2f, 1);
            IlluminateTo iToMain = IlluminateTo.Create(0.2f, 0);
            Sequence s = Sequence.Create(iTo, iToMain);
            SingleAction r = Repeat.Create(s, 3);
            m_layerIndicatorLeft.RunAction(r);
            // The right indicator gets a clone so that the two sprites don't share one action
            // instance.
            m_layerIndicatorRight.RunAction(r.Clone());
        }
    }

    void HideLeftScrollIndicator()
    {
        if (m_layerIndicatorLeft != null)
            m_layerIndicatorLeft.Hide();
    }

    void HideRightScrollIndicator()
    {
        if (m_layerIndicatorRight != null)
            m_layerIndicatorRight.Hide();
    }

    protected void HideScrollIndicators()
    {
        HideLeftScrollIndicator();
        HideRightScrollIndicator();
    }

    void ShowLeftScrollIndicator()
    {
        // The persistent hide flag wins over position, so the arrows stay hidden after the first
        // timeout even while scrolling is still possible.
        if (!(bool)GameState.Get(name + "_hide_scrolls", false) && m_layerIndicatorLeft != null)
        {
            m_layerIndicatorLeft.Show();
            m_layerIndicatorLeft.ignoreMouse = true;
        }
    }

    void ShowRightScrollIndicator()
    {
        if (!(bool)GameState.Get(name + "_hide_scrolls", false) && m_layerIndicatorRight != null)
        {
            m_layerIndicatorRight.Show();
            m_layerIndicatorRight.ignoreMouse = true;
        }
    }

    void ShowScrollIndicators()
    {
        ShowLeftScrollIndicator();
        ShowRightScrollIndicator();
    }
    #endregion Horizontal scroll arrows

    public override void OnBecameTop()
    {
        base.OnBecameTop();
    }

    public override void OnResignTop()
    {
        base.OnResignTop();
    }

    public void CorrectPos()
    {
        ScrolledView sView = GetComponent<ScrolledView>();
        if (sView != null)
        {
            sView.CorrectPos();
        }
    }
    #endregion Scrolling

    protected bool isNeededVisit 
    {
        // Write-only: true sets "<scene><SUFIX_NEEDED_VISIT>" in GameState and false removes it.
        set
        {
            if (value)
            {
                GameState.Set(name + SUFIX_NEEDED_VISIT, true);
            }
            else
            {
                GameState.Remove(name + SUFIX_NEEDED_VISIT);
            }
        }
    }

    public void SetNeedToVisitScene(string sceneName)
    {
        // Marks another scene by name; hint searches then treat it as a candidate through
        // IsSceneNeededVisit.
        GameState.Set(sceneName + SUFIX_NEEDED_VISIT);
    }

    public bool IsSceneNeededVisit(string sceneName)
    {
        return GameState.Has(sceneName + SUFIX_NEEDED_VISIT);
    }

    //-------------------------------
    // Recalc flags
    //-------------------------------
    #region Recalc flags
    protected void RecalcFindToolsFlag(bool taskComplete = false)
    {
        // Sets "<scene>_is_has_find_tools" to true at the first indexed find task that is
        // incomplete, still has its reference object, and whose trigger is clickable or flagged
        // "_trigger_active"; otherwise sets it to false. With taskComplete true no task can pass,
        // so the flag always ends up false.
        foreach (var pair in activeTasks)
        {
            foreach (Task t in pair.Value)
            {
                FindToolTask ftt = t as FindToolTask;
                if (!taskComplete && ftt != null && ftt.reference != null && !ftt.complete)
                {
                    if (!ftt.trigger.ignoreMouse || (bool)GameState.Get(ftt.trigger.name + "_trigger_active", false))
                    {
                        GameState.Set(name + "_is_has_find_tools", true);
                        return;
                    }
                }
            }
        }
        GameState.Set(name + "_is_has_find_tools", false);
    }

    /// <summary>
    /// Same scan as RecalcFindToolsFlag, but for trigger tasks and "&lt;scene&gt;_is_has_triggers",
    /// with no reference check.
    /// </summary>
    protected void RecalcTriggersFlag(bool taskComplete = false)
    {
        foreach (var pair in activeTasks)
        {
            foreach (Task t in pair.Value)
            {
                TriggerTask tt = t as TriggerTask;
                if (!taskComplete && tt != null && !tt.complete)
                {
                    if (!tt.trigger.ignoreMouse || (bool)GameState.Get(tt.trigger.name + "_trigger_active", false))
                    {
                        GameState.Set(name + "_is_has_triggers", true);
                        return;
                    }
                }
            }
        }
        GameState.Set(name + "_is_has_triggers", false);
    }

    public void RecalcTasksFlag()
    {
        // Recalculates both flags with taskComplete false, so real task state decides them.
        RecalcFindToolsFlag(false);
        RecalcTriggersFlag(false);
    }

    public bool ZOOMS_HINTED { get { bool flag = false;   return flag; } }

    void FindActiveTasks(Task rootTask)
    {
        // Walks the task tree depth-first from rootTask, skipping completed tasks together with
        // their subtrees. An incomplete task whose trigger is clickable is collected by type:
        // apply-tool tasks only when their tool is alive and complete, plus find-tool and trigger
        // tasks.
        if (rootTask.subTasks.Count != 0)
        {
            foreach (Task t in rootTask.subTasks)
            {
                if (!t.complete)
                {
                    if (t is ApplyToolTask && !(t as ApplyToolTask).trigger.ignoreMouse)
                    {
                        ApplyToolTask att = t as ApplyToolTask;
                        foreach (Tool tool in Tools.GetAllAlive())
                        {
                            if (att.toolName == tool.name)
                            {
                                // A tool counts as usable when it isn't split into pieces or all
                                // pieces are found: pieces 3 with piecesFound 2 is skipped, while
                                // piecesFound 3 is added.
                                if (tool.pieces <= 1 || tool.piecesFound >= tool.pieces)
                                {
                                    activeApplyToolTaskZones.Add(att.trigger);
                                    // Added at the same index as the zone, so GlobalHintCandidate
                                    // can map the hinted zone back to its tool name.
                                    activeApplyToolTaskToolNames.Add(att.toolName);
                                    // One entry per task, even when several alive tools share that
                                    // name.
                                    break;
                                }
                            }
                        }
                    }
                    if (t is FindToolTask && !(t as FindToolTask).trigger.ignoreMouse)
                    {
                        FindToolTask ftt = t as FindToolTask;
                        activeFindToolTaskZones.Add(ftt.trigger);
                    }
                    if (t is TriggerTask && !(t as TriggerTask).trigger.ignoreMouse)
                    {
                        TriggerTask ftt = t as TriggerTask;
                        activeTriggerTaskZones.Add(ftt.trigger);
                    }

                    FindActiveTasks(t);
                }
            }
        }
    }

    UnityEngine.Vector2 GetRandomPosition(List<MouseResponder> activeTaskZones)
    {
        // Callers check Count != 0 first, because index 0 is read without a check. A single zone,
        // or several zones that all share one name, is returned directly; otherwise
        // Randomizer.Select is given a filter against the last hinted name, so a hint tends to
        // move to a different zone each time.
        if (activeTaskZones.Count == 1)
        {
            lastHintedName = activeTaskZones[0].name;
            return activeTaskZones[0].transform.position;
        }
        bool allTheSame = true;
        for (int i = 1; i < activeTaskZones.Count; i++)
        {
            if (activeTaskZones[i].name != activeTaskZones[0].name)
            {
                allTheSame = false;
                break;
            }
        }
        
        if (allTheSame)
        {
            lastHintedName = activeTaskZones[0].name;
            return activeTaskZones[0].transform.position;
        }

        MouseResponder target = Randomizer.Select<MouseResponder>(activeTaskZones, zone => zone.name != lastHintedName);
        // Stored through the GameState-backed property, so the next search in this scene sees it.
        lastHintedName = target.name;

        return target.transform.position;
    }

    /// <summary>
    /// Same selection as the MouseResponder overload, for ActiveZone lists.
    /// </summary>
    UnityEngine.Vector2 GetRandomPosition(List<ActiveZone> activeTaskZones)
    {
        if (activeTaskZones.Count == 1)
        {
            lastHintedName = activeTaskZones[0].name;
            return activeTaskZones[0].transform.position;
        }
        bool allTheSame = true;
        for (int i = 1; i < activeTaskZones.Count; i++)
        {
            if (activeTaskZones[i].name != activeTaskZones[0].name)
            {
                allTheSame = false;
                break;
            }
        }

        if (allTheSame)
        {
            lastHintedName = activeTaskZones[0].name;
            return activeTaskZones[0].transform.position;
        }

        ActiveZone target = Randomizer.Select<ActiveZone>(activeTaskZones, zone => zone.name != lastHintedName);
        lastHintedName = target.name;

        return target.transform.position;
    }

    public bool isAllZoomsVisited { get { return m_isAllZoomsVisited; } }

    /// <summary>
    /// Reset to true at the start of HintCandidate and set to false when an unvisited, clickable
    /// zoom or mini-game portal stops the search.
    /// </summary>
    private bool m_isAllZoomsVisited = true;

    public static bool IsHaveFindTools(string zoomName)
    {
        // if zoom has not visited yet, then consider that has find tools.
        if (!GameState.Has(zoomName + SUFIX_VISITED))
        {
            return true;
        }

        object flag = GameState.Get(zoomName + "_is_has_find_tools");
        return flag != null ? (bool)flag : false;
    }

    public static bool IsHaveTriggers(string zoomName)
    {
        // Same rule for triggers: unvisited counts as true, and otherwise the saved
        // "_is_has_triggers" flag decides.
        if (!GameState.Has(zoomName + SUFIX_VISITED))
        {
            return true;
        }
        object flag = GameState.Get(zoomName + "_is_has_triggers");
        return flag != null ? (bool)flag : false;
    }

    public virtual UnityEngine.Vector2? GlobalHintCandidate()
    {
        // Searches in a fixed order and returns at the first non-empty group: find-tool zones,
        // usable apply-tool zones, trigger zones, ready mini-quest zones, ready mini-game zones,
        // then zoom links and finally portals, the last two only when gameType is 0. Returns null
        // when nothing matches, after setting "is_transition_hinted" to false.
        Task rootTask = globalTask;
        activeFindToolTaskZones = new List<MouseResponder>();
        activeApplyToolTaskZones = new List<MouseResponder>();
        activeApplyToolTaskToolNames = new List<string>();
        activeTriggerTaskZones = new List<MouseResponder>();
        FindActiveTasks(rootTask);
        if (activeFindToolTaskZones.Count != 0)
        {
            return GetRandomPosition(activeFindToolTaskZones);
        }
        else
        {
            if (activeApplyToolTaskZones.Count != 0)
            {
                UnityEngine.Vector2 pos = GetRandomPosition(activeApplyToolTaskZones);
                // Only when gameType is 0, the tool for the chosen zone is saved so that the H key
                // in OnUpdate can name it.
                if (Profiles.current.options.gameType == 0)
                {
                    MouseResponder res = GetObject<MouseResponder>(lastHintedName, true);
                    // lastHintedName was just set by GetRandomPosition; looking that object up in
                    // the zone list gives the index into the parallel tool-name list.
                    int resInt = activeApplyToolTaskZones.IndexOf(res);
                    GameState.Set("is_applytooltask_hinted", activeApplyToolTaskToolNames[resInt]);
                }
                return pos;
            }
            else
            {
                if (activeTriggerTaskZones.Count != 0)
                {
                    return GetRandomPosition(activeTriggerTaskZones);
                }
            }
        }
        // From here on no task zone was found, so the hint is a transition; the flag is switched
        // back to false if the search then finds nothing.
        GameState.Set("is_transition_hinted", true);
        #region compare minigames readiness
        List<MiniQuestsInfo> mqiList = GlobalHint.GetMiniQuestsInfo(name);
        if (mqiList != null)
        {
            List<MouseResponder> activeMiniQuestZones = new List<MouseResponder>();
            foreach (MiniQuestsInfo mqi in mqiList)
            {
                MouseResponder mResponder = GetObject<MouseResponder>(mqi.objectName, true);
                // A mini-quest zone counts when it exists, is clickable, and its stored ready
                // state equals readyStateValue. A missing state reads as false, so an entry
                // expecting false matches before the state is ever written.
                if (mResponder != null && !mResponder.ignoreMouse && ((bool)GameState.Get(mqi.readyStateName, false))== mqi.readyStateValue)
                {
                    activeMiniQuestZones.Add(mResponder);
                }
            }
            if (activeMiniQuestZones.Count != 0)
            {
                return GetRandomPosition(activeMiniQuestZones);
            }
        }
        #endregion

        #region compare active minigames zones 
        List<ActiveZone> activeMiniGamesCheck = new List<ActiveZone>();

        foreach (ActiveZone miniGames in m_miniGames)
        {
            // A clickable mini-game zone with a levelID counts when GlobalHint marks it as a
            // candidate, when the scene needs a visit, or when GlobalHint reports its ready state
            // as true.
            if (!miniGames.ignoreMouse)
            {
                object lvlID = string.Empty;
                if (miniGames.userInfo.TryGetValue("levelID", out lvlID))
                {
                    string gameLvlID = lvlID as string;
                    GlobalHint.ReloadVisitedCandidate(name);
                    if (GlobalHint.Candidate(gameLvlID) || IsSceneNeededVisit(gameLvlID))
                    {
                        activeMiniGamesCheck.Add(miniGames);
                    }
                    else
                    {
                        if (GlobalHint.GetMGReadyState(gameLvlID) != null)
                        {
                            if ((bool)GlobalHint.GetMGReadyState(gameLvlID))
                                activeMiniGamesCheck.Add(miniGames);
                        }
                    }
                }
            }
        }

        if (activeMiniGamesCheck.Count != 0)
        {
            return GetRandomPosition(activeMiniGamesCheck);
        }
        #endregion

        if (Profiles.current.options.gameType == 0)
        {
            // Portals are split by key: keys containing "_zoom_" are zoom links and the rest are
            // portals, both re-keyed by zone name, so two clickable links on zones with the same
            // name make Add throw.
            Dictionary<string, ActiveZone> zoneList = portals;
            Dictionary<string, MouseResponder> zonesOfZooms = new Dictionary<string, MouseResponder>();
            Dictionary<string, MouseResponder> zonesOfPortals = new Dictionary<string, MouseResponder>();
            List<string> transitionsToZoom = new List<string>();
            foreach (var t in zoneList)
            {
                if (!t.Value.ignoreMouse)
                {
                    if (t.Key.Contains("_zoom_"))
                    {
                        zonesOfZooms.Add(t.Value.name, t.Value);
                        // A full-screen zoom whose cursor isn't Zoom is remembered as a transition
                        // into a zoom, for the "is_portal_hinted" report.
                        if (GameState.Has(t.Key + "_is_fs_zoom") && t.Value.cursor != Cursor.Type.Zoom)
                        {
                            transitionsToZoom.Add(t.Value.name);
                        }
                    }
                    else
                    {
                        zonesOfPortals.Add(t.Value.name, t.Value);
                    }
                }
            }

            {
                //transitions select
                LevelInfo li = GlobalHint.GetLevelInfo(name);
                if (li != null)
                {
                    // zooms scene.
                    List<MouseResponder> nextZoomOnCandidate = new List<MouseResponder>();
                    foreach (var z in li.Zooms)
                    {
                        // Zooms listed in the level info are offered when their zone exists, is
                        // clickable, and the zoom is a candidate or needs a visit.
                        if (zonesOfZooms.ContainsKey(z.zoneName) && !zonesOfZooms[z.zoneName].ignoreMouse)
                        {
                            if (GlobalHint.Candidate(z.zoomName) || IsSceneNeededVisit(z.zoomName))
                            {
                                nextZoomOnCandidate.Add(zonesOfZooms[z.zoneName]);
                            }
                        }
                    }

                    GlobalHint.ReloadVisitedCandidate(name);
                    if (nextZoomOnCandidate.Count != 0)
                    {
                        UnityEngine.Vector2 res = GetRandomPosition(nextZoomOnCandidate);
                        // For a zoom, "is_portal_hinted" is written only when ZOOMS_HINTED is true
                        // or the chosen zone is one of the transitions collected above.
                        if (ZOOMS_HINTED || transitionsToZoom.Contains(lastHintedName))
                        {
                            GameState.Set("is_portal_hinted", lastHintedName);
                        }
                        return res;
                    }
                    else
                    {
                        // Portals are considered only when no zoom qualified, and for a portal
                        // "is_portal_hinted" is always written.
                        List<MouseResponder> nextPortalOnCandidate = new List<MouseResponder>();
                        foreach (var z in li.Portals)
                        {
                            if (zonesOfPortals.ContainsKey(z.zoneName) && !zonesOfPortals[z.zoneName].ignoreMouse)
                            {
                                if (GlobalHint.Candidate(z.levelName) || IsSceneNeededVisit(z.levelName))
                                {
                                    nextPortalOnCandidate.Add(zonesOfPortals[z.zoneName]);
                                }
                            }
                        }
                        GlobalHint.ReloadVisitedCandidate(name);
                        if (nextPortalOnCandidate.Count != 0)
                        {
                            UnityEngine.Vector2 res = GetRandomPosition(nextPortalOnCandidate);
                            GameState.Set("is_portal_hinted", lastHintedName);
                            return res;
                        }
                    }
                }
            }
        }
        GameState.Set("is_transition_hinted", false);
        return null;
    }

    #region AddTaskToHintIgnore
    public void AddTaskToHintIgnore(string triggerTaskName)
    {
        // Task names listed here are skipped by both task passes in HintCandidate, but not by
        // GlobalHintCandidate.
        m_hintIgnoredTasks.Add(triggerTaskName);
    }
    #endregion
    public virtual UnityEngine.Vector2? HintCandidate()
    {
        // Returns at the first non-empty stage: usable apply-tool zones together with registered
        // tool and hint zones; then find-tool and trigger zones; then a stop with null if a
        // clickable zoom or mini-game portal is unvisited; then clickable hidden-object zones and
        // ready mini-games; then zooms and mini-games whose scenes still report find tools or
        // triggers.
        m_isAllZoomsVisited = true;

        List<MouseResponder> zones = GetObjects<MouseResponder>(true);
        List<MouseResponder> activeTaskZones = new List<MouseResponder>();
        foreach (MouseResponder z in zones)
        {
            List<Task> zoneTasks;
            if (!z.ignoreMouse && m_activeTasks.TryGetValue(z.name, out zoneTasks))
            {
                foreach (Task t in zoneTasks)
                {
                    // Apply-tool tasks count only when not ignored, incomplete, on a clickable
                    // trigger, and with a tool that is alive and fully assembled.
                    if (!m_hintIgnoredTasks.Contains(t.name) && !t.complete && t is ApplyToolTask && !(t as ApplyToolTask).trigger.ignoreMouse)
                    {
                        foreach (Tool tool in Tools.GetAllAlive())
                        {
                            if ((t as ApplyToolTask).toolName == tool.name)
                            {
                                if (tool.pieces <= 1 || tool.piecesFound >= tool.pieces)
                                {
                                    activeTaskZones.Add(z);
                                    // The break ends only the tool loop, so a zone with several
                                    // qualifying tasks appears once per task, which gives it more
                                    // entries in the list the random pick uses.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
        foreach (var z in m_closesApplyTools)
        {
            foreach (Tool tool in Tools.GetAllAlive())
            {
                if (z.Value.Contains(tool.name))
                {
                    if (tool.pieces <= 1 || tool.piecesFound >= tool.pieces)
                    {
                        // The Contains check stops duplicates here, unlike the task pass above and
                        // the m_zonesForHint pass below.
                        if (!activeTaskZones.Contains(z.Key) && !z.Key.ignoreMouse)
                        {
                            activeTaskZones.Add(z.Key);
                        }
                    }
                }
            }
        }

        foreach (MouseResponder r in m_zonesForHint)
        {
            if (!r.ignoreMouse)
            {
                activeTaskZones.Add(r);
            }
        }

        if (activeTaskZones.Count != 0)
        {
            if (activeTaskZones.Count == 1)
            {
                lastHintedName = activeTaskZones[0].name;
                return activeTaskZones[0].transform.position;
            }
            MouseResponder target = Randomizer.Select<MouseResponder>(activeTaskZones, zone => zone.name != lastHintedName);
            lastHintedName = target.name;

            return target.transform.position;
        }

        // if empty Find tools or Triggers
        activeTaskZones = new List<MouseResponder>();
        foreach (MouseResponder z in zones)
        {
            List<Task> zoneTasks;
            if (!z.ignoreMouse && m_activeTasks.TryGetValue(z.name, out zoneTasks))
            {
                foreach (Task t in zoneTasks)
                {
                    // skip tasks thats not nessesary hints
                    if (!m_hintIgnoredTasks.Contains(t.name))
                    {
                        // Each zone is added at most once, at its first incomplete find-tool or
                        // trigger task that isn't ignored.
                        if (!t.complete && (t is FindToolTask || t is TriggerTask))
                        {
                            activeTaskZones.Add(z);
                            break;
                        }
                    }
                }
            }
        }

        if (activeTaskZones.Count != 0)
        {
            if (activeTaskZones.Count == 1)
            {
                lastHintedName = activeTaskZones[0].name;
                return activeTaskZones[0].transform.position;
            }
            MouseResponder target = Randomizer.Select<MouseResponder>(activeTaskZones, zone => zone.name != lastHintedName);
            lastHintedName = target.name;
            return target.transform.position;
        }

        foreach (var p in m_portals)
        {
            // An unvisited, clickable zoom or mini-game link returns null right away, with
            // m_isAllZoomsVisited false, so later stages are not reached while any such link
            // exists.
            if (!GameState.Has(p.Key + SUFIX_VISITED))
                if (m_zooms.Contains(p.Value) || m_miniGames.Contains(p.Value))
                    if (!p.Value.ignoreMouse)
                    {
                        m_isAllZoomsVisited = false;
                        return null;
                    }
        }

        #region select zooms.
        List<ActiveZone> activeLinkZones = new List<ActiveZone>();
        foreach (ActiveZone az in m_hiddenObjects)
        {
            if (!az.ignoreMouse)
                activeLinkZones.Add(az);
        }
        foreach (ActiveZone miniGames in m_miniGames)
        {
            if (!miniGames.ignoreMouse)
            {
                object lvlID = string.Empty;
                if (miniGames.userInfo.TryGetValue("levelID", out lvlID))
                {
                    string gameLvlID = lvlID as string;
                    // Mini-games join this stage only when MinigameScene reports them ready to
                    // play.
                    if (MinigameScene.GetReadyToPlayState(gameLvlID))
                    {
                        activeLinkZones.Add(miniGames);
                    }
                }
            }
        }

        if (activeLinkZones.Count != 0)
        {
            if (activeLinkZones.Count == 1)
            {
                lastHintedName = activeLinkZones[0].name;
                return activeLinkZones[0].transform.position;
            }

            ActiveZone target = Randomizer.Select<ActiveZone>(activeLinkZones, zone => zone.name != lastHintedName);
            lastHintedName = target.name;
            return target.transform.position;
        }
        #endregion


        #region select game zooms
        activeLinkZones = new List<ActiveZone>();

        // Copied so that adding the mini-games doesn't alter m_zooms.
        List<ActiveZone> list = new List<ActiveZone>(m_zooms);
        list.AddRange(m_miniGames);

        foreach (ActiveZone az in list)
        {
            object lvlID = string.Empty;
            if (az == null)
            {
                DebugUtils.Log("your manul management with m_zooms are not correctly.");
                continue;
            }
            if (az.userInfo.TryGetValue("levelID", out lvlID) && !az.ignoreMouse)
            {
                // IsHaveFindTools and IsHaveTriggers treat an unvisited scene as having work, so
                // every clickable link to such a scene is included.
                if (IsHaveFindTools(lvlID as string) || IsHaveTriggers(lvlID as string))
                    activeLinkZones.Add(az);
            }
        }

        if (activeLinkZones.Count != 0)
        {
            if (activeLinkZones.Count == 1)
            {
                lastHintedName = activeLinkZones[0].name;
                return activeLinkZones[0].transform.position;
            }

            ActiveZone target = Randomizer.Select<ActiveZone>(activeLinkZones, zone => zone.name != lastHintedName);
            lastHintedName = target.name;
            return target.transform.position;
        }
        #endregion

        return null;
    }
    #endregion

    #region Hide/Show element for task
    protected void HideItemForTask(GameElement item, Task task)
    {
        // An unfinished task fades the item out and makes it ignore the mouse; a finished one
        // hides it at once, with no fade.
        if (!task.complete)
        {
            item.FadeOut();
            item.ignoreMouse = true;
        }
        else
            item.Hide();
    }

    protected void ShowItemForTask(GameElement item, Task task)
    {
        // The item is shown in both cases, but only an unfinished task fades it in.
        item.Show();
        if (!task.complete)
            item.FadeIn();
    }
    #endregion

    #region ShowTips
    #region Triggers, ShowTip and DoPosts or ConversationShow`er
    public void ShowTipOnClick(GameElement trigger, params string[] tips)
    {
        // Throws ArgumentException when no tip is given. The tips are stored as a ShowTipInfo
        // under "tip_info", replacing any earlier set, and ShowTip(MouseResponder) cycles through
        // them on each click.
        if (tips.Length < 1)
            throw new ArgumentException();
        if (trigger != null)
        {
            trigger.cursor = Cursor.Type.Zoom;
            if (trigger.userInfo.ContainsKey("tip_info"))
            {
                trigger.userInfo["tip_info"] = new ShowTipInfo(tips);
            }
            else
                trigger.userInfo.Add("tip_info", new ShowTipInfo(tips));
            trigger.onMouseClick += ShowTip;
        }
    }

    public void OverrideTip(GameElement trigger, params string[] tips)
    {
        if (tips.Length < 1)
            throw new ArgumentException();

        if (trigger != null)
        {
            // Replaces the tips only on a zone that ShowTipOnClick already set up; it adds no
            // click handler.
            if (trigger.userInfo.ContainsKey("tip_info"))
                trigger.userInfo["tip_info"] = new ShowTipInfo(tips);
        }
    }

    public void RemoveTip(GameElement trigger)
    {
        if (trigger != null)
        {
            if (trigger.userInfo.ContainsKey("tip_info"))
            {
                // Unsubscribes only when "tip_info" is present, so a zone without tips is left as
                // it is.
                trigger.onMouseClick -= ShowTip;
                trigger.userInfo.Remove("tip_info");
            }
        }
    }

    public void ShowTipOnClick(string triggerName, params string[] tips)
    {
        ShowTipOnClick(GetObject<GameElement>(triggerName, true), tips);
    }

    public void OverrideTip(string triggerName, params string[] tips)
    {
        OverrideTip(GetObject<GameElement>(triggerName, true), tips);
    }

    public void RemoveTip(string triggerName)
    {
        RemoveTip(GetObject<GameElement>(triggerName, true));
    }

    private void ShowTip(GameEvent gameEvent)
    {
        ShowTipInfo info = gameEvent.author.userInfo["tip_info"] as ShowTipInfo;
        // GetNext advances the stored ShowTipInfo, so each event shows the next tip of that zone.
        ShowTip(info.GetNext());
    }

    private void ShowTip(MouseResponder responder)
    {
        // Clicks made with a held tool show no tip.
        if (InventoryPanel.instance.activeTool != null) return;
        ShowTipInfo info = responder.userInfo["tip_info"] as ShowTipInfo;
        ShowTip(info.GetNext());
    }

    public void ShowTip(string tipID)
    {
       
        DoShowTip(tipID);
    }
    #endregion
    #endregion

    public virtual void OnSkip()
    {
    }
}
