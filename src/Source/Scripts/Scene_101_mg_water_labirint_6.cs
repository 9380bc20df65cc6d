/*
 * Runs a dead-end labyrinth scene for stored locations 16, 18 and 21, whose only exit leads back.
 * Start sets the back-portal id and back tunnel from the current location id before the base
 * start-up, then starts an idle net animation on a random schedule. LoadPortals reads the same id
 * and binds the back zone to the stage it came from.
 */
#pragma warning disable 0109

using UnityEngine;

public class Scene_101_mg_water_labirint_6 : LabirintScene_101_mg_water_labirint
{
    Vector3 BACK_TUNNEL = new Vector3(700f, 200f, 0f);

    [SerializeField] private ActiveZone m_portalBack;

    [SerializeField] private CompositionSequence m_animNetIdle;

    public override void Start()
    {
        var ID = 1;
        // GameState.Get uses 1 as a fallback, and Convert.ToInt32 accepts a stored float.
        ID = System.Convert.ToInt32(GameState.Get(LabirintLocations_101_mg_water_labirint.GS_LABIRINT_CURRENT_LOCATION_ID, ID));
        // Location 21 leads back to 1 and location 16 back to 6. These are the same ids that
        // LoadPortals passes to SetPortals.
        switch (ID)
        {
            case 16:
                {
                    m_backPortalId = 6;
                    break;
                }
            case 18:
                {
                    m_backPortalId = 7;
                    break;
                }
            case 21:
                {
                    m_backPortalId = 1;
                    break;
                }
            default:
                break;
        }
        m_backTunel = BACK_TUNNEL;
        base.Start();

        PlayRandomAnimation(0.0f, 10.0f, new CompositionSequence[] { m_animNetIdle });
    }

    protected override void LoadPortals()
    {
        base.LoadPortals();

        var ID = System.Convert.ToInt32(GameState.Get(LabirintLocations_101_mg_water_labirint.GS_LABIRINT_CURRENT_LOCATION_ID));
        Debug.Log(ID);
        switch (ID)
        {
            case 16:
                {
                    SetPortals(6);
                    break;
                }
            case 18:
                {
                    SetPortals(7);
                    break;
                }
            case 21:
                {
                    SetPortals(1);
                    break;
                }
            default:
                break;
        }

    }
    /// <summary>
    /// The lambda captures backPortalId, so at location 18 a click returns to stage 7 through
    /// BACK_TUNNEL.
    /// </summary>
    public void SetPortals(int backPortalId)
    {
        m_portalBack.cursor = Cursor.Type.MoveDown;
        m_portalBack.onMouseClick += (action) =>
        {
            NavigateToPreviousStage(backPortalId, BACK_TUNNEL);
        };
    }
}
