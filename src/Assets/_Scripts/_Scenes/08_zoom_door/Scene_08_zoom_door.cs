/*
 * Lets the player pick up the first paper in the door zoom. Taking it adds a journal page and sets
 * GS_PAPER_FOUND, which the cabinet uses to hide its door-note layer. The zoom then disables
 * itself.
 */
using UnityEngine;
/// <summary>
/// ЗУМ ЛЮКА
/// </summary>
public class Scene_08_zoom_door : ZoomSceneRound
{
    public const string GS_PAPER_FOUND = "08_zoom_door_paper_found";
    #pragma warning disable 649
    [SerializeField]
    private ActiveZone m_zoneFindPaper;

    [SerializeField]
    private Sprite m_layerPaper;

#pragma warning restore 649

    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();

        AddFindToolTask("08_paper#1", m_layerPaper.gameObject, m_zoneFindPaper, delegate (Task task)
        {
            if (!task.complete)
            {
                Screen.AddPageToJournal("chapter_01/08_door_note");
                GameState.Set(GS_PAPER_FOUND, true);
                
            }
            else
            {
                DisableAt(DisablingTime);
            }
        });
    }

    /// <summary>
    /// Disables the zoom whenever a found-tool effect ends, without checking any flag.
    /// </summary>
    protected override void OnToolFoundFinish(Tool tool)
    {
        base.OnToolFoundFinish(tool);

        DisableAt(DisablingTime);
    }
}
