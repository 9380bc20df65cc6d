/*
 * One ring of a lock-crack minigame. A caller feeds it input each frame through one of two
 * RandomRotation overloads. One compares an angle pair with m_WinAngles; the other compares a
 * position with m_winPos, but only inside an angle window. Closer to the target, the ring jitters
 * back and forth more strongly. Within 20 units, a win sequence runs: fade the part, play a sound,
 * wait 0.8 s, rotate to m_rightAngles, invoke OnCircleWin and set m_win. In casual mode the ring
 * also glows while it can be opened.
 */
using System;

using UnityEngine;

using Actions;
using MG_Tools;

public class mg_lc_circles : Sprite
{
	#region Serialize fields

	[SerializeField]
	private int m_index;

	/// <summary>
	/// Both overloads use 20 as the win tolerance: IsSame for the angle pair and IsNear for the
	/// position.
	/// </summary>
	[SerializeField] private Vector2 m_WinAngles = Vector2.zero;
	[SerializeField] private Vector2 m_winPos = Vector2.zero;
	/// <summary>
	/// x and y bound the inclusive currAngl window in which the position overload reacts at all.
	/// </summary>
	[SerializeField] private Vector2 m_angleBorders = Vector2.zero;
	
	[SerializeField]
	private Sprite m_part;

	[SerializeField]
	private float m_rightAngles;

    [SerializeField]
    private bool m_Illuminable;

    [SerializeField]
    private float m_illuminationTime = 0.05f;

    [SerializeField]
    private float m_targetIllumination = 0.5f;

    #endregion

    #region Exposed fields

    public Vector2 winAngles
    {
        get { return m_WinAngles; }
    }

    public Vector2 winPoses
    {
        get { return m_winPos; }
    }

	public int Index
	{
		get { return m_index; }
	}

	public bool IsWin
	{
		get { return m_win; }
	}

	#endregion

	#region Private fields

	private Vector2 m_center = Vector2.zero;

    private bool m_illuminationInProcess;

    private bool m_illuminated;

	private float m_timeToRotate = 0f;

	/// <summary>
	/// The random offset last added, so the next tick can subtract exactly the same amount and
	/// return the ring to its rest angle.
	/// </summary>
	private float m_currenRndAngle = 0;

	private bool m_needBeckRotate = false;

	private bool m_win = false;

	private bool m_winInProcess = false;

    private bool m_isPlaySound = false;

	#endregion

	#region events

	/// <summary>
	/// Invoked before m_win is set, so handlers still see IsWin as false.
	/// </summary>
	public Action<mg_lc_circles> OnCircleWin = null;



	#endregion

	public override void Start()
	{
		base.Start();

        // Overrides the serialized value: only the casual game type glows.
        m_Illuminable = Profiles.current.options.gameType == (int)OptionsGameType.Casual;
    }

    /// <summary>
    /// Inclusive band; with the default range, IsSame(95, 80) is true because 95 lies within
    /// 60..100.
    /// </summary>
    private bool IsSame(float val1, float val2, float range = 20)
	{
		return val1 >= val2 - range && val1 <= val2 + range;
	}

    /// <summary>
    /// Runs the win sequence unconditionally, without the m_win or m_winInProcess checks and
    /// without the sound.
    /// </summary>
    public void GoToWin()
    {
        if (m_part != null)
        {
            m_part.Hide();
            m_part.FadeIn();
        }

        RunAction(Sequence.Create(
            CallFunc.Create(() =>
            {
                if (m_part != null)
                {
                    m_part.Hide();
                    m_part.FadeOut();
                }
            }),
            Nop.Create(0.8f),
            RotateTo.Create(1, m_rightAngles),
            CallFunc.Create(() =>
            {
                if (OnCircleWin != null)
                {
                    OnCircleWin.Invoke(this);
                }
                m_win = true;
            })));
    }

	public void SetParams(Vector2 center)
	{
		m_center = center;
	}

	/// <summary>
	/// m_timeToRotate only accumulates while isCanbeOpened is true, so jitter pauses otherwise.
	/// </summary>
	public void RandomRotation(Vector2 angles, bool isCanbeOpened)
	{
        if (isCanbeOpened)
		{
			m_timeToRotate += Time.deltaTime;

			var disntance = m_WinAngles - angles;
			float multy = 0;

			if (disntance.magnitude < 100)
			{
				// Strength falls linearly from 270 at distance 0 to about 3 at 99. It stays 0 from
				// distance 100 onward, so there is no jitter there.
				multy = 270 - 2.7f*disntance.magnitude;
				
			}

			// m_winInProcess is never cleared, so the sequence can start only once per ring.
			if (IsSame (m_WinAngles.x, angles.x) && IsSame (m_WinAngles.y, angles.y) && !m_win && !m_winInProcess)
			{
				m_winInProcess = true;
				if (m_part != null)
				{
					m_part.Hide();
					m_part.FadeIn();
				}

				RunAction(Sequence.Create(
					CallFunc.Create(() =>
					{
						if (m_part != null)
						{
							m_part.Hide();
							m_part.FadeOut();
						}

						// m_isPlaySound keeps spinning sounds from overlapping and is cleared when
						// the clip finishes; this needs a Scene component on Root.
						if (!m_isPlaySound)
						{
							m_isPlaySound = true;
							Root.GetComponent<Scene> ().PlaySound
								("01/01_lock_ring_spinning",false).onFinish += (AudioItem fin) => 
								m_isPlaySound = false;
						}
					}),
					Nop.Create(0.8f),
					RotateTo.Create(1, m_rightAngles),
					CallFunc.Create(() =>
					{
						if (OnCircleWin != null)
							OnCircleWin.Invoke(this);
						m_win = true;
					})
				));
			}

			if (m_timeToRotate > 0.05f && !m_win)
			{
				m_timeToRotate = 0;

				// Ticks alternate between adding a fresh random offset and removing it, so the
				// ring shakes around its rest angle instead of drifting.
				if (!m_needBeckRotate)
				{
					// Amplitude is multy/36 degrees; at multy 270 each jitter swings up to 7.5
					// degrees either way.
					m_currenRndAngle = Randomizer.Float(0.1f * (0.2777778f * multy), -(0.1f * (0.2777778f * multy)));
					m_needBeckRotate = true;

					transform.eulerAngles = new Vector3(0, 0, transform.eulerAngles.z + m_currenRndAngle);
				}
				else
				{
					transform.eulerAngles = new Vector3(0, 0, transform.eulerAngles.z - m_currenRndAngle);
					m_needBeckRotate = false;
				}
			}
		}
	}

    public void RandomRotation(Vector2 currPos, float currAngl, bool isCanbeOpened = true)
    {
        // Starts glowing once when openable, not already glowing or fading, and not yet won.
        if (isCanbeOpened && m_Illuminable && !m_illuminationInProcess && !m_illuminated && !m_win)
        {
            m_illuminationInProcess = true;
            RunAction(
                Sequence.Create(
                    IlluminateTo.Create(m_illuminationTime, m_targetIllumination),
                    CallFunc.Create(() =>
                                    {
                                        m_illuminationInProcess = false;
                                        m_illuminated = true;
                                    })));
        }
        else if(!isCanbeOpened && m_Illuminable && !m_illuminationInProcess && m_illuminated || m_win && m_illuminated)
        {
            m_illuminationInProcess = true;
            RunAction(
                Sequence.Create(
                    IlluminateTo.Create(m_illuminationTime, 0),
                    CallFunc.Create(() =>
                                    {
                                        m_illuminationInProcess = false;
                                        m_illuminated = false;
                                    })));
        }

        if (isCanbeOpened && currAngl >= m_angleBorders.x && currAngl <= m_angleBorders.y)
        {
            m_timeToRotate += Time.deltaTime;

            var disntance = m_winPos - currPos;
            float multy = 0;

            // Jitter applies only when the ring is nearer to the target than the target is to the
            // center set through SetParams.
            if (disntance.magnitude < (m_center - m_winPos).magnitude)
            {
                multy = 270 - 2.7f * disntance.magnitude;
            }

		    // Example: with the center at (0,0), the target at (100,0) and input at (50,0), the
		    // distance is 50 and multy = (270 − 135) × 1.5 = 202.5, giving about 5.6 degrees of
		    // jitter.
		    multy *= 1.5f;

            if (MG_Tool_Functions.IsNear(currPos, m_winPos, 20f) && !m_win && !m_winInProcess)
            {
                m_winInProcess = true;
                if (m_part != null)
                {
                    m_part.Hide();
                    m_part.FadeIn();
                }

                RunAction(Sequence.Create(
                    CallFunc.Create(() =>
                    {
                        if (m_part)
                        {
                            m_part.Hide();
                            m_part.FadeOut();
                        }

                        if (!m_isPlaySound)
                        {
                            m_isPlaySound = true;
							Root.GetComponent<Scene>().PlaySound("01/01_lock_ring_spinning", false).onFinish += (AudioItem fin) => m_isPlaySound = false;
                        }
                    }),
                    Nop.Create(0.8f),
                    RotateTo.Create(0.5f, m_rightAngles),
                    CallFunc.Create(() =>
                    {
                        if (OnCircleWin != null)
                            OnCircleWin.Invoke(this);
                        m_win = true;
                    })
                    ));
            }

            if (m_timeToRotate > 0.05f && !m_win)
            {
                m_timeToRotate = 0;

                if (!m_needBeckRotate)
                {
                    m_currenRndAngle = Randomizer.Float(0.1f * (0.2777778f * multy), -(0.1f * (0.2777778f * multy)));
                    m_needBeckRotate = true;

                    transform.eulerAngles = new Vector3(0, 0, transform.eulerAngles.z + m_currenRndAngle);
                }
                else
                {
                    transform.eulerAngles = new Vector3(0, 0, transform.eulerAngles.z - m_currenRndAngle);
                    m_needBeckRotate = false;
                }
            }
        }
    }
}
