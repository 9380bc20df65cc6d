/*
 * Runs a map-assembly minigame. The player drags and rotates pieces onto the ten points in
 * m_mapPoints, paints them with glue, and then pulls a cord that plays the closing animations.
 * Scene_24_mg_planets sets a static Instance and fills m_mapPoints in Awake, and each piece's
 * Awake reads both, so the scene must wake first. Pieces report each finished drag or rotation
 * through the static DruggingFinished event, and the scene's AlignPiece snaps the piece and checks
 * the whole map. The brush drag callback sets the m_gluing and m_moveWithoutGlue flags, DoUpdate
 * acts on them, and GameState flags restore progress on later visits.
 */
using System;
using UnityEngine;

/// <summary>
/// A piece counts as placed when it is within tolerance 1 of m_positonTrue and turned less than 60
/// degrees either way.
/// </summary>
public class MapPiece_24_mg_planets : MonoBehaviourEx 
{
    [SerializeField]
    private Sprite m_sprite;
    [SerializeField]
    private int m_pieceIndex;

    /// <summary>
    /// Target location. Awake sets it from the scene's map point, and ChangeStartPosition replaces
    /// it when the scene scatters the pieces.
    /// </summary>
    private Vector2 m_positonTrue = Vector2.zero;
    /// <summary>
    /// Cleared while a RotateLeft tween runs, so further clicks and RotateRight are ignored until
    /// the tween ends.
    /// </summary>
    private bool m_isEnable = true;


    public Sprite sprite
    {
        get {
            return m_sprite;
        }
        set
        {
            m_sprite = value;
        }
    }

    public Vector2 Position 
    {
        get 
        {
            if (m_sprite != null)
                return m_sprite.transform.position;
            return Vector3.zero;
        }
        set
        {
            m_sprite.transform.position = value;   
        }
    }

    private Vector2 positionTrue
    {
        get 
        {
            return m_positonTrue;
        }
        set 
        {
            m_positonTrue = value;
        }
    }

    public void Awake()
    {
        // m_pieceIndex must be 0 to 9. Instance is null if the scene's Awake has not run yet.
        m_positonTrue = Scene_24_mg_planets.Instance.m_mapPoints[m_pieceIndex];
    }

    public delegate void PieceEventHandler(MapPiece_24_mg_planets piece);
    /// <summary>
    /// Static, so one subscriber hears every piece. It is raised after a drag that moved a piece
    /// and after each RotateLeft tween.
    /// </summary>
    public static event PieceEventHandler DruggingFinished;

    public static int m_lastLayerZ = 0;

    public void Start()
    {
        m_sprite.onMouseDown += resp =>
        {
            // Reorders z across all pieces first; the next lines then set this piece's z to
            // m_lastLayerZ - 20, which is -20 while the field is 0.
            Scene_24_mg_planets.Instance.SetPieceOnTop(m_pieceIndex);
            
            Vector2 pos = App.mousePosition;
            transform.position = new Vector3(transform.position.x, transform.position.y, m_lastLayerZ - 20);

            App.DragItem(m_sprite, (onDragFinish) =>
            {
                // A release less than 20 units from the press point counts as a click: the piece
                // rotates and the callback returns false instead of true.
                if (Vector2.Distance(pos, App.mousePosition) < 20)
                {
                    RotateLeft();
                    return false;
                }

                // Defers DruggingFinished by three frames' deltaTime, about 0.05 s at 60 fps,
                // rather than raising it at once.
                AddTimer(Time.deltaTime * 3 , t => 
                {
                    FinishDragging();
                });

                
                return true;
            }, null, true);
        };
    }

    /// <summary>
    /// C# % keeps the sign, so -450 becomes -90. For an angle of 0 the target passed to Rotate is
    /// 90. When the tween ends the piece is re-enabled and reported through DruggingFinished.
    /// </summary>
    public void RotateLeft()
    {
        if (m_isEnable)
        {
            m_isEnable = false;
            m_sprite.angle = m_sprite.angle % 360;
            Rotate(m_sprite.gameObject, -m_sprite.angle + 90, 0.5f, () =>
            {
                m_isEnable = true;
                FinishDragging();
            });
        }
    }

    /// <summary>
    /// Instant turn with no animation: 0 becomes -90 and -90 becomes 0. It is ignored while a
    /// RotateLeft tween runs.
    /// </summary>
    public void RotateRight()
    {
        if (m_isEnable)
            m_sprite.angle = (-m_sprite.angle - 90);
    }

    private void FinishDragging() 
    {
        if (MapPiece_24_mg_planets.DruggingFinished != null)
            MapPiece_24_mg_planets.DruggingFinished(this);
    }
    
    public bool IsOnBasePosition()
    {
        // Both checks must pass, so a piece sitting on its target at -90 degrees still fails until
        // it is turned.
        return MathHelper.IsSame(Position, positionTrue,1) && Mathf.Abs(m_sprite.angle) < 60;
    }
   
    public void Rotate(GameObject obj, float angleTo, float time, Action onFinish = null)
    {
        // Each call adds a new LocalRotationChanger component and forwards its finish to onFinish
        // when one is given.
        obj.AddComponent<LocalRotationChanger>().Change(angleTo, 0, time, ChangeType.StartToEnd).onFinish += () =>
        {
            if (onFinish != null)
                onFinish();
        };
    }

    public void SetWinPosition() 
    {
        m_sprite.pos = m_positonTrue;
        m_sprite.angle = 0;
    }

    /// <summary>
    /// The piece's current location becomes its solution, overriding the map point read in Awake,
    /// and then the sprite moves to targetPos.
    /// </summary>
    public void ChangeStartPosition(Vector2 targetPos) 
    {
        m_positonTrue = new Vector2(Position.x,Position.y);

        m_sprite.globalPos = targetPos;
    }
}

public class Scene_24_mg_planets : MinigameScene 
{
    /// <summary>
    /// Set by OnTurnRope once the glued map is finished. On later visits Start shows all glue
    /// pieces and ValidateLayers keeps the brush zone hidden.
    /// </summary>
    public const string GS_MAP_FINISHED = "24_mg_planet_map_finished";
    /// <summary>
    /// Set by AlignPiece when every piece is placed. With SUFIX_COMPLETE it stops Start from
    /// scattering the pieces again.
    /// </summary>
    public const string GS_MAP_FINISHED_NOT_GLUED = "24_mg_planet_map_finished_but_not_glued";
    public const string GS_ALREADY_VISITED = "24_mg_planet_already_visited";
    public const string GS_NOTE_ALREADY_FOUN1D = "24_mg_planets_note_already_found";

    [SerializeField]
    private Sprite m_layerPiece1;
    [SerializeField]
    private Sprite m_layerPiece2;
    [SerializeField]
    private Sprite m_layerPiece3;
    [SerializeField]
    private Sprite m_layerPiece4;
    [SerializeField]
    private Sprite m_layerLight;

    [SerializeField]
    private Sprite m_layerBrush1;
    [SerializeField]
    private Sprite m_layerBrush2;
    [SerializeField]
    private Sprite m_layerBrushGlue;
    [SerializeField]
    private Sprite m_layerBrushShadow;

    [SerializeField]
    private CompositionSequence m_brush28;
    [SerializeField]
    private Sprite m_brushGlue7;

    [SerializeField]
    private ActiveZone m_zoneCord;
    [SerializeField]
    private ActiveZone m_zoneApplyMap;
    [SerializeField]
    private ActiveZone m_zoneInputBlocker;
    [SerializeField]
    private ActiveZone m_zoneApplyGlue;
    [SerializeField]
    private ActiveZone m_zoneBrush2;

    [SerializeField]
    private CompositionSequence m_animBastard1;
    [SerializeField]
    private CompositionSequence m_animCordAction;
    [SerializeField]
    private CompositionSequence m_animCordIdleDown;
    [SerializeField]
    private CompositionSequence m_animCordIdleTop;
    [SerializeField]
    private CompositionSequence m_animGlue;
    [SerializeField]
    private CompositionSequence m_animLights;
    [SerializeField]
    private CompositionSequence m_animLightsIdle;

    /// <summary>
    /// Awake fills it with ten fixed points, replacing any serialized value. Pieces read it in
    /// their Awake, and AlignPiece snaps pieces to it.
    /// </summary>
    public Vector2[] m_mapPoints;
    [SerializeField]
    private MapPiece_24_mg_planets[] m_mapPieces;
    [SerializeField]
    private Sprite[] m_gluePieces;

    /// <summary>
    /// True once the glue animation has loaded the brush. If m_moveWithoutGlue is false, DoUpdate
    /// paints glue pieces under the brush tip; if it is true, the brush only follows the mouse.
    /// </summary>
    private bool m_gluing;
    /// <summary>
    /// Keeps the carried brush visible in ValidateLayers. DropBrush clears it only after the return
    /// tween.
    /// </summary>
    private bool m_brushTaken;

    /// <summary>
    /// The brush must be released within 200 units of this point to load glue or to put it back.
    /// </summary>
    private Vector2 GLUE_POSITION = new Vector2(1480, 360);
    private bool m_moveWithoutGlue = true;

    private static Scene_24_mg_planets s_instance = null;
    public static Scene_24_mg_planets Instance 
    {
        get { return s_instance; }
    }


    public override void Awake()
    {
        s_instance = this;

        base.Awake();
        m_returnLocationID = "24_observatory";

        m_mapPoints = new Vector2[10];

        m_mapPoints[0] = new Vector2(683, 487.5f);
        m_mapPoints[1] = new Vector2(708, 722);
        m_mapPoints[2] = new Vector2(822, 770.5f);
        m_mapPoints[3] = new Vector2(901.5f, 380.5f);
        m_mapPoints[4] = new Vector2(967.5f, 766.5f);
        m_mapPoints[5] = new Vector2(1051, 816.5f);
        m_mapPoints[6] = new Vector2(926, 240.5f);
        m_mapPoints[7] = new Vector2(1211, 749.5f);
        m_mapPoints[8] = new Vector2(1214, 827.5f);
        m_mapPoints[9] = new Vector2(1248, 419);
    }

    /// <summary>
    /// Each piece with a lower z than the selected one is pushed back by 1. The selected piece
    /// takes the old z of the last such piece in array order, or 0 if none is lower. Example:
    /// selected at 0 and others at -1 then -2: the others move to 0 and -1, and the selected piece
    /// goes to -2.
    /// </summary>
    public void SetPieceOnTop(int index) 
    {
        float lastLayerZ = 0;
        for (int i = 0; i < m_mapPieces.Length; i++)
        {
            if (m_mapPieces[i].transform.position.z < m_mapPieces[index].transform.position.z)
            {
                lastLayerZ = m_mapPieces[i].transform.position.z;
                m_mapPieces[i].transform.position += new Vector3(0, 0, 1);
            }
        }
        m_mapPieces[index].transform.position =  new Vector3(m_mapPieces[index].Position.x, m_mapPieces[index].Position.y, lastLayerZ);
    }

    public override void Start()
    {
        base.Start();

        (m_returnPortal.collider as BoxCollider).size = new Vector3(UI.viewSize.x, 220, 0);
        // With the collider resize above, the portal spans the view width and is 220 high, centred
        // at y 110. The composite task moves it to y 50, and OnComplete moves it back to 110.
        m_returnPortal.globalPos = new Vector2(UI.middle.x, 110);

        // Stays false until both the glue and the map tools have been applied through the
        // composite task.
        readyToPlay = false;

        ValidateLayers();

        m_zoneBrush2.cursor = Cursor.Type.HandAnimated;
        
        // Each grab clears m_moveWithoutGlue before DragItem is called, so the last argument here
        // is always true.
        m_zoneBrush2.onMouseDown += (action) =>
        {
            TakeBrush();
            m_moveWithoutGlue = false;
            App.DragItem(m_layerBrush2, (dragFinished) =>
            {
                if (!m_gluing)
                {
                    // Glue loads only when the brush is near the pot, the glue task has shown
                    // m_animGlue, and every piece is already placed.
                    if (Vector2.Distance(m_layerBrush2.globalPos, GLUE_POSITION) < 200 && m_animGlue.visible && CheckMapState())
                    {
                        m_layerBrush2.Hide();
                        m_layerBrushGlue.Hide();
                        m_layerBrushShadow.Hide();
                        // These flags are set only when the animation ends. The assignment after
                        // this branch runs first, so m_moveWithoutGlue ends up true and the loaded
                        // brush follows the mouse.
                        PlayAnimWithSound(m_animGlue, "24/24_mg_planets_glue", false).onFinish += (anim) =>
                        {
                            m_gluing = true;
                            m_moveWithoutGlue = true;
                            m_layerBrush2.Show();
                            ValidateLayers();
                        };

                        StartGluing();
                    }
                    else
                    {
                        DropBrush();
                    }
                    m_moveWithoutGlue = false;
                }
                else if (Vector2.Distance(m_layerBrush2.globalPos, GLUE_POSITION) < 200)
                {
                    DropBrush();
                    m_gluing = false;
                    m_moveWithoutGlue = false;
                }
                else
                {
                    // Released elsewhere while gluing: DoUpdate makes the brush follow the mouse
                    // without painting until it is grabbed again.
                    m_moveWithoutGlue = true;
                }
                return true;
            },
            (dragAborted) =>
            {

            }, !m_moveWithoutGlue);
        };

        // Starting state: no glue brush, light or glue animation shows, and input is blocked until
        // both tools are applied.
        m_brush28.Hide();
        m_brushGlue7.Hide();
        m_layerLight.Hide();
        m_animGlue.Hide();
        m_zoneInputBlocker.Show();

        InventoryPanel.Show();

        
        m_returnPortal.globalPos = new Vector2(UI.middle.x, 110);
        MinigamePanel.Hide();

        if (GameState.SetIfNot(GS_ALREADY_VISITED, true))
        {
            ShowTip("24_mg_planets_first_visit");
        }

        HideGluePieces(true);

        // Fresh puzzle: hides the four layers that the map tool reveals and scatters the pieces.
        // Pieces 0–3 start on point 3 and pieces 4–9 on point 5. Pieces 0, 2, 4, 6, 7, 8 and 9 are
        // turned with RotateRight.
        if (!GameState.Has(GS_MAP_FINISHED_NOT_GLUED) && !GameState.Has(name + SUFIX_COMPLETE))
        {
            m_layerPiece1.Hide();
            m_layerPiece2.Hide();
            m_layerPiece3.Hide();
            m_layerPiece4.Hide();

            m_mapPieces[0].ChangeStartPosition(m_mapPoints[3]);
            m_mapPieces[0].RotateRight();
            m_mapPieces[1].ChangeStartPosition(m_mapPoints[3]);
            m_mapPieces[2].ChangeStartPosition(m_mapPoints[3]);
            m_mapPieces[2].RotateRight();
            m_mapPieces[3].ChangeStartPosition(m_mapPoints[3]);

            m_mapPieces[4].ChangeStartPosition(m_mapPoints[5]);
            m_mapPieces[4].RotateRight();
            m_mapPieces[5].ChangeStartPosition(m_mapPoints[5]);
            m_mapPieces[6].ChangeStartPosition(m_mapPoints[5]);
            m_mapPieces[6].RotateRight();
            m_mapPieces[7].ChangeStartPosition(m_mapPoints[5]);
            m_mapPieces[7].RotateRight();
            m_mapPieces[8].ChangeStartPosition(m_mapPoints[5]);
            m_mapPieces[8].RotateRight();
            m_mapPieces[9].ChangeStartPosition(m_mapPoints[5]);
            m_mapPieces[9].RotateRight();
        }

        // A finished map reopens already glued: gluing stops and all glue pieces are shown.
        if (GameState.Has(GS_MAP_FINISHED))
        {
            m_gluing = false;
            m_moveWithoutGlue = false;
            m_zoneInputBlocker.Show();
            HideGluePieces(false);
        }

        // The glue tool reveals m_animGlue, which the brush drag needs before it can load glue.
        var applyGlueTask = AddApplyToolTask("21_glue", m_zoneApplyGlue, task =>
        {
            m_zoneApplyGlue.Hide();
            m_animGlue.Show();

            if (!Tools.AlreadyBeenUsed("23_astropart"))
            {
                ShowTip("24_mg_planets_not_all_map_pieces_have_glue");
            }
        }, "24_mg_planets_map_finished_without_glue", false);

        var astropartTask = AddApplyToolTask("23_astropart", m_zoneApplyMap, task =>
        {
            m_layerPiece1.Show();
            m_layerPiece2.Show();
            m_layerPiece3.Show();
            m_layerPiece4.Show();
            m_zoneApplyMap.Hide();

            if (!Tools.AlreadyBeenUsed("21_glue"))
            {
                ShowTip("24_mg_planets_map_finished_without_glue");
            }

        }, "24_mg_planets_on_apply_map_zone", false);

        m_zoneCord.cursor = Cursor.Type.HandAnimated;
        m_zoneCord.onMouseClick += action => 
        {
            OnTurnRope();
        };
        // Completes only after both apply tasks. It then swaps the inventory for the minigame
        // panel, lifts the input block and enables play. A scene completed earlier jumps straight
        // to the solved layout.
        Task task = MakeCompositeTask(applyGlueTask.name+ astropartTask.name, applyGlueTask, astropartTask);
        task.onComplete += p1 =>
        {
            InventoryPanel.Hide();

            m_returnPortal.globalPos = new Vector2(UI.middle.x, 50);

            MinigamePanel.Show();

            m_zoneInputBlocker.Hide();

            readyToPlay = true;

            if (GameState.Has(name + SUFIX_COMPLETE))
            {
                SetWinPosition();
            }
        };

        
        // Static event, so this scene snaps every piece that raises it.
        MapPiece_24_mg_planets.DruggingFinished += AlignPiece;
        m_animBastard1.StopAndHide();
        m_animCordAction.StopAndHide();
        m_animCordIdleDown.StopAndHide();
        // m_animGlue is only stopped here, not hidden; it was hidden above and the glue task shows
        // it.
        m_animGlue.Stop();
        m_animLights.StopAndHide();
        m_animLightsIdle.StopAndHide();
    }

    /// <summary>
    /// Toggles the cord. From the top state it plays the lights and cord animations. If the gluing
    /// check passes, GS_MAP_FINISHED is set and OnComplete runs at once and again when
    /// m_animBastard1 ends. From the down state every animation is reset to the top idle.
    /// </summary>
    private void OnTurnRope() 
    {
        if(!m_animCordIdleDown.visible && !m_animCordAction.visible)
        {
            m_animCordIdleTop.StopAndHide();

            PlayAnimWithSound(m_animLights, "24/24_mg_planets_lights", false).onFinish += delegate(CompositionSequence anim)
            {
                m_animLights.StopAndHide();
                m_animLightsIdle.ShowAndPlay();
            };

            PlayAnimWithSound(m_animCordAction, "24/24_mg_planets_cord_action", false).onFinish += delegate(CompositionSequence anim)
            {
                m_animCordIdleDown.ShowAndPlay();
                anim.StopAndHide();
                m_zoneCord.Show();
            };

            if (CheckGluingState())
            {
                PlayAnimWithSound(m_animBastard1, "24/24_mg_planets_bastard", false).onFinish += delegate(CompositionSequence anim)
                {
                    ShowTip("24_mg_planets_after_final_animation_viewed");
                    OnComplete();
                };

                GameState.Set(GS_MAP_FINISHED);
                OnComplete();
            }
            
        }
        else 
        {
            m_animCordIdleDown.StopAndHide();
            m_animCordIdleTop.ShowAndPlay();
            m_animLights.StopAndHide();
            m_animLightsIdle.StopAndHide();
            m_animCordAction.StopAndHide();
            m_animBastard1.StopAndHide();
            m_zoneCord.Show();
        }
    }

    public override void DoUpdate(float timeDelta)
    {
        // Painting: the brush tip is 45 units left of the brush position and 25 units along y.
        // Each hidden glue piece within 30 units of the tip fades in, and the completion check
        // runs after each hit.
        if (m_gluing && !m_moveWithoutGlue)
        {
            for (int i = 0; i < m_gluePieces.Length; i++)
            {
                if (Vector2.Distance(new Vector2(m_layerBrush2.globalPos.x - 45, m_layerBrush2.globalPos.y + 25), m_gluePieces[i].pos) < 30)
                {
                    if (!m_gluePieces[i].visible)
                        m_gluePieces[i].ShowAndFadeIn();
                    // When gluing is done, the brush zone is removed and the brush is returned to
                    // its rest place.
                    if (CheckGluingState())
                    {
                        m_zoneBrush2.Hide();
                        m_gluing = false;
                        m_moveWithoutGlue = false;

                        DropBrush();
                        ShowTip("24_mg_planets_after_all_pieces_glued");
                    }
                }
            }
        }

        // A loaded brush that is not being dragged tracks the mouse directly.
        if (m_gluing && m_moveWithoutGlue)
        {
            m_layerBrush2.globalPos = App.mousePosition;
        }

        // Until both tools are used, the other tool's zone ignores the mouse while one tool is
        // active, so each tool can only land on its own zone. With no active tool, the last
        // settings stay.
        if (!Tools.AlreadyBeenUsed("23_astropart") || !Tools.AlreadyBeenUsed("21_glue"))
        {
            if (InventoryPanel.instance.activeTool != null)
            {
                m_zoneApplyGlue.ignoreMouse = InventoryPanel.instance.activeTool.name == "23_astropart";
                m_zoneApplyMap.ignoreMouse = InventoryPanel.instance.activeTool.name == "21_glue";
            }
        }
    }

    /// <summary>
    /// Snaps the piece to the nearest of the ten points, and a tie keeps the lower index. Example:
    /// a piece at (700, 700) is about 23 units from point 1 at (708, 722), which wins. A piece that
    /// then passes IsOnBasePosition goes to z -1 and stops taking mouse input.
    /// </summary>
    public void AlignPiece(MapPiece_24_mg_planets piece)
    {
        float distance = Vector2.Distance(piece.Position, m_mapPoints[0]);
        int index = 0;
        for (int i = 1; i < 10; i++)
        {
            float d = Vector2.Distance(piece.Position, m_mapPoints[i]);
            if (d < distance)
            {
                distance = d;
                index = i;
            }
        }

        piece.sprite.globalPos = m_mapPoints[index];

        // When every piece is placed and visible, the scene shows a tip, records the progress flag
        // and shows m_inputBlocker.
        if (CheckMapState())
        {
            ShowTip("24_mg_planets_map_finished_but_not_glued");
            GameState.Set(GS_MAP_FINISHED_NOT_GLUED);
            m_inputBlocker.Show();
        }


        if (piece.IsOnBasePosition())
        {
            Sprite spr = piece.gameObject.GetComponent<Sprite>();
            spr.z = -1;
            spr.ignoreMouse = true;
        }
    }

    private void LightUp()
    {
        m_layerLight.visible = !m_layerLight.visible;
    }
    
    /// <summary>
    /// Derives the brush visuals from state. The carried brush shows while m_brushTaken is true.
    /// The brush28 and glue7 layers show only when neither brush layer is visible, so m_layerBrush1
    /// must be set before this runs. Glue shows on the brush only while it is carried and gluing.
    /// </summary>
    public override void ValidateLayers()
    {
        base.ValidateLayers();

        m_layerBrush2.visible = m_brushTaken;
        m_brushGlue7.visible = !m_layerBrush2.visible && !m_layerBrush1.visible;
        m_brush28.visible = !m_layerBrush2.visible && !m_layerBrush1.visible;
        m_layerBrushGlue.visible = m_layerBrush2.visible && m_gluing;
        m_layerBrushShadow.visible = m_layerBrush2.visible;

        // Input stays blocked once the map is assembled or finished, and the brush zone is hidden
        // after the map is finished.
        m_zoneInputBlocker.visible = GameState.Has(GS_MAP_FINISHED) || GameState.Has(GS_MAP_FINISHED_NOT_GLUED);
        m_zoneBrush2.visible = !GameState.Has(GS_MAP_FINISHED);
    }

    /// <summary>
    /// m_mapPieces needs at least ten entries, and the first ten must all be placed and visible.
    /// </summary>
    private bool CheckMapState()
    {
        for (int i = 0; i < 10; i++)
        {
            if (!m_mapPieces[i].IsOnBasePosition() || !m_mapPieces[i].sprite.visible)
            {
                return false;
            }
        }
        return true;
    }

    private void StartGluing()
    {
        m_layerBrush1.Hide();
        m_brush28.Show();
        m_brushGlue7.Show();
    }

    private void TakeBrush()
    {
        m_layerBrush1.Hide();
        m_layerBrush2.Show();
        m_brushTaken = true;
        ValidateLayers();
    }
    /// <summary>
    /// Tweens the carried brush to the resting brush's x and y at z -300 over 0.5 s. m_brushTaken
    /// stays true until the tween ends, so the brush stays visible while it moves.
    /// </summary>
    private void DropBrush()
    {
        MoveTo(m_layerBrush2.gameObject, new Vector3(m_layerBrush1.globalPos.x, m_layerBrush1.globalPos.y, -300), 0.5f , () =>
        {
            m_brushTaken = false;
            m_layerBrush1.Show();
            m_layerBrush2.Hide();
            ValidateLayers();
        });
    }

    /// <summary>
    /// true hides every glue piece; false shows them all.
    /// </summary>
    private void HideGluePieces(bool state)
    {
        for (int i = 0; i < m_gluePieces.Length; i++)
        {
            m_gluePieces[i].visible = !state;
        }
    }

    /// <summary>
    /// Passes when fewer than a tenth of the glue pieces are still hidden (integer division), and
    /// then reveals the rest. Example: 50 pieces give 5, so it passes with 4 or fewer hidden. With
    /// fewer than 10 pieces the threshold is 0, and it never passes.
    /// </summary>
    private bool CheckGluingState()
    {
        int count = 0;
        for (int i = 0; i < m_gluePieces.Length; i++)
        {
            if (!m_gluePieces[i].visible)
                count++;
        }

        if (count < m_gluePieces.Length / 10)
        {
            HideGluePieces(false);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Adds a new LocalPositionChanger on each call and assigns its onFinish, replacing any handler
    /// it had.
    /// </summary>
    public void MoveTo(GameObject obj, Vector3 newPos, float time, Action onFinish = null) 
    {
        LocalPositionChanger changer =  obj.AddComponent<LocalPositionChanger>();
        changer.Change(newPos, 0, time, ChangeType.StartToEnd);
        changer.onFinish = () =>
        {
            if (onFinish != null)
                onFinish();
        };
    }

    /// <summary>
    /// Solved layout: every piece on its target at angle 0, all glue shown and input blocked.
    /// </summary>
    private void SetWinPosition()
    {
        foreach (var piece in m_mapPieces)
        {
            piece.SetWinPosition();

        }
        for (int i = 0; i < m_gluePieces.Length; i++)
        {
            m_gluePieces[i].Show();
        }

        m_zoneInputBlocker.Show();
    }

    public override void OnSkip()
    {
        // With every glue piece shown, CheckGluingState passes inside OnTurnRope if there are at
        // least ten glue pieces. So when the cord is up, the final sequence and GS_MAP_FINISHED
        // follow.
        SetWinPosition();
        SetSkipped();

        //-------Для сохранения правильной резуьтирующей анимации врутив штурвал "на халяву"----------
        OnTurnRope();
        ShowTip("24_mg_planets_after_all_pieces_glued");
    }

    /// <summary>
    /// Restores the inventory layout and the portal at y 110, removes the cord and brush zones, and
    /// clears m_needReturnToParentLocationOnComplete before calling the base.
    /// </summary>
    public override void OnComplete()
    {
        MinigamePanel.Hide();
        m_returnPortal.globalPos = new Vector2(UI.middle.x, 110);
        InventoryPanel.Show();
        m_zoneCord.Hide();
        m_zoneBrush2.Hide();
        m_needReturnToParentLocationOnComplete = false;

        Screen.AddPageToJournal("chapter_03/24_mg_planets_note");

        base.OnComplete();
    }

    /// <summary>
    /// If the base finds no hint, points at the return portal and records the transition and the
    /// portal's name in the hint state.
    /// </summary>
    public override Vector2? GlobalHintCandidate()
    {
        var result = base.GlobalHintCandidate();

        if (!result.HasValue)
        {
            result = m_returnPortal.globalPos;

            GameState.Set(GS_HinterSystem.GS_TRANSITION_HINTED);
            GameState.Set(GS_HinterSystem.GS_PORTAL_HINTED, m_returnPortal.name);

        }

        return result;
    }


}
