/*
 * Runs a dead-end labyrinth scene for stored locations 11, 15, 17, 20 and 22, whose only exit
 * leads back. Start sets the back-portal id and back tunnel from the current location id and calls
 * the base start-up. It then rewinds the debris animation and replays it with the "debris" sound
 * on a random schedule. LoadPortals reads the id again and binds the back zone to the stage it
 * came from.
 */
#pragma warning disable 0109

using UnityEngine;

public class Scene_101_mg_water_labirint_8 : LabirintScene_101_mg_water_labirint
{
    Vector3 BACK_TUNNEL = new Vector3(700f, 200f, 0f);

    [SerializeField] private ActiveZone m_portalBack;

    [SerializeField] private CompositionSequence m_animDebris;

    public override void Start()
    {
        var ID = 1;
        // GameState.Get has 1 as a fallback, and Convert.ToInt32 accepts a stored float.
        ID = System.Convert.ToInt32(GameState.Get(LabirintLocations_101_mg_water_labirint.GS_LABIRINT_CURRENT_LOCATION_ID, ID));
        // The back ids match the exits that lead here. Location 11 returns to 2, the left exit of
        // SetPortals(11, 1, 3), and location 20 returns to 9, the left exit of SetPortals(20, 8,
        // 10).
        switch (ID)
        {
            case 11:
                {
                    m_backPortalId = 2;
                    break;
                }
            case 15:
                {
                    m_backPortalId = 5;
                    break;
                }
            case 17:
                {
                    m_backPortalId = 6;
                    break;
                }
            case 20:
                {
                    m_backPortalId = 9;
                    break;
                }
            case 22:
                {
                    m_backPortalId = 1;
                    break;
                }
            default:
                break;
        }
        m_backTunel = BACK_TUNNEL;
        base.Start();

        m_animDebris.Rewind(true);
        // This overload also takes the sound looked up under "debris" in m_sounds and an extra 3.0
        // value. Only that value differs from the array overload used in the other labyrinth
        // scenes.
        PlayRandomAnimation(m_animDebris, m_sounds["debris"], 0.0f, 10.0f, 3.0f);
    }

    protected override void LoadPortals()
    {
        base.LoadPortals();

        var ID = System.Convert.ToInt32(GameState.Get(LabirintLocations_101_mg_water_labirint.GS_LABIRINT_CURRENT_LOCATION_ID));
        Debug.Log(ID);
        switch (ID)
        {
            case 11:
                {
                    SetPortals(2);
                    break;
                }
            case 15:
                {
                    SetPortals(5);
                    break;
                }
            case 17:
                {
                    SetPortals(6);
                    break;
                }
            case 20:
                {
                    SetPortals(9);
                    break;
                }
            case 22:
                {
                    SetPortals(1);
                    break;
                }
            default:
                break;
        }
    }

    /// <summary>
    /// At location 22 a click leads back to stage 1 through BACK_TUNNEL.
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
