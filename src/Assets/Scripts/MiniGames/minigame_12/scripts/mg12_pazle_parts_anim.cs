/*
 * Plays the water animation on one puzzle piece: a start sequence shown once, then the idle
 * sequence, both mirrored to match the water's direction. Start hides both sequences, chains idle
 * onto the end of start and caches the mg12_pazle_parts on the parent transform. PlayAnim sets the
 * mirror state, shows the start sequence, raises onStartFlow at once and onFinishStartingFlow 0.8
 * s later, each with that cached part. StopAnim hides both sequences and clears isActivated.
 */
using MG_Tools;
using UnityEngine;

public class mg12_pazle_parts_anim : GameElement
{
    [SerializeField] private CompositionSequence m_waterAnimStart;
    /// <summary>
    /// Shown when the start sequence finishes and kept until StopAnim hides it.
    /// </summary>
    [SerializeField] private CompositionSequence m_waterAnimIdle;
    /// <summary>
    /// PlayAnim sets this to true and nothing in this class sets it back, so it stays true after
    /// StopAnim.
    /// </summary>
    public bool isPlayed { get; set; }
    /// <summary>
    /// Picks the mirroring in AnimMirroreTransform: true turns x by 180, false sets y and remaps z
    /// through zAngTransform.
    /// </summary>
    [SerializeField] private bool m_linearTube;
    [SerializeField] mg12_pazle_parts.Orientation m_flowFrom = mg12_pazle_parts.Orientation.none;
    [SerializeField] mg12_pazle_parts.Orientation m_flowTo = mg12_pazle_parts.Orientation.none;
    [SerializeField] private Sprite m_needMakeInvisible;
    public mg12_pazle_parts.Orientation flowFrom { get { return m_flowFrom; } }
    public mg12_pazle_parts.Orientation flowTo { get { return m_flowTo; } }

    public System.Action<mg12_pazle_parts> onStartFlow;

    /// <summary>
    /// Raised by a timer 0.8 s after each PlayAnim call, with the same part that onStartFlow
    /// receives.
    /// </summary>
    public System.Action<mg12_pazle_parts> onFinishStartingFlow;

    private bool m_isMirrored = false;

    private bool m_activated = false;

    /// <summary>
    /// Null until Start runs; it is passed to both flow events.
    /// </summary>
    private mg12_pazle_parts m_mainCap;

    public bool isActivated
    {
        get { return m_activated; }
    }

    public override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// The parent lookup needs a mg12_pazle_parts on the parent transform, or m_mainCap stays null
    /// and both events receive null.
    /// </summary>
    public void Start()
    {
        if (m_needMakeInvisible != null)
        {
            m_needMakeInvisible.Hide();
        }

        this.m_waterAnimIdle.StopAndHide();
        this.m_waterAnimStart.StopAndHide();

        // Assigned with =, so this handler replaces any earlier onFinish on the start sequence;
        // PlayAnim assigns the same hand-off again.
        this.m_waterAnimStart.onFinish = ((CompositionSequence a) =>
      {
          this.m_waterAnimStart.Hide();
          this.m_waterAnimIdle.ShowAndPlay();
      });

        this.m_mainCap = this.transform.parent.GetComponent<mg12_pazle_parts>();

    }

    public void PlayAnim(bool tWaterMoveForward = true)
    {
        this.isPlayed = true;

        // Flips only when the mirror state disagrees with the direction, so afterwards
        // m_isMirrored equals !tWaterMoveForward. For example, unmirrored with false flips once,
        // and mirrored with false changes nothing.
        if ((!this.m_isMirrored && !tWaterMoveForward) || (this.m_isMirrored && tWaterMoveForward))
        {
            this.AnimMirroreTransform();
        }

        this.m_activated = true;
        this.m_waterAnimStart.ShowAndPlay();
        if (this.onStartFlow != null)
        {
            this.onStartFlow(this.m_mainCap);
        }

        // This delay doesn't depend on the sequence's real length, and StopAnim doesn't cancel the
        // timer.
        AddTimer(.8f, delegate(Timer timer)
        {
            if (this.onFinishStartingFlow != null)
            {
                this.onFinishStartingFlow(this.m_mainCap);
            }
        });


        this.m_waterAnimStart.onFinish = ((CompositionSequence a) =>
        {
            this.m_waterAnimStart.Hide();
            this.m_waterAnimIdle.ShowAndPlay();
        });
    }

    /// <summary>
    /// Hides without stopping and leaves the mirror state as it is, so the next PlayAnim flips only
    /// if the direction changes.
    /// </summary>
    public void StopAnim()
    {
        this.m_activated = false;
        this.m_waterAnimIdle.Hide();
        this.m_waterAnimStart.Hide();
    }

    /// <summary>
    /// Maps a z angle for the non-linear mirror. Both flag values give the same pairs: 270 to 180,
    /// 180 to 270, 90 to 0, and 0 or 360 to 90. Each check passes 5 to IsSame, and any other angle
    /// is logged and returns 0.
    /// </summary>
    public float zAngTransform(float tCurAng, bool tBackTransform)
    {
        if (tBackTransform && tCurAng.IsSame(270f, 5f))
        {
            return 180f;
        }
        else if (!tBackTransform && tCurAng.IsSame(180f, 5f))
        {
            return 270f;
        }

        if (!tBackTransform && tCurAng.IsSame(270f, 5f))
        {
            return 180f;
        }
        else if (tBackTransform && tCurAng.IsSame(180f, 5f))
        {
            return 270f;
        }

        if (tBackTransform && tCurAng.IsSame(90f, 5f))
        {
            return 0f;
        }
        else if (!tBackTransform && tCurAng.IsSame(0f, 5f))
        {
            return 90f;
        }

        if (!tBackTransform && tCurAng.IsSame(360f, 5f))
        {
            return 90f;
        }
        else if (tBackTransform && tCurAng.IsSame(0f, 5f))
        {
            return 90f;
        }

        if (tBackTransform && tCurAng.IsSame(360f, 5f))
        {
            return 90f;
        }
        else if (!tBackTransform && tCurAng.IsSame(90f, 5f))
        {
            return 0f;
        }

        Debug.Log("fuck " + tCurAng);

        return 0f;

    }


    /// <summary>
    /// Toggles the mirror state. Every branch also negates the local z of each GameElement from
    /// GetObjects(true) under both sequences, which reverses the depth order of their parts; two
    /// calls restore those positions.
    /// </summary>
    public void AnimMirroreTransform( )
    {
        if (!this.m_isMirrored)
        {
            this.m_isMirrored = true;

            if (this.m_linearTube)
            {
                    // Linear pieces add 180 to x here, and the unmirror branch subtracts 180
                    // again.
                    this.m_waterAnimStart.transform.localEulerAngles = new Vector3(this.m_waterAnimStart.transform.localEulerAngles.x + 180f,
                                                                      this.m_waterAnimStart.transform.localEulerAngles.y,
                                                                      this.m_waterAnimStart.transform.localEulerAngles.z);

                    foreach (var z in this.m_waterAnimStart.GetObjects<GameElement>(true))
                    {
                        z.transform.localPosition = new Vector3(z.transform.localPosition.x,
                                                                z.transform.localPosition.y,
                                                                -z.transform.localPosition.z);
                    }

                    this.m_waterAnimIdle.transform.localEulerAngles = new Vector3(this.m_waterAnimIdle.transform.localEulerAngles.x + 180f,
                                                                      this.m_waterAnimIdle.transform.localEulerAngles.y,
                                                                      this.m_waterAnimIdle.transform.localEulerAngles.z);

                    foreach (var z in this.m_waterAnimIdle.GetObjects<GameElement>(true))
                    {
                        z.transform.localPosition = new Vector3(z.transform.localPosition.x,
                                                                z.transform.localPosition.y,
                                                                -z.transform.localPosition.z);
                    }
            }
            else
            {
                // y is overwritten with 180, not added to, and z is remapped, e.g. 270 becomes
                // 180.
                this.m_waterAnimStart.transform.localEulerAngles = new Vector3(this.m_waterAnimStart.transform.localEulerAngles.x,
                                                                  180f,
                                                                  this.zAngTransform(this.m_waterAnimStart.transform.localEulerAngles.z, true));

                foreach (var z in this.m_waterAnimStart.GetObjects<GameElement>(true))
                {
                    z.transform.localPosition = new Vector3(z.transform.localPosition.x,
                                                            z.transform.localPosition.y,
                                                            -z.transform.localPosition.z);
                }


                this.m_waterAnimIdle.transform.localEulerAngles = new Vector3(this.m_waterAnimIdle.transform.localEulerAngles.x,
                                                                  180f,
                                                                  zAngTransform(this.m_waterAnimIdle.transform.localEulerAngles.z, true));

                foreach (var z in m_waterAnimIdle.GetObjects<GameElement>(true))
                {
                    z.transform.localPosition = new Vector3(z.transform.localPosition.x,
                                                            z.transform.localPosition.y,
                                                            -z.transform.localPosition.z);
                }
            }
        }
        else
        {
            m_isMirrored = false;

            if (this.m_linearTube)
            {
                    this.m_waterAnimStart.transform.localEulerAngles = new Vector3(this.m_waterAnimStart.transform.localEulerAngles.x - 180f,
                                                                      this.m_waterAnimStart.transform.localEulerAngles.y,
                                                                      this.m_waterAnimStart.transform.localEulerAngles.z);

                    foreach (var z in this.m_waterAnimStart.GetObjects<GameElement>(true))
                    {
                        z.transform.localPosition = new Vector3(z.transform.localPosition.x,
                                                                z.transform.localPosition.y,
                                                                -z.transform.localPosition.z);
                    }

                    this.m_waterAnimIdle.transform.localEulerAngles = new Vector3(this.m_waterAnimIdle.transform.localEulerAngles.x - 180f,
                                                                      this.m_waterAnimIdle.transform.localEulerAngles.y,
                                                                      this.m_waterAnimIdle.transform.localEulerAngles.z);

                    foreach (var z in this.m_waterAnimIdle.GetObjects<GameElement>(true))
                    {
                        z.transform.localPosition = new Vector3(z.transform.localPosition.x,
                                                                z.transform.localPosition.y,
                                                                -z.transform.localPosition.z);
                    }
            }
            else
            {
                // Sets y back to 0 and remaps z again: 180 returns to 270, but a starting 360
                // comes back as 0.
                this.m_waterAnimStart.transform.localEulerAngles = new Vector3(this.m_waterAnimStart.transform.localEulerAngles.x,
                                                                  0f,
                                                                  this.zAngTransform(this.m_waterAnimStart.transform.localEulerAngles.z, false));

                foreach (var z in this.m_waterAnimStart.GetObjects<GameElement>(true))
                {
                    z.transform.localPosition = new Vector3(z.transform.localPosition.x,
                                                            z.transform.localPosition.y,
                                                            -z.transform.localPosition.z);
                }


                this.m_waterAnimIdle.transform.localEulerAngles = new Vector3(this.m_waterAnimIdle.transform.localEulerAngles.x,
                                                                  0f,
                                                                  this.zAngTransform(this.m_waterAnimIdle.transform.localEulerAngles.z, false));

                foreach (var z in this.m_waterAnimIdle.GetObjects<GameElement>(true))
                {
                    z.transform.localPosition = new Vector3(z.transform.localPosition.x,
                                                            z.transform.localPosition.y,
                                                            -z.transform.localPosition.z);
                }
            }
        }
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
    }
}
