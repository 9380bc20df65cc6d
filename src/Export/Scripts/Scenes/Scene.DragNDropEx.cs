/*
 * Registers tasks on scene objects and handles found tools. Each AddXXXTask builds a task,
 * attaches completion handlers, adds it under m_globalTask and, when not yet complete, to
 * m_activeTasks under its trigger's name, where the hint searches and flag updates find it. Found
 * tools go through OnToolFound, which adds or fetches the tool, counts pieces and shows
 * ToolFoundScreen. The file also groups tasks into composites and keeps the explicit hint
 * registrations.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Actions;

public partial class Scene : Screen
{
    #region Redirect Task AddXXXTask to TaskRoot

    #region FindToolTask
    public FindToolTask AddFindToolTask(string toolName, GameElement trigger, Action<Task> callback = null)
    {
        // Passing a null reference object makes the trigger's own GameObject the reference.
        return AddFindToolTask(toolName, null, trigger, callback);
    }

    public FindToolTask AddFindToolTask(string toolName, string refObjectName, Action<Task> callback = null)
    {
        return AddFindToolTask(toolName, refObjectName, null, callback);
    }

    public FindToolTask AddFindToolTask(string toolName, string refObjectName, ActiveZone proxy, Action<Task> callback = null)
    {
        // The named child becomes the reference object; if it isn't found, the proxy zone must
        // supply the trigger and the reference.
        GameObject refObject = GetChild(refObjectName, false);
        return AddFindToolTask(toolName, refObject, proxy, callback);
    }

    public FindToolTask AddFindToolTask(string toolName, GameObject refObject, ActiveZone proxy, Action<Task> callback = null)
    {
        return AddFindToolTask(toolName, refObject, (GameElement)proxy, callback);
    }

    private FindToolTask AddFindToolTask(string toolName, GameObject refObject, GameElement trigger, Action<Task> callback)
    {
        // Same fallback as AddFindGemTask: the trigger comes from the reference object's
        // GameElement, and the reference from the trigger's GameObject. With neither available,
        // the result is null.
        if (trigger == null)
        {
            if (refObject == null)
            {
                return null;
            }

            trigger = refObject.GetComponent<GameElement>();

            if (trigger == null)
            {
                return null;
            }
        }

        if (refObject == null)
        {
            refObject = trigger.gameObject;
        }

        trigger.cursor = Cursor.Type.HandAnimated;
        FindToolTask t = new FindToolTask(toolName, refObject, trigger);
        // OnToolFound is virtual, so a scene can change what happens when a tool is found.
        t.onComplete += OnToolFound;
        t.onComplete += a => {
            GameState.Remove(trigger.name + "_trigger_active");
            // As in AddFindGemTask, passing true makes RecalcFindToolsFlag write false.
            RecalcFindToolsFlag(true); };

        if (callback != null) t.onComplete += callback;
        m_globalTask.AddSubtask(t);

        AddAttractionStar(trigger);
        // Tasks already complete at registration stay under the root task but get no hint entry.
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

    public virtual void OnToolFound(Task task)
    {
        FindToolTask t = task as FindToolTask;
        // Same steps as OnGemFound, except that the tool is shown with ToolFoundScreen.Show for
        // the task instead of flying to the panel.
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

            if (t.trigger != null)
            {
                t.trigger.Hide();
            }

            Tool newTool = null;
            if (!Tools.Have(t.toolName))
            {
                newTool = Tools.Add(t.toolName);
            }
            else
            {
                newTool = Tools.Get(t.toolName);
            }

            if (newTool.pieces > 1)
            {
                // Each find adds one piece; the tool counts as usable in hints only once
                // piecesFound reaches pieces.
                newTool.piecesFound++;
                GameState.Set(t.tag, true);
            }

            newTool.flying = true;
            ToolFoundScreen.Show(t, tfs =>
            {
                if (m_isNeedToReloadInventoryOnToolBeginFly)
                {
                    newTool.flying = false;
                    InventoryPanel.Reload(false);
                }
                OnToolFoundFinish(newTool);
            });
        }
    }

    protected virtual void OnToolFoundFinish(Tool tool)
    {
    }

    #endregion

    #region ApplyToolTask

    public ApplyToolTask AddApplyToolTask(string toolName, GameElement trigger, Action<Task> callback, Cursor.Type cursor, bool multiuse = false)
    {
        // A null trigger returns null without registering anything. The task is named after the
        // scene, sends wrong tools to OnWrongTool, and gets an attraction star only while
        // incomplete.
        if (trigger != null)
        {
            trigger.cursor = cursor;

            ApplyToolTask t = new ApplyToolTask(name, toolName, trigger, multiuse);
            if (callback != null) t.onComplete += callback;
            t.onWrongTool += OnWrongTool;
            m_globalTask.AddSubtask(t);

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
                AddAttractionStar(trigger);
            }

            return t;
        }
        return null;
    }

    public ApplyToolTask AddApplyToolTask(string toolName, string triggerName, Action<Task> callback, bool multiuse = false)
    {
        // The trigger is looked up by name, and the link uses the Zoom cursor.
        return AddApplyToolTask(toolName, GetObject<GameElement>(triggerName, true), callback, Cursor.Type.Zoom, multiuse);
    }

    // other scenes' names: needVisitWhenIfNotComplete for multiuse, letDropTool for !multiuse; effectName, tipPrefix, onApplyStart,
    // tipOnZoneApply for the tip (as the overload with a tip)
    public ApplyToolTask AddApplyToolTask(string toolName, GameElement trigger, Action<Task> callback = null, bool multiuse = false,
        bool needVisitWhenIfNotComplete = false, bool letDropTool = true,
        string effectName = null, string tipPrefix = null, string onApplyStart = null, string tipOnZoneApply = null)
    {
        // The extra flags are aliases: needVisitWhenIfNotComplete true, or letDropTool false,
        // turns on multiuse.
        multiuse = multiuse || needVisitWhenIfNotComplete || !letDropTool;
        // The first non-null text among the four is used as the tip; when one is given, the tip
        // overload adds the empty-handed click tip, otherwise the Zoom cursor overload is used.
        string tip = effectName ?? tipPrefix ?? onApplyStart ?? tipOnZoneApply;
        if (tip != null)
            return AddApplyToolTask(toolName, trigger, callback, tip, multiuse);
        return AddApplyToolTask(toolName, trigger, callback, Cursor.Type.Zoom, multiuse);
    }

    public virtual void OnWrongTool(ApplyToolTask task)
    {
        // Clearing the static flag lets the next GoToLevel drop the held tool again; OnWrongToolEx
        // then shows a tip and plays a sound.
        m_dontDropTool = false;
        OnWrongToolEx(task);
    }
    #endregion

    void DropActiveTool(MouseResponder obj)
    {
        // Bound as the right-button handler in Start; the return value of DropActiveTool is
        // ignored.
        if (InventoryPanel.instance != null)
        {
            InventoryPanel.instance.DropActiveTool(true, true);
        }
    }

    #region TriggerTask
    public void AddTrigger(MouseResponder trigger, Action<MouseResponder> callback)
    {
        if (trigger == null || callback == null)
            return;

        trigger.onMouseClick += mrsp =>
        {
            // Same rule as the cursor overload of AddTrigger, but always on click, and the
            // trigger's cursor is not changed.
            if (InventoryPanel.instance == null || !InventoryPanel.instance.DropActiveTool(true, true))
            {
                callback(trigger);
            }
        };
    }

    // effectPreference, hoverCursor: other scenes' names for cursor
    public TriggerTask AddTriggerTask(MouseResponder trigger, Action<Task> callback = null, Cursor.Type? cursor = null,
        Cursor.Type? effectPreference = null, Cursor.Type? hoverCursor = null)
    {
        // The alias parameters are used only when cursor is null, in the order effectPreference,
        // then hoverCursor.
        cursor = cursor ?? effectPreference ?? hoverCursor;
        if (trigger != null)
        {
            // The task name joins the scene name, the trigger name and "_trg": scene "hall" with
            // trigger "door" gives "halldoor_trg".
            TriggerTask t = new TriggerTask(name + trigger.name + "_trg", trigger);
            t.onComplete += a => {
                GameState.Remove(trigger.name + "_trigger_active");
                RecalcTriggersFlag(true);
            };

            if (callback != null) t.onComplete += callback;
            m_globalTask.AddSubtask(t);

            if (!t.complete)
            {
                AddAttractionStar(trigger as GameElement);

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
            // The trigger keeps its current cursor when no cursor is given.
            if (cursor != null)
                trigger.cursor = (Cursor.Type)cursor;
            return t;
        }
        return null;
    }
    #endregion
    #endregion

    #region Global tasks
    public Task MakeCompositeTask(string task_name, params Task[] tasks)
    {
        // With no tasks, null is returned and nothing moves. Otherwise each task is taken out of
        // the root and put under the new composite, which is then added to the root.
        // FindActiveTasks only walks into the composite while it is incomplete.
        if (tasks.Length < 1)
        {
            return null;
        }

        Task compositeTask = new Task(task_name);
        foreach (Task t in tasks)
        {
            m_globalTask.RemoveSubtask(t);
            compositeTask.AddSubtask(t);
        }

        m_globalTask.AddSubtask(compositeTask);

        return compositeTask;
    }
    #endregion

    #region Hints
    protected void RegisterClosesApplyTool(string toolName, MouseResponder zone)
    {
        if (zone == null)
            return;

        if (!m_closesApplyTools.ContainsKey(zone))
        {
            // Each zone keeps a list of tool names with no duplicates; HintCandidate hints the
            // zone while any of those tools is held and assembled.
            m_closesApplyTools.Add(zone, new List<string> { toolName });
        }
        else
        {
            List<string> toolNames = m_closesApplyTools[zone];
            if (!toolNames.Contains(toolName))
            {
                toolNames.Add(toolName);
            }
        }
    }

    protected void RegisterClosesApplyTool(string toolName, string zoneName)
    {
        RegisterClosesApplyTool(toolName, GetObject<MouseResponder>(zoneName, true));
    }

    protected void RemoveClosesApplyTool(string toolName, MouseResponder zone)
    {
        if (zone == null)
            return;

        List<string> toolNames = null;
        if (m_closesApplyTools.TryGetValue(zone, out toolNames))
        {
            // Only that tool name is removed; the zone's entry stays, even with an empty list.
            toolNames.Remove(toolName);
        }
    }

    protected void RemoveClosesApplyTool(string toolName, string zoneName)
    {
        RemoveClosesApplyTool(toolName, GetObject<MouseResponder>(zoneName, true));
    }


    protected void RegisterZoneForHint(MouseResponder zone)
    {
        if (zone == null)
            return;

        // Duplicates are refused, so each zone is offered at most once from this list.
        if (!m_zonesForHint.Contains(zone))
        {
            m_zonesForHint.Add(zone);
        }
    }

    protected void RemoveZoneForHint(MouseResponder zone)
    {
        if (zone == null)
            return;

        m_zonesForHint.Remove(zone);
    }

    #endregion
}
