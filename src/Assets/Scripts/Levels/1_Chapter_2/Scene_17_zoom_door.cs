/*
 * Door close-up reached from the stable, where applying the 15_money tool at one zone grants a
 * piece of the 15_element tool. A wrong tool shows a tip, and a click with no tool replays the
 * bandit dialog movie. Both the tool-found screen's close handler and OnToolFoundFinish lead back
 * through m_portalBack.
 */
using UnityEngine;

public class Scene_17_zoom_door : QuestScene
{
    private const string MOVIE_BANDIT = "17_bandit_repeat";
    private const string MOVIE_BANDIT_SRT = "17_bandit_2";
    private const float MOVIE_DURATION_BANDIT = 9f;
    public const string GS_DIALOG_ALREADY_PLAYED = "17_zoom_door_dialog_already_played";
    public const string GS_TOOL_15_ELEMENT_4_FOUND = "17_zoom_door_tools_15_element_4_found";
    
    [SerializeField]
    private ActiveZone m_portalBack;
    [SerializeField]
    private ActiveZone m_zoneApplyMoney;

    public override void Awake()
    {
        base.Awake();
        CreateLevelLink(m_portalBack, "17_stable", true, Cursor.Type.MoveDown);
    }

    public override void Start()
    {
        base.Start();
        ApplyToolTask applyToolTask = AddApplyToolTask("15_money", m_zoneApplyMoney, delegate (Task task)
        {
            m_zoneApplyMoney.Hide();
            // Only the not-yet-complete path grants the piece; an already-complete task just hides
            // the zone.
            if (!task.complete)
                TryToAddTool();
        }, false);
        applyToolTask.onWrongTool += delegate
        {
            ShowTip("17_zoom_door_on_banrit_click_after_video");
        };
        applyToolTask.onNoTool += delegate
        {
            PlayDialogMovie("17_bandit_repeat", 9f, "17_bandit_2.srt", "movie_voice/17_bandit_repeat");
        };
    }

    protected override void OnToolFoundFinish(Tool tool)
    {
        base.OnToolFoundFinish(tool);
        GoToLevel(m_portalBack);
    }

    private void TryToAddTool()
    {
        // SetIfNot's result on GS_TOOL_15_ELEMENT_4_FOUND gates the grant. The piece count is
        // capped: with pieces 4 and piecesFound 4 nothing is added, but the screen is still shown.
        if (GameState.SetIfNot(GS_TOOL_15_ELEMENT_4_FOUND, true))
        {
            var tool = Tools.Get("15_element") ?? Tools.Add("15_element");
            if (tool.pieces > tool.piecesFound)
                ++tool.piecesFound;
            ToolFoundScreen.Show(tool, delegate { GoToLevel(m_portalBack); });
        }
    }

    protected override void FirstVisit(Scene scene)
    {
        base.FirstVisit(scene);
        Screen.AddPageToJournal("chapter_02/17_zoom_door_note");
    }
}
