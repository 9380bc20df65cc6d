using UnityEngine;

/// <summary>
/// Attraction star: twinkles (grows and shrinks while turning), then waits for pause seconds, and again.
/// The star is a decoration: it does not take the mouse from the element under it.
/// </summary>
public class Sparkle : GameElement
{
    const float TWINKLE_TIME = 1.0f;
    const float TWINKLE_ROTATION = 180.0f;

    [SerializeField]
    private float m_pause = 3.0f;

    private float m_time = 0.0f;

    public float pause
    {
        get { return m_pause; }
        set { m_pause = value; }
    }

    public override void Awake()
    {
        base.Awake();
        foreach (MouseResponder responder in GetComponents<MouseResponder>())
        {
            responder.ignoreMouse = true;
        }
        scale = Vector2.zero;
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);

        m_time += timeDelta;
        if (m_time >= TWINKLE_TIME + m_pause)
        {
            m_time = 0.0f;
        }

        if (m_time < TWINKLE_TIME)
        {
            float s = Mathf.Sin(Mathf.PI * m_time / TWINKLE_TIME);
            scale = new Vector2(s, s);
            angle = TWINKLE_ROTATION * m_time / TWINKLE_TIME;
        }
        else
        {
            scale = Vector2.zero;
        }
    }
}
