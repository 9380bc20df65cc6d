/*
 * Runs a sliding-block puzzle on a 3x3 grid of points: the player drags the smallest cube, which
 * pushes or picks up the two larger ones, and the stacked trio must be slid out through the left,
 * right or top opening. Pointer moves on the track zone go to MouseMoved, which keeps motion on
 * grid lines and calls TryMove for the actual displacement. MoveElements then snaps, attaches and
 * detaches cubes and copies element positions onto the sprites. CheckWin runs before each move; on
 * reaching an opening it records that side, presses its button layer and lets Reset lay out the
 * next round. After all three sides are set, MoveElements plays the lock animation and completes
 * the scene. StartGame, reached through the tool task, must run before Reset or MoveElements
 * because it creates m_elements and m_centrePoints.
 */
using UnityEngine;

public class Scene_29_mg_casket : MinigameScene
{
    /// <summary>
    /// Same point as m_centrePoints[4]; GetClosestCenter starts from it, so it is returned when no
    /// grid point is strictly closer.
    /// </summary>
    Vector2 m_tableCenter = new Vector2(962.5f, 554f);

    const float BORDER_POINT = 400.0f;
    /// <summary>
    /// Largest displacement per axis that TryMove accepts from one pointer event; a drag of 150
    /// units right is cut to 40.
    /// </summary>
    const float MOUSE_STEP_LIMIT = 40f;
    /// <summary>
    /// Distance cube 0 must travel since the last move sound before TryToPlayMovingSound plays
    /// another.
    /// </summary>
    const float MOVE_SOUND_DISTANCE = 30f;
    /// <summary>
    /// Collision radii: two cubes overlap when their centres are closer than the sum of their
    /// sizes, e.g. 40 + 70 = 110 for cubes 0 and 1.
    /// </summary>
    const float ELEMENT_0_SIZE = 40f;
    const float ELEMENT_1_SIZE = 70f;
    const float ELEMENT_2_SIZE = 110f;
    /// <summary>
    /// Range within which MoveElements attaches cube 1 or 2 to cube 0, or moves cube 1 onto cube 2.
    /// </summary>
    const float CONCAT_DISTANCE = 60f;
    /// <summary>
    /// Range within which MoveElements snaps a loose cube to its nearest grid point.
    /// </summary>
    const float POINT_ALIGNEMENT_DISTANCE = 35f;
    /// <summary>
    /// Tolerance along the exit axis in CheckWin: on the left the stack counts as out at x &lt;=
    /// 600 (550 + 50).
    /// </summary>
    public const float WIN_RADIUS = 50f;

    [SerializeField] private Sprite m_layerCube0;
    [SerializeField] private Sprite m_layerCube0Shadow;
    [SerializeField] private Sprite m_layerCube1;
    [SerializeField] private Sprite m_layerCube1Shadow;
    [SerializeField] private Sprite m_layerCube2;
    [SerializeField] private Sprite m_layerCube2Shadow;

    [SerializeField] private Sprite m_layerGlow01;
    [SerializeField] private Sprite m_layerGlow02;
    [SerializeField] private Sprite m_layerGlow03;

    [SerializeField] private Sprite m_layerButton0Pressed;
    [SerializeField] private Sprite m_layerButton00;
    [SerializeField] private Sprite m_layerButton00Pressed;
    [SerializeField] private Sprite m_layerButton01;
    [SerializeField] private Sprite m_layerButton01Pressed;
    [SerializeField] private Sprite m_layerButton02;

    [SerializeField] private GameObject m_layers;

    [SerializeField] private ActiveZone m_zoneCube0;
    [SerializeField] private ActiveZone m_zoneTriger;
    [SerializeField] private ActiveZone m_zoneTrack;

    [SerializeField] private CompositionSequence m_animLeftButton;
    [SerializeField] private CompositionSequence m_animLock;
    [SerializeField] private CompositionSequence m_animRightButton;
    [SerializeField] private CompositionSequence m_animRoot;
    [SerializeField] private CompositionSequence m_animTopButton;

    [SerializeField] private CompositionSequence m_animGlow01;
    [SerializeField] private CompositionSequence m_animGlow02;
    [SerializeField] private CompositionSequence m_animGlow03;
    [SerializeField] private CompositionSequence m_light2;
    [SerializeField] private CompositionSequence m_light3;
    [SerializeField] private CompositionSequence m_light4;


    [SerializeField] private Button m_buttonReset;

    /// <summary>
    /// Index 0 is the cube the player drags; 1 and 2 move only when pushed or while riding attached
    /// to cube 0. Created in StartGame and replaced by Reset.
    /// </summary>
    Element_29_mg_casket[] m_elements;

    /// <summary>
    /// Filled in StartGame: indices 0-2 are the top row (y 770), 3-5 the middle (y 554), 6-8 the
    /// bottom (y 335), each left to right at x 750, 962.5, 1175.
    /// </summary>
    Vector2[] m_centrePoints;

    /// <summary>
    /// Set when the stack has left through the left, right or top opening, or all at once by
    /// OnSkip. Reset lays out the round for the first unset one, and MoveElements completes the
    /// scene once all three are set.
    /// </summary>
    bool m_bleft;
    bool m_bright;
    bool m_btop;
    /// <summary>
    /// Set once when completion starts; MouseMoved ignores input from then on.
    /// </summary>
    bool m_bcomplete;

    const int elementsCount = 3;

	public override void Awake()
	{
		base.Awake();
        m_returnLocationID = "29_loft";

		// Button and lock animations wait for CheckWin and completion; the glows started here are
		// stopped and hidden again in Start and StartGame.
		m_animLeftButton.Stop();
        m_animRightButton.Stop();
        m_animTopButton.Stop();
        m_animLock.Stop();

        m_animGlow01.Play();
        m_animGlow02.Play();
        m_animGlow03.Play();

        // Baseline for the move sound, so the first sound needs a real move of cube 0.
        m_cubesPrevPosition = m_layerCube0.globalPos;
	}
	
	public override void Start()
	{
		base.Start();
		// Stays false until the tool is applied to m_zoneTriger.
		readyToPlay = false;

		GenericPanel<InventoryPanel>.Show();
        GenericPanel<MinigamePanel>.Hide();

		m_layerButton00Pressed.Hide();
		m_layerButton01Pressed.Hide();
		m_layerButton0Pressed.Hide();

        m_layerCube0.Hide();
		m_layerCube1.Hide();
        m_layerCube2.Hide();

        m_layerCube0Shadow.Hide();
        m_layerCube1Shadow.Hide();
        m_layerCube2Shadow.Hide();

		m_layerGlow01.Hide();
		m_layerGlow02.Hide();
		m_layerGlow03.Hide();

		m_animGlow01.StopAndHide();
		m_animGlow02.StopAndHide();
        m_animGlow03.StopAndHide();

        m_light2.StopAndHide();
        m_light3.StopAndHide();
        m_light4.StopAndHide();

        m_buttonReset.Disable();
		// Reset needs m_elements from StartGame, which is why the button stays disabled until the
		// tool task below has run.
		m_buttonReset.onMouseClick += (action) => 
		{
			Reset();
            MoveElements();
		};

		// Applying the required tool to the trigger zone swaps the inventory for the minigame
		// panel and builds the board; the apply sound plays only while the passed task is not
		// complete.
		AddApplyToolTask("27_mg_set", m_zoneTriger, (m_hintIgnoredTasks) => 
        {
            GenericPanel<InventoryPanel>.Hide();
            GenericPanel<MinigamePanel>.Show();

            m_zoneTriger.Hide();
            readyToPlay = true;
            StartGame();
            m_buttonReset.Enable();
            if (!m_hintIgnoredTasks.complete)
            {
                PlaySound(m_sounds["apply_tool"], false);
            }
        }, "29_mg_casket_click", false);
    }

    public override void OnSkip()
    {
        // Skipping presses all three buttons and plays the lock animation, then loads "29_loft"
        // after 1.5 s instead of returning through the parent on completion.
        m_needReturnToParentLocationOnComplete = false;
        base.OnSkip();
        m_bleft = true;
        m_bright = true;
        m_btop = true;
        ValidateLayers();
        m_animLock.ShowAndPlay();
        AddTimer(1.5f, t => 
        {
            App.MobileLoadLevel("29_loft");
        });

    }

    void StartGame()
    {
        m_centrePoints = new Vector2[9];
        m_centrePoints[0] = new Vector2(750, 770); 
        m_centrePoints[1] = new Vector2(962.5f, 770); 
        m_centrePoints[2] = new Vector2(1175, 770); 
        m_centrePoints[3] = new Vector2(750, 554 ); 
        m_centrePoints[4] = new Vector2(962.5f, 554); 
        m_centrePoints[5] = new Vector2(1175, 554); 
        m_centrePoints[6] = new Vector2(750, 335); 
        m_centrePoints[7] = new Vector2(962.5f, 335);
        m_centrePoints[8] = new Vector2(1175, 335); 

        // Exit targets 200 units past the middle-row ends and above the top-middle point: left
        // (550, 554), right (1375, 554), top (962.5, 970). TryMove lets a cube reach them only
        // through these three openings.
        m_leftWinPoint = m_centrePoints[3] + new Vector2(-200, 0);
        m_rightWinPoint = m_centrePoints[5] + new Vector2(200, 0);
        m_topWinPoint = m_centrePoints[1] + new Vector2(0, 200);

        m_elements = new Element_29_mg_casket[elementsCount];
        // Same layout as the first branch of Reset: cube 0 top-left with no port, cube 1
        // top-middle with its port facing left (-1, 0), cube 2 middle-right with its port facing
        // up (0, 1).
        m_elements[0] = new Element_29_mg_casket(m_centrePoints[0].x, m_centrePoints[0].y, ELEMENT_0_SIZE, m_layerCube0, m_animGlow01, new Vector2(0, 0));
        m_elements[1] = new Element_29_mg_casket(m_centrePoints[1].x, m_centrePoints[1].y, ELEMENT_1_SIZE, m_layerCube1, m_animGlow02, new Vector2(-1, 0));
        m_elements[2] = new Element_29_mg_casket(m_centrePoints[5].x, m_centrePoints[5].y, ELEMENT_2_SIZE, m_layerCube2, m_animGlow03, new Vector2(0, 1));

        // m_light3 marks the left round; Reset shows m_light4 for the right round and m_light2 for
        // the top round.
        m_light3.Show();
        m_light2.Hide();
        m_light4.Hide();


        // Cube 0 moves only while isActive is set here; the release on the track zone clears it
        // and re-shows the grab zone.
        m_zoneCube0.onMouseDown += (m_action) => 
        {
            m_elements[0].isActive = true;
            m_zoneCube0.Hide();
        };

        m_zoneTrack.onMouseUp += (m_action) =>
        {
            m_elements[0].isActive = false;
            m_zoneCube0.Show();
        };

        m_zoneTrack.onMouseMoved += MouseMoved;

        m_layerCube0.Show();
        m_layerCube0.Show();
        m_layerCube0Shadow.Show();
        m_layerCube1.Show();
        m_layerCube1Shadow.Show();
        m_layerCube2.Show();
        m_layerCube2Shadow.Show();
        m_layerGlow01.Show();
        m_layerGlow02.Show();
        m_layerGlow03.Show();
        m_animGlow01.StopAndHide();
        m_animGlow02.StopAndHide();
        m_animGlow03.StopAndHide();

        m_zoneCube0.Show();

        // Places the sprites at the initial element positions.
        MoveElements();
    }

    /// <summary>
    /// Shows the pressed variant of each button whose side is done and the unpressed one otherwise;
    /// the right side pairs m_layerButton02 with m_layerButton0Pressed.
    /// </summary>
    public void ValidateLayers()
    {
        m_layerButton01.visible = !m_bleft;
        m_layerButton01Pressed.visible = m_bleft;

        m_layerButton02.visible = !m_bright;
        m_layerButton0Pressed.visible = m_bright;

        m_layerButton00.visible = !m_btop;
        m_layerButton00Pressed.visible = m_btop;
    }

    Vector2 m_leftWinPoint;
    Vector2 m_rightWinPoint;
    Vector3 m_topWinPoint;

    Vector2 m_cubesPrevPosition = Vector2.zero;

    /// <summary>
    /// Reduces the difference to a sign per axis: from (750, 770) to (962.5, 554) gives (1, -1),
    /// and equal points give (0, 0). The comparisons with portDirection rely on these -1/0/1
    /// values.
    /// </summary>
    public Vector2 GetDirectionTo(Vector2 vectorFrom, Vector2 vectorTo)
    {
        Vector2 directionVector = vectorTo - vectorFrom;

        if (directionVector.x != 0)
            directionVector.x = directionVector.x / Mathf.Abs(directionVector.x);

        if (directionVector.y != 0)
            directionVector.y = directionVector.y / Mathf.Abs(directionVector.y);

        return directionVector;
    }

    void MouseMoved(MouseResponder mr, Vector2 pos)
    {
        if (m_elements[0].isActive && !m_bcomplete)
        {
            Vector2 closestCenterPosition = GetClosestCenter(pos);
            Vector2 diffToClosestCenterPosition = closestCenterPosition - pos;

            // The win is checked before this event's move, so a stack that reached an opening on
            // an earlier event is taken out here, and the win sound replaces the move.
            if (CheckWin())
            {
                PlaySound(m_sounds["win"], false);
                return;
            }

            // Motion stays on grid lines: when the pointer is farther from its nearest grid point
            // horizontally, cube 0 moves horizontally if it sits on a row and otherwise vertically
            // to reach one; the else branch swaps the axes. Example: cube 0 at (750, 700), pointer
            // at (850, 720), nearest point (750, 770), diff (-100, 50); x wins, but y 700 is on no
            // row, so it moves by (0, 20).
            if (Mathf.Abs(diffToClosestCenterPosition.x) > Mathf.Abs(diffToClosestCenterPosition.y))
            {
                if (m_elements[0].position.y == m_centrePoints[0].y || m_elements[0].position.y == m_centrePoints[3].y || m_elements[0].position.y == m_centrePoints[6].y)
                {
                    Vector2 possibleMove = TryMove(0, new Vector2((pos - m_elements[0].position).x, 0));
                }
                else
                {
                    Vector2 possibleMove = TryMove(0, new Vector2(0, (pos - m_elements[0].position).y));
                }
            }
            else
            {
                if (m_elements[0].position.x == m_centrePoints[0].x || m_elements[0].position.x == m_centrePoints[1].x || m_elements[0].position.x == m_centrePoints[2].x)
                {
                    Vector2 possibleMove = TryMove(0, new Vector2(0, (pos - m_elements[0].position).y));
                }
                else
                {
                    Vector2 possibleMove = TryMove(0, new Vector2((pos - m_elements[0].position).x, 0));
                }
            }
            // Runs after every event, even when TryMove refused the move, to snap, attach and
            // redraw.
            MoveElements(); 
        }
    }

    /// <summary>
    /// Only a full stack of all three cubes can win; the exit row or column must match exactly,
    /// while the exit axis allows WIN_RADIUS.
    /// </summary>
    bool CheckWin()
    {
        if (m_elements[0].position == m_elements[1].position && m_elements[0].position == m_elements[2].position)
        {
            if (m_elements[0].position.x <= m_leftWinPoint.x + WIN_RADIUS)
            {
                if (m_elements[0].position.y == m_leftWinPoint.y)
                {
                    Debug.Log("WIN LEFT");
                    Debug.Log(m_leftWinPoint);
                    Debug.Log(m_elements[0].position.x);
                    m_animLeftButton.ShowAndPlay();
                    m_elements[0].position = m_centrePoints[3] + new Vector2(-200, 0);
                    m_elements[1].position = m_centrePoints[3] + new Vector2(-200, 0);
                    m_elements[2].position = m_centrePoints[3] + new Vector2(-200, 0);
                    MoveElements();
                    m_bleft = true;
                    ValidateLayers();
                    // When this was the last unset side, Reset keeps the elements at the exit and
                    // the MoveElements call below starts completion.
                    Reset();
                    MoveElements();
                    return true;
                }
            }

            if (m_elements[0].position.x >= m_rightWinPoint.x - WIN_RADIUS)
            {
                if (m_elements[0].position.y == m_rightWinPoint.y)
                {
                    m_animRightButton.ShowAndPlay();
                    m_elements[0].position = m_centrePoints[5] + new Vector2(200, 0);
                    m_elements[1].position = m_centrePoints[5] + new Vector2(200, 0);
                    m_elements[2].position = m_centrePoints[5] + new Vector2(200, 0);
                    MoveElements();
                    m_bright = true;
                    ValidateLayers();

                    Reset();

                    Debug.Log("WIN RIGHT");
                    MoveElements();
                    return true;
                }
            }

            // Top exit tests y instead: at least 920 (970 - 50) with x exactly 962.5.
            if (m_elements[0].position.y >= m_topWinPoint.y - WIN_RADIUS)
            {
                if (m_elements[0].position.x == m_topWinPoint.x)
                {
                    m_animTopButton.ShowAndPlay();
                    m_elements[0].position = m_centrePoints[1] + new Vector2(0, 200);
                    m_elements[1].position = m_centrePoints[1] + new Vector2(0, 200);
                    m_elements[2].position = m_centrePoints[1] + new Vector2(0, 200);
                    MoveElements();
                    m_btop = true;
                    ValidateLayers();

                    Reset();

                    Debug.Log("WIN TOP");
                    MoveElements();
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Hides all lights, then rebuilds the elements for the first unfinished side. The left and
    /// right rounds share the opening layout and differ only in the light shown; the top round puts
    /// cube 1 at bottom-middle facing right and cube 2 at the centre facing down. With all sides
    /// done no branch runs and the elements stay where they are.
    /// </summary>
    public void Reset()
    {
        m_elements[0].HideLight();
        m_elements[1].HideLight();
        m_elements[2].HideLight();

        if (!m_bleft)
        {
            m_elements[0] = new Element_29_mg_casket(m_centrePoints[0].x, m_centrePoints[0].y, ELEMENT_0_SIZE, m_layerCube0, m_animGlow01, new Vector2(0, 0));
            m_elements[1] = new Element_29_mg_casket(m_centrePoints[1].x, m_centrePoints[1].y, ELEMENT_1_SIZE, m_layerCube1, m_animGlow02, new Vector2(-1, 0));
            m_elements[2] = new Element_29_mg_casket(m_centrePoints[5].x, m_centrePoints[5].y, ELEMENT_2_SIZE, m_layerCube2, m_animGlow03, new Vector2(0, 1));
            m_light3.Show();
            m_light2.Hide();
            m_light4.Hide();
        }
        else if (!m_bright)
        {
            m_elements[0] = new Element_29_mg_casket(m_centrePoints[0].x, m_centrePoints[0].y, ELEMENT_0_SIZE, m_layerCube0, m_animGlow01, new Vector2(0, 0));
            m_elements[1] = new Element_29_mg_casket(m_centrePoints[1].x, m_centrePoints[1].y, ELEMENT_1_SIZE, m_layerCube1, m_animGlow02, new Vector2(-1, 0));
            m_elements[2] = new Element_29_mg_casket(m_centrePoints[5].x, m_centrePoints[5].y, ELEMENT_2_SIZE, m_layerCube2, m_animGlow03, new Vector2(0, 1));
            m_light4.Show();
            m_light3.Hide();
            m_light2.Hide();
        }
        else if (!m_btop)
        {
            m_elements[0] = new Element_29_mg_casket(m_centrePoints[0].x, m_centrePoints[0].y, ELEMENT_0_SIZE, m_layerCube0, m_animGlow01, new Vector2(0, 0));
            m_elements[1] = new Element_29_mg_casket(m_centrePoints[7].x, m_centrePoints[7].y, ELEMENT_1_SIZE, m_layerCube1, m_animGlow02, new Vector2(1, 0));
            m_elements[2] = new Element_29_mg_casket(m_centrePoints[4].x, m_centrePoints[4].y, ELEMENT_2_SIZE, m_layerCube2, m_animGlow03, new Vector2(0, -1));
            m_light2.Show();
            m_light3.Hide();
            m_light4.Hide();
        }
    }

    /// <summary>
    /// Linear scan with a strict comparison, so a tie keeps the earlier candidate: (856.25, 770),
    /// midway between points 0 and 1, returns point 0.
    /// </summary>
    Vector2 GetClosestCenter(Vector2 pos)
    {
        Vector2 closestCenterPosition = m_tableCenter;

        for (int i = 0; i < m_centrePoints.Length; i++)
        {
            if (Vector2.Distance(closestCenterPosition, pos) > Vector2.Distance(m_centrePoints[i], pos))
            {
                closestCenterPosition = m_centrePoints[i];
            }
        }

        return closestCenterPosition;
    }

    /// <summary>
    /// Moves element elementIndex by up to moveDistance and returns the displacement actually
    /// applied, recursing into pushed cubes. Steps: clamp per axis, push, bound to the board,
    /// refuse blocked overlaps, then commit.
    /// </summary>
    Vector2 TryMove(int elementIndex, Vector2 moveDistance)
    {
        if (Mathf.Abs(moveDistance.x) > MOUSE_STEP_LIMIT)
        {
            moveDistance = new Vector2(MOUSE_STEP_LIMIT * Mathf.Sign(moveDistance.x), moveDistance.y);
        }
        if (Mathf.Abs(moveDistance.y) > MOUSE_STEP_LIMIT)
        {
            moveDistance = new Vector2(moveDistance.x, MOUSE_STEP_LIMIT * Mathf.Sign(moveDistance.y));
        }

        Vector2 currentMoveDirection = GetDirectionTo(Vector2.zero, moveDistance);
        // MoveElements reads element 0's oldPosition to get the direction of the last move.
        m_elements[elementIndex].oldPosition = m_elements[elementIndex].position;

        // Pushing is checked only while the three are not all stacked, and only against higher
        // indices, so cube 0 can push 1 and 2 and cube 1 can push 2, never the reverse.
        if (m_elements[0].position != m_elements[1].position || m_elements[0].position != m_elements[2].position)
        {
            for (int i = elementIndex + 1; i < elementsCount; i++)
            {
                // A push needs an overlap after the move, the target straight ahead on the same
                // row or column (its sign direction equals the move's), and a move that does not
                // enter the side its port faces, unless cube 2 is stacked on cube 0.
                if (Mathf.Abs(Vector2.Distance(m_elements[elementIndex].position + moveDistance, m_elements[i].position)) < m_elements[elementIndex].size + m_elements[i].size)
                {
                    if (currentMoveDirection == GetDirectionTo(m_elements[elementIndex].position, m_elements[i].position))
                    {
                        if (currentMoveDirection != m_elements[i].portDirection * -1 || m_elements[2].position == m_elements[0].position)
                        {
                            Vector2 fixedMoveDirection = Vector2.zero;
                            float sumSize = Vector2.Distance(m_elements[elementIndex].position, m_elements[i].position);
                            if (moveDistance.x != 0)
                            {
                                // The mover first closes the floored gap and hands the rest to the
                                // pushed cube. Example: cube 0 (size 40) at x 830 moving +40
                                // toward cube 1 (size 70) at 962.5: gap 132.5 - 110 = 22.5,
                                // floored to 22, so cube 1 is asked to move 18 and cube 0 moves 22
                                // plus what cube 1 managed.
                                fixedMoveDirection.x = Mathf.Floor(sumSize - m_elements[elementIndex].size - m_elements[i].size) * Mathf.Sign(moveDistance.x);
                            }
                            else if (moveDistance.y != 0)
                            {
                                fixedMoveDirection.y = Mathf.Floor(sumSize - m_elements[elementIndex].size - m_elements[i].size) * Mathf.Sign(moveDistance.y);
                            }
                            Vector2 newMove = TryMove(i, moveDistance - fixedMoveDirection) + fixedMoveDirection;
                            m_elements[elementIndex].position = m_elements[elementIndex].position + newMove;
                            return newMove;
                        }
                    }
                }
            }
        }

        // A target past the right column stops at x 1175 unless the cube is on the middle row,
        // where it may go on to the right exit at 1375; the other component of the move is kept.
        if ((m_elements[elementIndex].position + moveDistance).x > m_centrePoints[2].x)
        {
            if(m_elements[elementIndex].position.y != m_centrePoints[5].y)
            {
                Vector2 newMove = new Vector2(m_centrePoints[2].x - m_elements[elementIndex].position.x, moveDistance.y);
                m_elements[elementIndex].position = m_elements[elementIndex].position + newMove;
                return newMove;
            }
            else if ((m_elements[elementIndex].position + moveDistance).x > m_rightWinPoint.x) 
            {
                Vector2 newMove = new Vector2(m_rightWinPoint.x - m_elements[elementIndex].position.x, moveDistance.y);
                m_elements[elementIndex].position = m_elements[elementIndex].position + newMove;
                return newMove;
            }
        }

        // Only the middle row may pass the left column, and only as far as the left exit at 550.
        if ((m_elements[elementIndex].position + moveDistance).x < m_centrePoints[0].x)
        {
            if(m_elements[elementIndex].position.y != m_centrePoints[3].y)
            {
                Vector2 newMove = new Vector2(m_centrePoints[0].x - m_elements[elementIndex].position.x, moveDistance.y);
                m_elements[elementIndex].position = m_elements[elementIndex].position + newMove;
                return newMove;
            }
            else if ((m_elements[elementIndex].position + moveDistance).x < m_leftWinPoint.x) 
            {
                Vector2 newMove = new Vector2(m_leftWinPoint.x - m_elements[elementIndex].position.x, moveDistance.y);
                m_elements[elementIndex].position = m_elements[elementIndex].position + newMove;
                return newMove;
            }
        }

        // Only the middle column may pass the top row, and only as far as the top exit at y 970.
        if ((m_elements[elementIndex].position + moveDistance).y > m_centrePoints[1].y)
        {
            if(m_elements[elementIndex].position.x != m_centrePoints[1].x)
            {
                Vector2 newMove = new Vector2(moveDistance.x, m_centrePoints[1].y - m_elements[elementIndex].position.y);
                m_elements[elementIndex].position = m_elements[elementIndex].position + newMove;
                return newMove;
            }
            else if ((m_elements[elementIndex].position + moveDistance).y > m_topWinPoint.y)
            {
                Vector2 newMove = new Vector2(moveDistance.x, m_topWinPoint.y - m_elements[elementIndex].position.y);
                m_elements[elementIndex].position = m_elements[elementIndex].position + newMove;
                return newMove;
            }
        }

        // The bottom row has no opening, so y never drops below 335.
        if ((m_elements[elementIndex].position + moveDistance).y < m_centrePoints[7].y)
        {
            Vector2 newMove = new Vector2(moveDistance.x, m_centrePoints[7].y - m_elements[elementIndex].position.y);
            m_elements[elementIndex].position = m_elements[elementIndex].position + newMove;
            return newMove;
        }

        // Overlap checks against every element, the mover included: an overlap is refused when the
        // mover would share neither x nor y with the other cube, so cubes meet only along a row or
        // column. A single-axis move never refuses itself.
        for (int i = 0; i < elementsCount; i++)
        {
            if (Vector2.Distance(m_elements[elementIndex].position + moveDistance, m_elements[i].position) < m_elements[elementIndex].size + m_elements[i].size)
            {
                if (m_elements[elementIndex].position.x + moveDistance.x != m_elements[i].position.x)
                {
                    if (m_elements[elementIndex].position.y + moveDistance.y != m_elements[i].position.y)
                    {
                        return Vector2.zero;
                    }
                }
            }
            // For a cube off the mover's row and column, when not moving in that cube's port
            // direction, the sprite is moved to the target to test its box bounds; on intersection
            // the sprite is put back and the move refused.
            if (m_elements[elementIndex].position != m_elements[i].position)
            {
                if (currentMoveDirection != m_elements[i].portDirection)
                {
                    if (m_elements[elementIndex].position.x != m_elements[i].position.x)
                    {
                        if (m_elements[elementIndex].position.y != m_elements[i].position.y)
                        {
                            Vector2 secondPlaceOfGraphics = new Vector2(m_elements[elementIndex].sprite.globalPos.x, m_elements[elementIndex].sprite.globalPos.y);
                            m_elements[elementIndex].sprite.pos = m_elements[elementIndex].position + moveDistance;
                            if (elementIndex != i)
                            {
                                if (m_elements[elementIndex].box.bounds.Intersects(m_elements[i].box.bounds))
                                {
                                    m_elements[elementIndex].sprite.pos = secondPlaceOfGraphics;
                                    return Vector2.zero;
                                }
                            }
                        }
                    }
                }
            }
        }

        // No rule stopped the move, so it is applied in full.
        m_elements[elementIndex].position = m_elements[elementIndex].position + moveDistance;
        return moveDistance;
    }

    /// <summary>
    /// Settles the board after a move or reset: starts completion, snaps loose cubes, attaches or
    /// detaches cubes 1 and 2, sizes cube 0 by its stack and copies positions to the sprites,
    /// shadows and glows.
    /// </summary>
    void MoveElements()
    {
        // Direction of cube 0's last TryMove, used by the snap and attach rules below.
        Vector2 moveDir = GetDirectionTo(m_elements[0].oldPosition, m_elements[0].position);

        // Runs once: the flag blocks repeats and further input, and OnComplete follows one second
        // after the lock animation starts.
        if(m_bleft == true && m_bright == true && m_btop == true && !m_bcomplete)
        {
            m_bcomplete = true;
            m_animLock.ShowAndPlay();
            AddTimer(1.0f, task => 
            {
                OnComplete();
            });
        }


        // Loose cubes within 35 of a grid point snap to it, except cubes straight ahead of cube 0
        // in its move direction, such as one being pushed.
        for(int i = 0; i < elementsCount; i++)
        {
            if(!m_elements[i].isAttached)
            {
                Vector2 closestPoint = GetClosestCenter(m_elements[i].position);
                if (Mathf.Abs(Vector2.Distance(closestPoint, m_elements[i].position)) < POINT_ALIGNEMENT_DISTANCE
                    && moveDir != GetDirectionTo(m_elements[0].position, m_elements[i].position))
                {
                    m_elements[i].position = closestPoint;
                }
            }
        }

        // A cube within 60 of cube 0 joins it, snapped onto cube 0 with its sprite parented to
        // cube 0's, unless its port faces cube 0 or cube 0 moves in the port's direction.
        // Otherwise it goes back under m_layers. So an attached cube follows cube 0 every way but
        // its port's, and moving that way leaves it behind.
        for (int i = 1; i < 3; i++)
        {
            if (Mathf.Abs(Vector2.Distance(m_elements[0].position, m_elements[i].position)) <= CONCAT_DISTANCE
                && moveDir != m_elements[i].portDirection)
            {
                if (m_elements[i].portDirection != GetDirectionTo(m_elements[i].position, m_elements[0].position))
                {
                    m_elements[i].position = m_elements[0].position;
                    m_elements[i].sprite.AttachTo(m_elements[0].sprite);
                    m_elements[i].isAttached = true;
                }
                else
                {
                    m_elements[i].sprite.Detach();
                    m_elements[i].sprite.AttachTo(m_layers);
                    m_elements[i].isAttached = false;
                }
            }
            else
            {
                m_elements[i].sprite.Detach();
                m_elements[i].sprite.AttachTo(m_layers);
                m_elements[i].isAttached = false;
            }
        }

        // Cube 1 near cube 2 is moved onto it, unless cube 1 is already on cube 0 or cube 0 last
        // moved in cube 2's port direction.
        if ((Mathf.Abs(Vector2.Distance(m_elements[1].position, m_elements[2].position)) < CONCAT_DISTANCE)
            && moveDir != m_elements[2].portDirection && m_elements[1].position != m_elements[0].position)
        {
            m_elements[1].position = m_elements[2].position;
        }


        bool flag = false;

        for (int i = 1; i < 3; i++)
        {
            if (m_elements[0].position == m_elements[i].position)
            {
                // Cube 0 takes its stack's size for collisions, so with all three stacked it ends
                // at 110 from cube 2; the combination sound plays when ShowLight returns true.
                m_elements[0].size = m_elements[i].size;
                if (m_elements[i].ShowLight())
                {
                    PlaySound(m_sounds["combination"], false);
                }
                m_elements[0].ShowLight();
                flag = true;
            }
            else
            {
                m_elements[i].HideLight();
            }
        }


        // Without a stack, cube 0 returns to its own size of 40 and is unlit.
        if (!flag)
        {
            m_elements[0].size = ELEMENT_0_SIZE;
            m_elements[0].HideLight();
        }


        // Positions live in m_elements; the visuals only follow them here.
        m_layerCube0.globalPos = m_elements[0].position;
        m_layerCube0Shadow.globalPos = m_elements[0].position;
        m_animGlow01.globalPos = m_elements[0].position;

        m_layerCube1.globalPos = m_elements[1].position;
        m_layerCube1Shadow.globalPos = m_elements[1].position;
        m_animGlow02.globalPos = m_elements[1].position;

        m_layerCube2.globalPos = m_elements[2].position;
        m_layerCube2Shadow.globalPos = m_elements[2].position;
        m_animGlow03.globalPos = m_elements[2].position;
    }

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
        // Polled every frame from the sprite's position, not from the elements.
        TryToPlayMovingSound(m_layerCube0);
	}
    /// <summary>
    /// Plays the move sound whenever the cube is more than 30 units from where the last sound
    /// played, then moves that mark to the current position; returns whether it played.
    /// </summary>
    public bool TryToPlayMovingSound(GameElement cube)
    {
        if (Vector2.Distance(cube.globalPos, m_cubesPrevPosition) > MOVE_SOUND_DISTANCE)
        {
            m_cubesPrevPosition = cube.globalPos;
            PlaySound(m_sounds["move"], false);
            return true;
        }
        return false;
    }
}
