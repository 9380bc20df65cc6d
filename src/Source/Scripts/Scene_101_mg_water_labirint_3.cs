/*
 * Runs a labyrinth junction with left, forward and back exits for stored locations 3 and 7. Start
 * sets the back-portal id and back tunnel from the current location id before calling the base
 * start-up. It then restarts the debris animation on a random schedule. LoadPortals reads the id
 * again and binds each exit zone to a target stage.
 */
#pragma warning disable 0109

using UnityEngine;

public class Scene_101_mg_water_labirint_3 : LabirintScene_101_mg_water_labirint
{
    Vector3 LEFT_TUNNEL = new Vector3(-200f, 150f, 0f);
    Vector3 FORWARD_TUNNEL = new Vector3(250f, 150f, 0f);
    Vector3 BACK_TUNNEL = new Vector3(700f, 200f, 0f);

    [SerializeField] private ActiveZone m_portalBack;
    [SerializeField] private ActiveZone m_portalForward;
    [SerializeField] private ActiveZone m_portalLeft;

    [SerializeField] private CompositionSequence m_animDebris;

    public override void Start()
    {
        var ID = 1;
        // GameState.Get is given 1 as a fallback, and Convert.ToInt32 accepts a stored float as
        // well as an int.
        ID = System.Convert.ToInt32(GameState.Get(LabirintLocations_101_mg_water_labirint.GS_LABIRINT_CURRENT_LOCATION_ID, ID));
        // These back ids equal the middle argument of SetPortals below. For example, location 7
        // goes back to 6, as in SetPortals(18, 6, 8).
        switch (ID)
        {
            case 3:
                {
                    m_backPortalId = 2;
                    break;
                }
            case 7:
                {
                    m_backPortalId = 6;
                    break;
                }
            default:
                break;
        }
        m_backTunel = BACK_TUNNEL;
        base.Start();

        // The debris sequence is rewound before it is handed to the random player.
        m_animDebris.Rewind(true);
        PlayRandomAnimation(0.0f, 10.0f, new CompositionSequence[] { m_animDebris });
    }
    protected override void LoadPortals()
    {
        base.LoadPortals();

        var ID = System.Convert.ToInt32(GameState.Get(LabirintLocations_101_mg_water_labirint.GS_LABIRINT_CURRENT_LOCATION_ID));
        Debug.Log(ID);
        switch (ID)
        {
            case 3:
                {
                    SetPortals(4, 2, 13);
                    break;
                }
            case 7:
                {
                    SetPortals(18, 6, 8);
                    break;
                }
            default:
                break;
        }
    }

    /// <summary>
    /// The third parameter feeds the forward zone, not a right one, so location 3 maps to left 4,
    /// back 2 and forward 13.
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
