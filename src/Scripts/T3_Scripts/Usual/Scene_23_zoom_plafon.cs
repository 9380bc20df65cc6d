/*
 * Zoom view where applying the shard tool hands the player a piece of the 23_astropart map. Start
 * passes the hotspot animation to PlayRandomAnimation and registers the apply-tool task. The
 * task's callback hides the glass zone and the map layer, grants the piece through AddPieceOfMap,
 * and calls DisableAt(DisablingTime) when the found screen finishes. GS_ASTROPART_2_FOUND records
 * the grant, and the completed-task path checks it before granting again.
 */
using UnityEngine;

public class Scene_23_zoom_plafon : ZoomSceneWide 
{
	public const string GS_ASTROPART_2_FOUND = "23_zoom_plafon_astropart_2_found";

    [SerializeField]
    private ActiveZone m_zoneApplyGlass;
    [SerializeField]
    private CompositionSequence m_animationHotspot;
    [SerializeField]
    private Sprite m_layerMap;

    public override void Awake()
    {
        base.Awake();
    }

	// Use this for initialization
	public override void Start () 
	{
        base.Start();

        PlayRandomAnimation((float) 3 , 10, new CompositionSequence[] { m_animationHotspot });

        AddApplyToolTask("21_shard", m_zoneApplyGlass, (task) => 
        {
            m_zoneApplyGlass.Hide();
            m_layerMap.Hide();

            if (!task.complete) // Отдаем мозаику
            {
                InventoryPanel.instance.DropActiveTool(true, true);
                AddPieceOfMap(tfs => 
                {
                    GameState.Set(GS_ASTROPART_2_FOUND, true);
                    DisableAt(DisablingTime);
                });
            }
            else if (!GameState.Has(GS_ASTROPART_2_FOUND)) 
            {
                AddPieceOfMap(tfs => 
                {
                    DisableAt(DisablingTime);
                });
            }
        }, "23_zoom_plafon_on_astromap_click", !Tools.Have("26_librarium"));
    }

    /// <summary>
    /// Reuses the 23_astropart tool if one is alive and otherwise adds it, then shows the found
    /// screen. piecesFound is incremented at once, not when the screen closes, so each call counts
    /// one more piece.
    /// </summary>
    private void AddPieceOfMap(System.Action<ToolFoundScreen> onFinish) 
    {
        if (Tools.HaveAlive("23_astropart"))
        {
            ToolFoundScreen.Show(Tools.Get("23_astropart"), onFinish);
        }
        else
        {
            ToolFoundScreen.Show(Tools.Add("23_astropart"), onFinish);
        }

        Tools.Get("23_astropart").piecesFound++;
    }
}
