/*
 * Ends the water labyrinth at a locked exit. On wake it links a zone to the lock-crack minigame,
 * sets the return location and writes location id 9 into game state. It also shows the forward
 * exit to the backstreet only if the lock is already cracked. When the lock opens, a circle
 * animation plays and the minigame is marked complete 3.5 seconds later.
 */
#pragma warning disable 0109

using UnityEngine;

public class Scene_101_mg_water_labirint_5 : LabirintScene_101_mg_water_labirint
{
    [SerializeField] private Sprite m_layerCircle;
    [SerializeField] private Sprite m_layerCircle2;
    [SerializeField] private Sprite m_layerStick;
    [SerializeField] private Sprite m_layerStick1;
    [SerializeField] private Sprite m_layerShadow;

    [SerializeField] private ActiveZone m_portalBack;
    [SerializeField] private ActiveZone m_zoneMgLockStart;
    [SerializeField] private ActiveZone m_zonePortalForward;

    [SerializeField] private CompositionSequence m_animCircle;

    public override void Awake()
    {
        base.Awake();
        // The return location and the stored location id are set here, before any labyrinth scene
        // reads them.
        CreateLockcrackLink(m_zoneMgLockStart, "101_mg_lockcrack");
        m_returnLocationID = "101_order_den";
        GameState.Set(LabirintLocations_101_mg_water_labirint.GS_LABIRINT_CURRENT_LOCATION_ID, 9f);
        m_animCircle.Stop();
        // If the lock was cracked earlier, the circle is rewound to its finished state and the
        // forward link is created. Otherwise the forward zone stays hidden.
        if (GameState.Has(Scene_101_mg_lockcrack.GS_LOCK_CRACKED))
        {
            m_animCircle.Rewind(true);
            CreateLevelLink(m_zonePortalForward, "102_backstreet");
        }
        else
        {
            m_zonePortalForward.Hide();
        }
    }

    public override void OnLockOpen(LockCrackScene scene)
    {
        base.OnLockOpen(scene);
        // The flag is checked again after base.OnLockOpen. The animation and the delayed
        // completion run only when that flag is set.
        if (GameState.Has(Scene_101_mg_lockcrack.GS_LOCK_CRACKED))
        {
            m_animCircle.ShowAndPlay();
            AddTimer(3.5f, (action) =>
            {
                OnComplete();
            });
        }
    }

    public override void Start()
    {
        base.Start();
        GenericPanel<InventoryPanel>.Show();
        GenericPanel<MinigamePanel>.Hide();
        ValidateLayers();
    }

    public override void OnComplete()
    {
        // SetIfNot leaves an existing completion flag untouched when the lock is opened again.
        GameState.SetIfNot("101_mg_water_labirint_complete", true);
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();
    }
}
