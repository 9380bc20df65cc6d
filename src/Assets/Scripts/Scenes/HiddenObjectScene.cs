/*
 * Runs a hidden-object scene. It builds a list of find-object tasks, either picked at random from
 * eligible HOItems or restored from GameState, and plays a fly-to-panel animation for each pick.
 * The scene completes once the global task is done and nothing is still animating. Picks arrive
 * through OnItemPick, which either hides an already-complete item at once or animates it and
 * schedules CheckForComplete. m_flyingObjects counts running pick flights and postcards so that
 * completion waits for them. Active zones group items behind triggers and drop tasks from their
 * lists as they complete. Wrong clicks are counted, and a third one within the decay window blocks
 * input with a full-screen zone.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public class HiddenObjectScene : Scene 
{
    /// <summary>
    /// Seconds the punish zone blocks clicks; it is used both for the StopPunishing invoke and for
    /// the cursor timer inside PunishClicking.
    /// </summary>
    private const float m_punishTime = 2.5f;
    
    /// <summary>
    /// OnComplete grants this tool only when the ID is non-empty and Tools does not already hold
    /// it.
    /// </summary>
    protected string m_targetToolID = string.Empty;
    
    /// <summary>
    /// When true, OnComplete loads m_returnLocationID.
    /// </summary>
    protected bool m_needReturnToParentLocationOnComplete = true;

    /// <summary>
    /// Records whether the panel was showing when the scene lost the top position, so onBecameTop
    /// re-shows it only in that case.
    /// </summary>
    private bool m_hoPanelWasVisible = false;
    
    /// <summary>
    /// Full-screen collider created in Start at z -995. It ignores the mouse except during
    /// punishment, when it takes the clicks.
    /// </summary>
    protected ActiveZone m_punishZone;

    /// <summary>
    /// Returned by GetBannedItemsForCurrentState when the HOState value is 1; the second-pass list
    /// is returned when it is 4.
    /// </summary>
    public List<HOItem> bannedItemsForFirstPass = new List<HOItem>();
    public List<HOItem> bannedItemsForSecondPass = new List<HOItem>();

    public string itemClickSound = string.Empty;
    public string clickPunishSound = string.Empty;
    
    /// <summary>
    /// Wrong clicks within a short window. Each click below the threshold decays after 0.5 s, and a
    /// third click triggers punishment.
    /// </summary>
    protected int m_wrongClicksCount = 0;

    /// <summary>
    /// Pick flights and postcards still in progress; CheckForComplete completes the scene only when
    /// this is zero.
    /// </summary>
    private int m_flyingObjects = 0;

    [SerializeField]
    private Color m_completeTaskColor = Color.gray;

    /// <summary>
    /// Set by CreateReturnPortal and made unclickable once the global task completes.
    /// </summary>
    private ActiveZone m_returnPortal;

    /// <summary>
    /// Created on first use in CreateActiveZone.
    /// </summary>
    private List<HiddenObjectActiveZone> m_activeZones;
    
    /// <summary>
    /// Runs in two phases: 1 s of pulsing scale (1, 1.5, 1, 1.5, 1), then a 1 s spline flight to
    /// targetPos while shrinking to 0.2, after which the sprite is hidden. The caller's flyTime is
    /// ignored and overwritten with the total, 2.0 s, so the caller can schedule work after the
    /// flight. The flying counter rises now and falls after that total.
    /// </summary>
    private void ObjectFlyToPanel(GameObject obj, Vector3 targetPos, ref float flyTime)
    {
        m_flyingObjects++;
        flyTime = 1.0f;
        // C# forbids capturing a ref parameter in an anonymous method, so the lambdas below use
        // this copy.
        float flyTimeNonRef = flyTime;
        float sizeChangingTime = 1.0f;
        // Pulls the object forward in z so it draws in front of the scene while it flies.
        float startZPos = -450.0f;

        Vector3 itemsStartPos = obj.transform.localPosition;
        itemsStartPos.z = startZPos;
        obj.transform.localPosition = itemsStartPos;

        MouseResponder mr = obj.GetComponent<MouseResponder>();
        // Stops the item from being clicked again while it animates.
        mr.ignoreMouse = true;
        ScaleChanger sc = obj.AddComponent<ScaleChanger>();

        List<Vector3> scList = new List<Vector3>();
        scList.Add(new Vector3(1.0f, 1.0f, 1.0f));
        scList.Add(new Vector3(1.5f, 1.5f, 1.0f));
        scList.Add(new Vector3(1.0f, 1.0f, 1.0f));
        scList.Add(new Vector3(1.5f, 1.5f, 1.0f));
        scList.Add(new Vector3(1.0f, 1.0f, 1.0f));
        sc.Change(scList, 0.0f, sizeChangingTime, ChangeType.StartToEnd);

        AddTimer(sizeChangingTime, delegate(Timer tt) 
        {
            List<Vector3> inpoints_pos = new List<Vector3>();
            Vector3 start = obj.transform.position;
            Vector3 end = new Vector3(1920.0f, 1080.0f, startZPos);
            Vector3 targ = targetPos;
            Vector3 help = new Vector3(0, 1080.0f, startZPos);

            // The spline runs from the current position to targetPos through the screen-corner
            // points, sampled at 200 points.
            inpoints_pos = BezierSpline.MakeSimpleSpline(start, end, targ, help, 200);
            PositionChanger pc = obj.AddComponent<PositionChanger>();
            pc.Change(inpoints_pos, 0.0f, flyTimeNonRef, ChangeType.StartToEnd);
            
            ScaleChanger inpoints_s = obj.AddComponent<ScaleChanger>();
            inpoints_s.Change(new Vector3(0.2f, 0.2f, 1.0f), 0.0f, flyTimeNonRef, ChangeType.StartToEnd);
            
            Timer t = obj.AddComponent<Timer>();
            t.Init(flyTimeNonRef, delegate(Timer timer) 
            {
                Sprite s = obj.GetComponent<Sprite>();
                s.Hide();
                s.ignoreMouse = true;           
            }, false);
            
            PlaySound("common/item_fly_to_panel_2", false);

            // The trail is parented to the item so it follows the flight. Its Timer lives on the
            // trail object, so t2.gameObject is the trail itself, destroyed when the flight ends.
            GameObject po = (GameObject)Instantiate(Resources.Load("particles/ho_trail"));
            po.transform.parent = obj.transform;
            po.transform.localPosition = new Vector3(0, 0, 1.0f);
            po.AddComponent<Timer>().Init(flyTimeNonRef, delegate(Timer t2) 
            {
                GameObject.Destroy(t2.gameObject);
            }, false);
        });

        // With both phases at 1.0 s, flyTime becomes 2.0 s; the flying counter is decremented at
        // that moment.
        flyTime = flyTime + sizeChangingTime;
        AddTimer(flyTime, delegate(Timer timer) 
        {
            m_flyingObjects--;
        });
    }
    
    /// <summary>
    /// Loads the panel level additively when no panel instance exists yet, and hooks the
    /// scene-stack events that hide the panel and restore it.
    /// </summary>
    private void OnAwake()
    {
        itemClickSound = "common/ho_item_click";
        clickPunishSound = "common/many_clicks_ho";

        if (HiddenObjectPanel.instance == null)
        {
            Application.LoadLevelAdditive(App.GetLevelName("hidden_object_panel"));
        }
        onBecameTop += delegate()
        {
            if (m_hoPanelWasVisible)
            {
                HiddenObjectPanel.Show();
            }
        };
        onResignTop += delegate()
        {
            // Visibility must be read before Hide, otherwise the flag would always be false.
            m_hoPanelWasVisible = HiddenObjectPanel.visible;
            HiddenObjectPanel.Hide();
        };
    }

    /// <summary>
    /// Counts the postcard as a flying object and appends a decrement to onFinish, or creates
    /// onFinish if it was null, so completion cannot happen while the postcard is up.
    /// </summary>
    protected override void ShowPostCard(GameElement postcard, Action onFinish)
    {
        m_flyingObjects++;

        if (onFinish != null)
        {
            onFinish += delegate() { m_flyingObjects--; };
        }
        else
        {
            onFinish = delegate() { m_flyingObjects--; };
        }
        
        base.ShowPostCard(postcard, onFinish);
    }
    
    /// <summary>
    /// Reads the key ho_name[tool]fnd, the same format FindObjectTag builds. It is true only when
    /// the stored value equals 1.0f and false when the key is absent, since the default is 0.
    /// </summary>
    public static bool AlreadyFind(string ho_name, string tool)
    {
        return ((float)GameState.Get(ho_name + "[" + tool + "]fnd", 0.0f) == 1.0f);
    }
    
    public override void Awake()
    {
        // The base setup runs first, then interior noise is stopped, then OnAwake loads the panel
        // and hooks its events.
        base.Awake();
        AudioSystem.StopInternoise();
        OnAwake();
    }
    
    public override void Start()
    {
        base.Start();

        if (Profiles.current != null ) Profiles.current.lastLevel = this.name;

        HiddenObjectPanel.Clear();
            
        // The punish zone sits centred on the screen with a screen-sized box collider. Because it
        // ignores the mouse until PunishClicking enables it, normal clicks pass through.
        GameObject punisherGO = new GameObject("punisher");
        
        m_punishZone = punisherGO.AddComponent<ActiveZone>();
        m_punishZone.transform.parent = this.transform;
        m_punishZone.transform.localPosition = new Vector3(App.ScreenWidth / 2, App.ScreenHeight / 2, -995.0f);
        BoxCollider bc = punisherGO.AddComponent<BoxCollider>();
        bc.size = new Vector3(App.ScreenWidth, App.ScreenHeight, 0.0f);
        
        m_punishZone.ignoreMouse = true;
        
        InventoryPanel.Hide();
        MinigamePanel.Hide();
        HiddenObjectPanel.Show();
        
        // Only scenes with a return location get a portal. In the editor, creation is delayed 0.5
        // s, and CreateReturnPortal does nothing if the panel instance is still missing.
        if (m_returnLocationID.Length > 0)
        {
            if (!Application.isEditor)
            {
                CreateReturnPortal();
            }
            else
            {
                AddTimer(0.5f, delegate (Timer t) { CreateReturnPortal(); });
            }
        }

        AudioSystem.PlayRandomMusic();

        if (Profiles.current != null) Profiles.current.Save();
    }

    private void CreateReturnPortal()
    {
        if (HiddenObjectPanel.instance != null)
        {
            m_returnPortal = HiddenObjectPanel.instance.CreateReturnPortal();
            m_returnPortal.onMouseClick = OnReturnPortal;
        }
    }

    /// <summary>
    /// The portal is disabled after the load is requested so repeated clicks cannot trigger it
    /// again.
    /// </summary>
    private void OnReturnPortal(MouseResponder portal)
    {
        this.ReturnToParentLocation();
        portal.ignoreMouse = true;
    }

    protected void ReturnToParentLocation()
    {
        App.LoadLevel(m_returnLocationID);
        PostEffectsSystem.StopWaterDrop();
    }
    
    /// <summary>
    /// Key format is sceneName[objName]fnd; for example, scene "hall" and object "key" give
    /// "hall[key]fnd". It serves as the task ID and as the GameState test for an already-found
    /// object.
    /// </summary>
    protected string FindObjectTag(string objName)
    {
        return this.name + "[" + objName + "]" + "fnd";
    }

    /// <summary>
    /// Same format with an "act" suffix. It is persisted when an enclosed task is activated.
    /// </summary>
    protected string FindObjectActivateTag(string objName)
    {
        return this.name + "[" + objName + "]" + "act";
    }

    /// <summary>
    /// Uses the trigger's GameObject when one is given, otherwise the child found by name. The task
    /// is built on the found object's own name, wired to OnItemPick, added to globalTask and the
    /// panel, and stored in the element's userInfo under "fo_task". CreateActiveZone,
    /// SetZoneInversedObjects and HintCandidate read that entry. Returns null when no object is
    /// found.
    /// </summary>
    public FindObjectTask AddFindObjectTask(string refObjectName, MouseResponder trigger = null)
    {
        GameObject refObject = null;
        if (trigger != null)
        {
            refObject = trigger.gameObject;
        }
        if (refObject == null)
        {
            refObject = this.GetChild(refObjectName, true);
        }
        if (refObject != null)
        {
            FindObjectTask findTask = new FindObjectTask(FindObjectTag(refObject.name), refObject);
            findTask.onComplete += this.OnItemPick;

            globalTask.AddSubtask(findTask);
            HiddenObjectPanel.AddTaskDescription(findTask, this.name);
            
            GameElement ge = refObject.GetComponent<GameElement>();
            
            // A duplicate "fo_task" entry is only logged; any other exception, including a missing
            // GameElement, is logged too, and the task is still returned.
            try
            {
                ge.userInfo.Add("fo_task", findTask);
            }
            catch (System.ArgumentException)
            {
                DebugUtils.Log("element \"" + findTask.reference.name + "\" already exist.");
            }
            catch (Exception e)
            {
                DebugUtils.Log(e.ToString());
            }

            return findTask;
        }
        return null;
    }

    public void HideItem(string refObjectName)
    {
        GameObject refObject = this.GetChild(refObjectName, false);
        if (refObject != null)
        {
            GameElement ge = refObject.GetComponent<GameElement>();
            if (ge != null)
            {
                ge.Hide();
            }
        }
    }

    public FindObjectTask AddFindEnclosedObjectTask(string refObjectName, MouseResponder trigger = null)
    {
        FindObjectTask findTask = AddFindObjectTask(refObjectName, trigger);
        // A task counts as enclosed until ActivateEnclosedTask has stored the activate tag, so
        // activation survives a reload of the scene.
        findTask.enclosed = !GameState.Has(FindObjectActivateTag(refObjectName));
        if (!findTask.complete && findTask.enclosed)
        {
            HiddenObjectPanel.HighlightAZEnclosedItem(refObjectName, true);
        }
        return findTask;
    }

    /// <summary>
    /// Clears the enclosed state, makes the trigger clickable, persists the activate tag and
    /// removes the panel highlight.
    /// </summary>
    public void ActivateEnclosedTask(FindObjectTask task)
    {
        task.enclosed = false;
        task.trigger.ignoreMouse = false;
        GameState.Set(FindObjectActivateTag(task.reference.name), true);
        HiddenObjectPanel.HighlightAZEnclosedItem(task.reference.name, false);
    }

    /// <summary>
    /// Used when the task is already complete. It hides the sprite at once, fully transparent and
    /// unclickable, with no sound and no flight.
    /// </summary>
    protected void OnItemPickBefore(FindObjectTask findTask)
    {
        if (findTask.reference != null)
        {
            Sprite gameObjForFadeOut = findTask.reference.GetComponent<Sprite>();
            gameObjForFadeOut.Hide();
            gameObjForFadeOut.opacity = 0.0f;
            gameObjForFadeOut.ignoreMouse = true;
        }
    }

    /// <summary>
    /// The flight targets the item's description in the panel, or the bottom centre of the screen
    /// (y = 50) when there is none. ObjectFlyToPanel sets flyTime to 2.0 s. The description is
    /// recoloured at that point, and CheckForComplete runs at 2.25 s, after the flying counter has
    /// dropped.
    /// </summary>
    protected void OnItemPickNow(FindObjectTask findTask)
    {
        GameObject gameObjForFadeOut = findTask.reference;
        if (gameObjForFadeOut != null)
        {
            if (itemClickSound != string.Empty) PlaySound(itemClickSound);
            float flyTime = 0.25f;
            float checkTime = 0.25f;
            Vector3 srchPos = new Vector3(App.ScreenWidth / 2, 50, -999.0f);
            
            TextMesh td = HiddenObjectPanel.GetTaskDestription(gameObjForFadeOut.name);
            if (td != null)
            {
                srchPos.x = td.transform.position.x;
                srchPos.y = td.transform.position.y;
            }
            ObjectFlyToPanel(gameObjForFadeOut, srchPos, ref flyTime);

            if (td != null)
            {
                td.gameObject.AddComponent<Timer>().Init(flyTime, (timer) => 
                {
                    td.renderer.material.color = m_completeTaskColor;
                }, false);
            }

            Invoke("CheckForComplete", flyTime + checkTime);
        }
    }

    /// <summary>
    /// Registered as the onComplete handler of every task made by AddFindObjectTask.
    /// </summary>
    public virtual void OnItemPick(Task task)
    {
        FindObjectTask findTask = task as FindObjectTask;
        if (findTask.complete)
        {
            OnItemPickBefore(findTask);
        }
        else
        {
            OnItemPickNow(findTask);
        }
    }

    private void StrikeOutDescription(GameObject obj)
    {
    }

    /// <summary>
    /// Gathers the named sprites and skips names that are not found. When nObjectsToAddToList is
    /// positive and no stored list exists, it picks that many at random that are neither "layer"
    /// sprites nor already found, and makes them tasks. Each sprite with a task is removed from the
    /// zone now if complete, or later through onComplete. The zone is then closed and starred, and
    /// gets its tip or an unclickable tip holder.
    /// </summary>
    protected HiddenObjectActiveZone CreateActiveZone(GameElement triggerIn, GameElement triggerOut, 
                                                      string[] objectNames, int nObjectsToAddToList, 
                                                      string inTip = "")
    {
        List<Sprite> toolsInAZ = new List<Sprite>();
        foreach (string toolName in objectNames)
        {
            Sprite s = GetObject<Sprite>(toolName, true);
            if (s)
            {
                toolsInAZ.Add(s);
            }
        }
        
        HiddenObjectActiveZone az = new HiddenObjectActiveZone(triggerIn, triggerOut, toolsInAZ);

        // The objlistgen key means the list was stored earlier and ReadTaskList rebuilds it, so
        // random selection happens only when no list has been stored.
        if (nObjectsToAddToList > 0 && !GameState.Has(this.name + "objlistgen"))
        {
            IEnumerable<Sprite> persuaded =
                Randomizer.Select<Sprite>(toolsInAZ, nObjectsToAddToList, (Sprite candidate) =>
                                                     {
                    return !(candidate.name.Contains("layer") || 
                             GameState.Has(FindObjectTag(candidate.name)));
                                                     }
                );
                
            foreach (Sprite selected in persuaded)
            {
                AddFindObjectTask(selected.name);
            }
        }
              
        foreach (Sprite obj in toolsInAZ)
        {
            if (obj.userInfo.ContainsKey("fo_task"))
            {
                FindObjectTask task = obj.userInfo["fo_task"] as FindObjectTask;
                if (task.complete)
                {
                    az.RemoveObjFromList(task);
                }
                task.onComplete += az.RemoveObjFromList;
            }
        }
                
        if (m_activeZones == null)
        {
            m_activeZones = new List<HiddenObjectActiveZone>();
        }
        m_activeZones.Add(az);
        az.Close();
        AddAttractionStar(triggerIn);

        if (inTip.Length > 0)
        {
            ShowTipOnClick(az.tipInHolder, inTip);
        }
        else
        {
            az.tipInHolder.ignoreMouse = true;
        }
        
        return az;
    }

    /// <summary>
    /// Only sprites whose task is still unfinished are passed on; the zone is left unchanged when
    /// none qualify.
    /// </summary>
    protected void SetZoneInversedObjects(HiddenObjectActiveZone zone, params string[] objectNames)
    {
        List<Sprite> inverteds = new List<Sprite>();
        foreach (string toolName in objectNames)
        {
            Sprite s = GetObject<Sprite>(toolName, true);
            if (s && s.userInfo.ContainsKey("fo_task"))
            {
                FindObjectTask task = s.userInfo["fo_task"] as FindObjectTask; 
                if (!task.complete)
                {
                    inverteds.Add(s);
                }
            }
        }        
        
        if (inverteds.Count > 0)
        {
            zone.SetInversedObjects(inverteds);
        }
    }

    public void AddFindObjectTaskToActiveZone(HiddenObjectActiveZone zone, string itemName)
    {
        FindObjectTask findTask = AddFindObjectTask(itemName);
        if (findTask.complete)
        {
            zone.RemoveObjFromList(findTask);
        }
        else
        {
            findTask.onComplete += zone.RemoveObjFromList;
            // The panel entry is highlighted as enclosed while the zone is closed.
            HiddenObjectPanel.HighlightAZEnclosedItem(itemName, !zone.open);
        }
    }

    /// <summary>
    /// Both conditions are needed: each animated pick schedules this check 0.25 s after its own
    /// counter decrement, so the last flight to land completes the scene.
    /// </summary>
    private void CheckForComplete()
    {
        if (globalTask.complete && m_flyingObjects == 0)
        {
            OnComplete();
        }
    }

    /// <summary>
    /// m_complete makes repeat calls do nothing. Removing objlistgen makes the next visit generate
    /// a fresh list. The new state ORs the original with the current state shifted left one bit;
    /// for example, original 1 and current 2 give 1 | 4 = 5, since &lt;&lt; binds tighter than |.
    /// </summary>
    public virtual void OnComplete()
    {
        if (m_complete) return;
        m_complete = true;
        
        GameState.Remove(this.name + "objlistgen");

        HOState.SetState(this.name, HOState.GetStateOriginal(this.name) | HOState.GetState(this.name) << 1);

        if (m_needReturnToParentLocationOnComplete)
        {
            ReturnToParentLocation();
        }

        HiddenObjectPanel.Clear();
        // A tool is granted only if one is set and not yet owned, then the found-tool screen is
        // shown.
        if (m_targetToolID.Length > 0 && Tools.Get(m_targetToolID) == null)
        {
            Tools.Add(m_targetToolID);
            ToolFoundScreen.Show(Tools.Registered()[m_targetToolID], null);
        }
    }

    /// <summary>
    /// Subscribed by TaskListGenerated. It disables the return portal so the player cannot leave
    /// through it after finishing.
    /// </summary>
    private void OnGlobalTaskComplete(Task task)
    {
        this.CheckForComplete();
        if (m_returnPortal != null)
        {
            m_returnPortal.ignoreMouse = true;
        }
    }

    /// <summary>
    /// A state of 1 selects the first-pass bans and 4 the second-pass bans; any other state bans
    /// nothing.
    /// </summary>
    private List<HOItem> GetBannedItemsForCurrentState()
    {
        if (HOState.GetState(this.name) == 1)
        {
            return bannedItemsForFirstPass;
        }
        if (HOState.GetState(this.name) == 4)
        {
            return bannedItemsForSecondPass;
        }
        return new List<HOItem>();
    }

    /// <summary>
    /// For a fresh list, this adds "layer" and "background" to the caller's filters list, which
    /// modifies it. Candidates drop banned items, inactive objects, already-found items and any
    /// name containing a filter substring, then count of them are drawn at random. When a list is
    /// stored, it is read back instead.
    /// </summary>
    protected void PrepareTaskList(int count, List<string> filters)
    {
        if (!GameState.Has(this.name + "objlistgen"))
        {
            filters.Add("layer");
            filters.Add("background");

            List<HOItem> banned = GetBannedItemsForCurrentState();

            List<HOItem> candidates = GetObjects<HOItem>(false);

            foreach (HOItem item in banned)
            {
                candidates.Remove(item);
            }

            candidates.RemoveAll(item => 
            {
                bool activeBehaviour = false;
                activeBehaviour = item.gameObject.activeSelf;
                if (GameState.Has(FindObjectTag(item.name)) || !activeBehaviour)
                {
                    return true;
                }
                string itemName = item.name;
                foreach (string filter in filters)
                {
                    if (itemName.Contains(filter))
                    {
                        return true;
                    }
                }
                return false;
            });

            GenerateTaskList(count, candidates);
        }
        else
        {
            ReadTaskList();
        }

    }
    
    /// <summary>
    /// Returns the chosen names in the order their tasks were added.
    /// </summary>
    protected List<string> GenerateTaskList(int count, List<HOItem> candidates)
    {
        List<string> result = new List<string>();
        
        IEnumerable<HOItem> persuaded = Randomizer.Select<HOItem>(candidates, count);

        foreach (HOItem selected in persuaded)
        {
            AddFindObjectTask(selected.name);
            result.Add(selected.name);
        }
        return result;
    }

    private void ReadTaskList()
    {
        // The count is stored as a float by StoreTaskList, so it is cast back here. Entries are
        // read from keys such as "hallobjlistord0" upward.
        float count = (float)GameState.Get(this.name + "objlistgen");

        for (int i = 0; i < count; ++i)
        {
            string itemName = (string)GameState.Get(this.name + "objlistord" + i);
            
            AddFindObjectTask(itemName);
        }
    }
    
    /// <summary>
    /// Writes only the per-index name keys; it does not set the objlistgen count that ReadTaskList
    /// needs.
    /// </summary>
    private void StoreTaskList(List<string> taskList)
    {
        int i = 0;

        foreach (string task in taskList)
        {
            GameState.Set(this.name + "objlistord" + i, task);
            ++i;
        }
    }

    /// <summary>
    /// The index advances for every subtask, and the final index is saved as the objlistgen count
    /// (a float), which marks the list as stored. It also routes onMouseUp of every child sprite
    /// without a click handler to OnWrongClick, so clicks on scenery count as wrong.
    /// </summary>
    protected void StoreTaskList()
    {
        List<Task> tasks = globalTask.subTasks;
        float i = 0.0f;

        foreach (Task task in tasks)
        {
            FindObjectTask finder = task as FindObjectTask;
            if (finder != null)
            {
                GameState.Set(this.name + "objlistord" + i, finder.reference.name);
            }
            ++i;
        }

        GameState.Set(this.name + "objlistgen", i);

        Sprite[] sprites = this.GetComponentsInChildren<Sprite>();
        foreach (Sprite sprite in sprites)
        {
            if (sprite.onMouseClick == null)
            {
                sprite.onMouseUp = this.OnWrongClick;
            }
        }
    }

    protected void TaskListGenerated()
    {
        globalTask.onComplete += this.OnGlobalTaskComplete;
    }

    /// <summary>
    /// Find a hint position.
    /// </summary>
    public override Nullable<UnityEngine.Vector2> GlobalHintCandidate()
    {
        return this.HintCandidate();
    }

    /// <summary>
    /// Find a hint position.
    /// </summary>
    public override Nullable<Vector2> HintCandidate()
    {
        var tasks = globalTask.subTasks;

        List<MouseResponder> candidates = new List<MouseResponder>();
        bool shallBeCloseAZ = true;
        
        // For each unfinished task: an item in an activated, open zone offers its own trigger; any
        // other zoned item offers its zone's entry trigger once. Items outside zones offer their
        // trigger. shallBeCloseAZ stays true only if no item sits in an activated zone and every
        // free item is enclosed.
        foreach(Task task in tasks)
        {
            var findTask = task as FindObjectTask;
            if (!findTask.complete)
            {
                HOItem item = findTask.reference.GetComponent<HOItem>();
                if (item != null && item.zone != null)
                {
                    if (item.zone.activated)
                    {
                        shallBeCloseAZ = false;

                        if (item.zone.open)
                        {
                            candidates.Add(findTask.trigger);
                            continue;
                        }
                    }

                    if (!candidates.Contains(item.zone.triggerIn))
                    {
                        candidates.Add(item.zone.triggerIn);
                    }
                }
                else
                {
                    if (!findTask.enclosed)
                    {
                        shallBeCloseAZ = false;
                    }
                    candidates.Add(findTask.trigger);        
                }
            }
        }
        
        MouseResponder candidate = null;
        if (candidates.Count == 1)
        {
            candidate = candidates[0];
        }
        else if (candidates.Count > 0)
        {
            candidate = Randomizer.Select<MouseResponder>(candidates, delegate(MouseResponder elem)
            {
                return elem.name != lastHintedName;
            });
        }
        
        if (candidate != null)
        {
            lastHintedName = candidate.name;
            
            // Substitutes registered through RegisterHintRedirecting apply only in the all-closed
            // case.
            if (shallBeCloseAZ)
            {
                object buf = null;
                
                if(candidate.userInfo.TryGetValue("hint_substitute", out buf))
                {
                    candidate = buf as MouseResponder;
                }
            }
            
            return candidate.transform.position;
        }
        
        return null;
    }
    
    /// <summary>
    /// Nothing is registered if either side is null, which also covers names that the string
    /// overloads fail to find.
    /// </summary>
    protected void RegisterHintRedirecting(MouseResponder candidate, MouseResponder substitute)
    {
        if (candidate == null || substitute == null)
        {
            return;
        }

        candidate.userInfo.Add("hint_substitute", substitute);
    }
    
    protected void RegisterHintRedirecting(string candidateName, string substituteName)
    {
        this.RegisterHintRedirecting(this.GetObject<MouseResponder>(candidateName, false), this.GetObject<MouseResponder>(substituteName, false));
    }

    protected void RegisterHintRedirecting(string candidateName, MouseResponder substitute)
    {
        this.RegisterHintRedirecting(this.GetObject<MouseResponder>(candidateName, false), substitute);
    }

    protected void RegisterHintRedirecting(MouseResponder candidate, string substituteName)
    {
        this.RegisterHintRedirecting(candidate, this.GetObject<MouseResponder>(substituteName, false));
    }
    
    private void HighlightNonLayerSprites(bool flag)
    {
        Sprite[] sprites = this.GetComponentsInChildren<Sprite>();
        
        foreach (Sprite sprite in sprites)
        {
            if (sprite.name.Contains("layer") || sprite.name == "background")
            {
                continue;
            }
            
            if (sprite.renderer)
            {
                // Writing to sharedMaterial tints every renderer that uses the same material, not
                // just this sprite.
                sprite.renderer.sharedMaterial.color = flag ? Color.red : Color.white;
            }
        }
    }

    private void HighlightTaskSprites(bool flag)
    {
        List<Task> tasks = this.globalTask.subTasks;

        foreach (Task task in tasks)
        {
            FindObjectTask findTask = task as FindObjectTask;
            if (findTask != null && !findTask.complete)
            {
                findTask.reference.renderer.sharedMaterial.color = flag ? Color.magenta : Color.white;
            }
        }
    }

    /// <summary>
    /// Marks every subtask complete directly, for the cheat key.
    /// </summary>
    private void Win()
    {
        List<Task> tasks = this.globalTask.subTasks;

        foreach (Task task in tasks)
        {
            task.complete = true;
        }
    }
    
    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);

        // Tab and Space tint sprites only while held, and Enter forces a win unless the console is
        // open. All of this is active only with cheats enabled.
        if (!App.CHEATS_ENABLED)
        {
            return;
        }
        
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            this.HighlightNonLayerSprites(true);
        }
        
        if (Input.GetKeyUp(KeyCode.Tab))
        {
            this.HighlightNonLayerSprites(false);
        }

        if (Input.GetKeyDown(KeyCode.Space))
        {
            this.HighlightTaskSprites(true);
        }

        if (Input.GetKeyUp(KeyCode.Space))
        {
            this.HighlightTaskSprites(false);
        }

        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            if (!Console.visible)
            {
                this.Win();
            }
        }
    }

    /// <summary>
    /// A release on the scene itself also counts as a wrong click.
    /// </summary>
    public override void LeftMouseUp(Vector2 mp)
    {
        OnWrongClick(this);
    }
    
    /// <summary>
    /// For example, three clicks within 0.5 s count 1 and 2, each scheduling a decrement. The third
    /// makes 3, which is more than 2, so it punishes and steps back to 2. The pending decrements
    /// then return the count to 0. Clicks after the global task completes are ignored.
    /// </summary>
    private void OnWrongClick(MouseResponder trg)
    {
        if (globalTask.complete)
        {
            return;
        }

        ++m_wrongClicksCount;
        if (m_wrongClicksCount > 2)
        {
            this.PlaySound(clickPunishSound);
            this.PunishClicking();
            --m_wrongClicksCount;
        } 
        else
        {
            base.Invoke("DecreaseClickCount", 0.5f);
        }
    }

    private void DecreaseClickCount()
    {
        --m_wrongClicksCount;
    }
    
    /// <summary>
    /// The zone blocks clicks for 2.5 s. The cursor plays PunishIn, then after 0.2 s water drops at
    /// the mouse and the override clears. After a further 2.5 s PunishOut plays, and after 0.2 s
    /// more the cursor resets. So the cursor recovers at 2.9 s, later than the zone.
    /// </summary>
    private void PunishClicking()
    {
        m_punishZone.ignoreMouse = false;
        this.Invoke("StopPunishing", m_punishTime);
        App.OverrideCursor(Cursor.Type.PunishIn);
        App.CurrentCursor.PlayAnimation(ChangeType.StartToEnd);
        AddTimer(0.2f, delegate(Timer a) 
                                  {
            PostEffectsSystem.DropWater(App.mousePosition);
            App.CurrentCursor.frame = 0;
            App.OverrideCursor(Cursor.Type.None);
            AddTimer(m_punishTime, delegate(Timer c) 
            {
                App.OverrideCursor(Cursor.Type.PunishOut);
                App.CurrentCursor.PlayAnimation(ChangeType.StartToEnd);
                AddTimer(0.2f, delegate(Timer b) 
                {
                    App.CurrentCursor.frame = 0;
                    App.OverrideCursor(null);
                });
            });
        });
    }
    
    /// <summary>
    /// Invoked by name from PunishClicking; it lets clicks pass through the zone again.
    /// </summary>
    private void StopPunishing()
    {
        m_punishZone.ignoreMouse = true;
    }
}
