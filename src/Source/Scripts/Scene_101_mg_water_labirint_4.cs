/*
 * Runs a labyrinth junction with left, forward and back exits for stored locations 4 and 9. Start
 * chooses the back-portal id and back tunnel from the current location id and then calls the base
 * start-up. LoadPortals reads the id again and wires each exit zone to its stage id and tunnel
 * offset. Clicks on left or forward advance a stage, and the back zone returns one.
 */
#pragma warning disable 0109

using UnityEngine;

public class Scene_101_mg_water_labirint_4 : LabirintScene_101_mg_water_labirint
{
    Vector3 LEFT_TUNNEL = new Vector3(-200f, 150f, 0f);
    Vector3 FORWARD_TUNNEL = new Vector3(250f, 150f, 0f);
    Vector3 RIGHT_TUNNEL = new Vector3(500f, 150f, 0f);
    Vector3 BACK_TUNNEL = new Vector3(700f, 200f, 0f);

    [SerializeField] private ActiveZone m_portalBack;
    [SerializeField] private ActiveZone m_portalForward;
    [SerializeField] private ActiveZone m_portalLeft;

    public override void Start()
    {
        var ID = 1;
        // GameState.Get has 1 as its fallback, and Convert.ToInt32 copes with a float value such
        // as 9f.
        ID = System.Convert.ToInt32(GameState.Get(LabirintLocations_101_mg_water_labirint.GS_LABIRINT_CURRENT_LOCATION_ID, ID));
        // Location 9 gets back id 8, which matches SetPortals(20, 8, 10). Ids outside these cases
        // keep the inherited back id.
        switch (ID)
        {
            case 4:
                {
                    m_backPortalId = 3;
                    break;
                }
            case 9:
                {
                    m_backPortalId = 8;
                    break;
                }
            default:
                break;
        }
        m_backTunel = BACK_TUNNEL;
        base.Start();
    }

    protected override void LoadPortals()
    {
        base.LoadPortals();

        var ID = System.Convert.ToInt32(GameState.Get(LabirintLocations_101_mg_water_labirint.GS_LABIRINT_CURRENT_LOCATION_ID));
        Debug.Log(ID);
        switch (ID)
        {
            case 4:
                {
                    SetPortals(14, 3, 5);
                    break;
                }
            case 9:
                {
                    SetPortals(20, 8, 10);
                    break;
                }
            default:
                break;
        }
    }
    /// <summary>
    /// The captured ids are used when the click happens. At location 4 left leads to 14, forward to
    /// 5 and back to 3.
    /// </summary>
    public void SetPortals(int leftPortalId, int backPortalId, int forwardPortalId)
    {
        m_portalLeft.cursor = Cursor.Type.MoveLeft;
        m_portalLeft.onMouseClick += (action) =>
        {
            NavigateToNextStage(leftPortalId, LEFT_TUNNEL);
        };
        m_portalForward.cursor = Cursor.Type.MoveUp;
        m_portalForward.onMouseClick += (action) =>
        {
            NavigateToNextStage(forwardPortalId, FORWARD_TUNNEL);
        };
        m_portalBack.cursor = Cursor.Type.MoveDown;
        m_portalBack.onMouseClick += (action) =>
        {
            NavigateToPreviousStage(backPortalId, BACK_TUNNEL);
        };
    }
}
