/*
 * Runs a labyrinth junction with left, back and right exits for stored locations 2, 5 and 8. Start
 * reads the current location id and picks the matching back-portal id and back tunnel before the
 * base start-up runs. LoadPortals reads the same id again to give each exit zone its cursor and
 * click handler. Left and right clicks advance a stage, and the back zone returns one.
 */
#pragma warning disable 0109

using UnityEngine;

public class Scene_101_mg_water_labirint_2 : LabirintScene_101_mg_water_labirint
{
    /// <summary>
    /// These offsets are the second argument of the navigation calls, and the back one is also
    /// stored in m_backTunel.
    /// </summary>
    Vector3 LEFT_TUNNEL = new Vector3(-300f, 150f, 0f);
    Vector3 RIGHT_TUNNEL = new Vector3(300f, 150f, 0f);
    Vector3 BACK_TUNNEL = new Vector3(700f, 250f, 0f);

    [SerializeField] private ActiveZone m_portalBack;
    [SerializeField] private ActiveZone m_portalLeft;
    [SerializeField] private ActiveZone m_portalRight;
    [SerializeField] private CompositionSequence m_animWoodlouse;

    public override void Start()
    {
        var ID = 1;
        // GameState.Get is given 1 as its fallback. Convert.ToInt32 turns the stored number into
        // an int, including a float such as the 9f written by the labyrinth end scene.
        ID = System.Convert.ToInt32(GameState.Get(LabirintLocations_101_mg_water_labirint.GS_LABIRINT_CURRENT_LOCATION_ID, ID));
        // Each case matches the back id used in LoadPortals: location 2 gets back id 1, as in
        // SetPortals(11, 1, 3). Any other id leaves m_backPortalId as it was.
        switch (ID)
        {
            case 2:
                {
                    m_backPortalId = 1;
                    break;
                }
            case 5:
                {
                    m_backPortalId = 4;
                    break;
                }
            case 8:
                {
                    m_backPortalId = 7;
                    break;
                }
            default:
                break;
        }
        m_backTunel = BACK_TUNNEL;
        // Both base-class fields are assigned before this call.
        base.Start();

        PlayRandomAnimation(0.0f, 10.0f, new CompositionSequence[] { m_animWoodlouse });
    }

    protected override void LoadPortals()
    {
        base.LoadPortals();

        var ID = System.Convert.ToInt32(GameState.Get(LabirintLocations_101_mg_water_labirint.GS_LABIRINT_CURRENT_LOCATION_ID));
        Debug.Log(ID);
        switch (ID)
        {
            case 2:
                {
                    SetPortals(11, 1, 3);
                    break;
                }
            case 5:
                {
                    SetPortals(15, 4, 6);
                    break;
                }
            case 8:
                {
                    SetPortals(9, 7, 19);
                    break;
                }
            default:
                break;
        }

    }
    /// <summary>
    /// The lambdas capture the ids. At location 5 a click therefore leads left to 15, back to 4 or
    /// right to 6.
    /// </summary>
    public void SetPortals(int leftPortalId, int backPortalId, int rightPortalId)
    {
        m_portalLeft.cursor = Cursor.Type.MoveLeft;
        m_portalLeft.onMouseClick += (action) =>
        {
            NavigateToNextStage(leftPortalId, LEFT_TUNNEL);
        };
        m_portalBack.cursor = Cursor.Type.MoveDown;
        m_portalBack.onMouseClick += (action) =>
        {
            NavigateToPreviousStage(backPortalId, BACK_TUNNEL);
        };
        m_portalRight.cursor = Cursor.Type.MoveRight;
        m_portalRight.onMouseClick += (action) =>
        {
            NavigateToNextStage(rightPortalId, RIGHT_TUNNEL);
        };
    }
}
