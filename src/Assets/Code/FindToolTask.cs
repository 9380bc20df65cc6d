/*
 * Tracks finding a tool, or one numbered piece of it, by clicking a trigger element. Text like
 * "lens#2" is split into tool "lens" and piece 2; the task name keeps the full text plus "_fnd",
 * while the tag property gives the piece-specific key. The task starts complete when the tool is
 * owned and, for a piece, its tag is already in GameState. Otherwise a click completes it unless
 * the active tool could be dropped.
 */
using UnityEngine;

public class FindToolTask : Task {
    private GameObject m_refObject;
    private string m_toolName = string.Empty;
    int m_pieceID = -1;
    string m_tag;
    GameElement m_trigger;

    public FindToolTask(string toolName, GameObject refObject, GameElement aTrigger) 
    : base (toolName + "_fnd") {
        m_trigger = aTrigger;
        m_toolName = toolName;

        if (m_toolName.Contains("#")) {
            string[] sp = m_toolName.Split('#');
            m_toolName = sp[0];
            // int.Parse throws FormatException if the text after '#' is not a number.
            m_pieceID = int.Parse(sp[1]);
        }

        m_refObject = refObject;

        if (Tools.Get(m_toolName) != null && (m_pieceID == -1 || GameState.Has(tag))) {
            complete = true; ///already found
        } else {
            aTrigger.onMouseClick += OnTriggerClick;
        }
    }

    public GameObject reference {
        get { return m_refObject; }
        set { m_refObject = value; }
    }

    public string toolName {
        get { return m_toolName; }
    }

    public string tag {
        get {
            // Built lazily and cached: piece 2 of "lens" gives "lens#_p2_fnd", and a task without
            // a piece falls back to its own name.
            if (m_tag == null) {
                if (m_pieceID > 0) {
                    m_tag = PieceFoundTag(m_toolName, m_pieceID);
                } else {
                    m_tag = name;
                }
            }
            return m_tag;
        }
    }

    public static string PieceFoundTag(string toolName, int pieceID) {
        return toolName + "#_p" + pieceID + "_fnd";
    }

    public GameElement trigger {
        get { return m_trigger; }
    }

    private void OnTriggerClick(MouseResponder aTrigger) {
        // Completes when there is no inventory panel or when DropActiveTool(true, true) returns
        // false.
        if (!GenericPanel<InventoryPanel>.instance || !GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true)) {
            //we want tp change activeTool by tool found
            complete = true;
        }
    }
}
