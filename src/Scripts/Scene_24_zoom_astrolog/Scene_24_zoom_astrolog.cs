/*
 * Zoom on the astrologer's figure. Its trigger plays the map-piece animation and then adds one
 * piece to the four-piece "23_astropart" tool. It sets the flag the observatory uses to hide this
 * zoom's zone. Once the tool screen closes, it shows the note and returns to the observatory.
 */
#pragma warning disable 109

using System;
using UnityEngine;

public class Scene_24_zoom_astrolog : QuestScene
{
    public const string GS_MAP_PART_4_FOUND = "24_zoom_astrolog_4_found";
    
    [SerializeField] private ActiveZone m_portalBack = null;
    [SerializeField] private ActiveZone m_zoneFindMap = null;
    [SerializeField] private ActiveZone m_zoneAstrologBody = null;

    [SerializeField] private CompositionSequence m_animPieceOfMap = null;

    public override void Awake()
    {
        base.Awake();
        
        CreateLevelLink(m_portalBack, "24_observatory", true, Cursor.Type.MoveDown);
        m_note.Hide();
        m_animPieceOfMap.Stop();
    }

    public override void Start()
    {
        base.Start();

        // On first activation, isNeededVisit stays true until the animation ends and AddTool runs.
        // On reload of a completed task, AddTool runs again only if the found flag is missing.
        AddTriggerTask(m_zoneFindMap, task => {
            
            m_zoneFindMap.Hide();
            if (!task.complete) {
                isNeededVisit = true;
                PlayAnimWithSound(m_animPieceOfMap, "24/24_zoom_astrolog").onFinish += anim => AddTool();
            }
            else {
                m_animPieceOfMap.Destroy();
                if (!GameState.Has(GS_MAP_PART_4_FOUND)) {
                    AddTool();
                }
            }
        }, Cursor.Type.HandAnimated);

        ShowTipOnClick(m_zoneAstrologBody, "24_zoom_astrolog_on_body_click");
    }

    private void AddTool()
    {
        // An existing tool gains one piece: with 2 of 4 found, this makes 3. Without one, the tool
        // is created with 4 pieces and 1 found.
        Tool tool = Tools.Get("23_astropart");
        if (tool != null) {
            ++tool.piecesFound;
        }
        else {
            tool = Tools.Add("23_astropart");
            tool.pieces = 4;
            tool.piecesFound = 1;
        }
        GameState.Set(GS_MAP_PART_4_FOUND);

        ToolFoundScreen.Show(
            tool, 
            tfs => OnToolFoundFinish(Tools.Get("23_astropart")));

        GameState.Set(GS_MAP_PART_4_FOUND);
        isNeededVisit = false;
    }

    protected override void OnToolFoundFinish(Tool tool)
    {
        base.OnToolFoundFinish(tool);
        
        m_note.ShowAndFadeIn();
        m_noteWasVisible = true;
        
        // Leaves after the note's flight ends, but only while the note still belongs to a scene.
        m_note.OnFinishFly += () => { 
            if (m_note.scene != null) {
                GoToLevelAt(1.5f, m_portalBack);
            }
        };
    }

    protected override void FirstVisit(Scene scene)
    {
        base.FirstVisit(scene);

        ShowTip("24_zoom_astrolog_first_visit");
        Screen.AddPageToJournal("chapter_03/24_zoom_astrolog_note");
    }
}
