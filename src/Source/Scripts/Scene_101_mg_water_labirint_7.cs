/*
 * Runs a dead-end labyrinth scene for stored locations 13, 14 and 19, whose only exit leads back.
 * Start picks the back-portal id and back tunnel from the current location id before the base
 * start-up, then plays a spider animation on a random schedule. LoadPortals reads the id again and
 * wires the back zone's cursor and click.
 */
#pragma warning disable 0109

using UnityEngine;

public class Scene_101_mg_water_labirint_7 : LabirintScene_101_mg_water_labirint
{
    Vector3 BACK_TUNNEL = new Vector3(700f, 250f, 0f);

    [SerializeField] private ActiveZone m_portalBack;

    [SerializeField] private CompositionSequence m_animSpider;

    public override void Start()
    {
        var ID = 1;
        // GameState.Get is given 1 as a fallback, and Convert.ToInt32 turns a stored float into an
        // int.
        ID = System.Convert.ToInt32(GameState.Get(LabirintLocations_101_mg_water_labirint.GS_LABIRINT_CURRENT_LOCATION_ID, ID));
        // Location 19 returns to 8, the junction whose right exit is SetPortals(9, 7, 19).
        // Location 13 returns to 3 and location 14 returns to 4.
        switch (ID)
        {
            case 13:
                {
                    m_backPortalId = 3;
                    break;
                }
            case 14:
                {
                    m_backPortalId = 4;
                    break;
                }
            case 19:
                {
                    m_backPortalId = 8;
                    break;
                }
            default:
                break;
        }
        m_backTunel = BACK_TUNNEL;
        base.Start();

        PlayRandomAnimation(0.0f, 10.0f, new CompositionSequence[] { m_animSpider });
    }

    protected override void LoadPortals()
    {
        base.LoadPortals();

        var ID = System.Convert.ToInt32(GameState.Get(LabirintLocations_101_mg_water_labirint.GS_LABIRINT_CURRENT_LOCATION_ID));
        Debug.Log(ID);
        switch (ID)
        {
            case 13:
                {
                    SetPortals(3);
                    break;
                }
            case 14:
                {
                    SetPortals(4);
                    break;
                }
            case 19:
                {
                    SetPortals(8);
                    break;
                }
            default:
                break;
        }

    }
    /// <summary>
    /// The captured id is read when the click happens, so location 14 goes back to stage 4.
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
