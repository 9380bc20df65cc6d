/*
 * Models a task tree in which each task has a completion flag and optional subtasks, and a parent
 * is complete exactly when all its subtasks are. Changing complete fires onComplete and makes the
 * parent recount, which can cascade up the tree. AddSubtask and RemoveSubtask also trigger the
 * recount.
 */
using UnityEngine;
using System.Collections.Generic; 

public class Task {
    private string m_name;
    private bool m_complete = false;
    protected System.Action<Task> m_onComplete;
    private int m_uncompletedSubtasks;
    private Task m_parent;

    private List<Task> m_subTasks;


    public Task(string name) {
        m_name = name;
        m_subTasks = new List<Task>();
    }

    public string name {
        get { return m_name; }
    }

    public Task parent {
        get { return m_parent; }
    }

    /// <summary>
    /// onComplete runs before the new value is stored, so handlers still read the old value, and it
    /// fires on any change, including back to false.
    /// </summary>
    public bool complete {
        get { return m_complete; }
        set {
            if (m_complete != value) {
                if (m_onComplete != null) {
                    m_onComplete(this);
                }
                m_complete = value;
                Task parentTask = this.parent;
                if (parentTask != null) {
                    parentTask.SubtaskChanged(this);
                }
            }
        }
    }

    public System.Action<Task> onComplete {
        get { return m_onComplete; }
        set {
            // Assigning a handler to a task that is already complete invokes it at once. This
            // covers subclasses that set complete in their constructor before subscribing, and +=
            // counts as an assignment here.
            if (m_onComplete != value) {
                m_onComplete = value;

                ///crutch: if task complete has been assigned before calling of this method
                if (m_onComplete != null && m_complete) {
                    m_onComplete(this);
                }
            }
        }
    }

    public List<Task> subTasks {
        get { return m_subTasks; }
    }

    public int uncompletedSubtasksCount {
        get { return m_uncompletedSubtasks; }
    }

    public void AddSubtask(Task subtask) {
        if (!m_subTasks.Contains(subtask)) {
            m_subTasks.Add(subtask);
            // The parent link is set first so the subtask's later completion reaches this task.
            subtask.m_parent = this;
            SubtaskChanged(subtask);
        }
    }

    public void RemoveSubtask(Task subtask) {
        if (m_subTasks.Contains(subtask)) {
            subtask.m_parent = null;
            m_subTasks.Remove(subtask);
            SubtaskChanged(subtask);
        }
    }

    /// <summary>
    /// Recounts from scratch each time: with three subtasks and one unfinished, the count is 1 and
    /// complete becomes false. A list left empty by removals counts as complete, since no subtask
    /// is unfinished.
    /// </summary>
    void SubtaskChanged(Task subtask) {
        if (m_subTasks == null) {
            return;
        }
        bool completed = true;
        m_uncompletedSubtasks = 0;
        foreach (Task t in m_subTasks) {
            if (!t.complete) {
                completed = false;
                m_uncompletedSubtasks++;
            }
        }
        complete = completed;
    }

}
