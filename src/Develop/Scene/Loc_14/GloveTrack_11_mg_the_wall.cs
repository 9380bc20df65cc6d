/*
 * Runs the timing bar for a glove minigame. Each Update moves a glove marker and a green target
 * bar up and down inside the red bar's vertical span and bounces them off its edges.
 * CheckButtonState reports whether the marker currently overlaps the target. The owner sets
 * position, which stacks all three sprites at one point. It then calls Update every frame, pauses
 * or resumes movement with Stop and Start, and can move the target with ChangeGreenBarPosition.
 */
using UnityEngine;

public class GloveTrack_11_mg_the_wall
{
    /// <summary>
    /// Speeds are in units per second; their sign gives the direction, and a bounce flips it.
    /// </summary>
    private float m_speedHandButton = 400;
    private float m_speedGreenBar = 200;
    private Sprite m_layerGreenBar, m_layerRedBar, m_layerGloveButton;
    private ActiveZone m_zoneProgressBar;
    private bool m_pause;
    private Vector2 m_position;
    

    /// <summary>
    /// All four references are stored through the properties, so the position setter and every
    /// method expect them to be non-null.
    /// </summary>
    public GloveTrack_11_mg_the_wall(Sprite spriteGloveButton, Sprite spriteGreenBar, Sprite spriteRedBar, ActiveZone zoneBar)
    {
        layerGloveButton = spriteGloveButton;
        layerGreenBar = spriteGreenBar;
        layerRedBar = spriteRedBar;
        zoneProgressBar = zoneBar;
    }
    
    public float speedHandButton
    {
        get { return m_speedHandButton; }
        set { m_speedHandButton = value; }
    }

    public float speedGreenButton
    {
        get { return m_speedGreenBar; }
        set { m_speedGreenBar = value; }
    }
    
    public Sprite layerGreenBar
    {
        get { return m_layerGreenBar; }
        set{ m_layerGreenBar = value; }
    }
    
    public Sprite layerRedBar
    {
        get { return m_layerRedBar; }
        set{ m_layerRedBar = value; }
    }
    
    public Sprite layerGloveButton
    {
        get { return m_layerGloveButton; }
        set{ m_layerGloveButton = value; }
    }
    
    public ActiveZone zoneProgressBar
    {
        get { return m_zoneProgressBar; }
        set{ m_zoneProgressBar = value; }
    }
    
    public Vector2 position
    {
        get { return m_position; }
        set
        {
            // All three sprites share one centre, so the marker and the target start in the middle
            // of the red bar.
            m_position = value;
            m_layerRedBar.pos = m_position;
            m_layerGreenBar.pos = m_position;
            m_layerGloveButton.pos = m_position;
        }
    }

    public void Update(float elapsedTime)
    {
        if (!m_pause)
        {
            //Move and bounce glove icon
            m_layerGloveButton.pos += new Vector2(0, m_speedHandButton * elapsedTime);
            // Upper limit for the marker's centre. Example: a red bar at y=0 with height 300 and a
            // marker of height 50 clamps at 150 - 25 = 125, and the matching lower limit is -125.
            if (m_layerGloveButton.pos.y > m_layerRedBar.pos.y + m_layerRedBar.height/2 - m_layerGloveButton.height/2)
            {
                m_layerGloveButton.pos = new Vector2(m_layerGloveButton.pos.x,m_layerRedBar.pos.y + m_layerRedBar.height / 2 - m_layerGloveButton.height / 2);
                // After clamping, the speed is negated, so the next frame moves the marker back
                // inside the bar.
                m_speedHandButton = -m_speedHandButton;
            }
            if (m_layerGloveButton.pos.y < m_layerRedBar.pos.y - m_layerRedBar.height/2 + m_layerGloveButton.height/2)
            {
                m_layerGloveButton.pos = new Vector2(m_layerGloveButton.pos.x, m_layerRedBar.pos.y - m_layerRedBar.height / 2 + m_layerGloveButton.height / 2 );
                m_speedHandButton = -m_speedHandButton;
            }

            //Move and bounce progress bar
            m_layerGreenBar.pos += new Vector2(0, m_speedGreenBar * elapsedTime);
            // The green bar bounces the same way using its own height. At 200 per second and a
            // frame of 0.1 s, it moves 20 units per frame.
            if (m_layerGreenBar.pos.y > m_layerRedBar.pos.y + m_layerRedBar.height/2 - m_layerGreenBar.height/2)
            {
                m_layerGreenBar.pos = new Vector2(m_layerGreenBar.pos.x,m_layerRedBar.pos.y + m_layerRedBar.height / 2 - m_layerGreenBar.height / 2);
                m_speedGreenBar = -m_speedGreenBar;
            }
            if (m_layerGreenBar.pos.y < m_layerRedBar.pos.y - m_layerRedBar.height/2 + m_layerGreenBar.height/2)
            {
                m_layerGreenBar.pos = new Vector2(m_layerGreenBar.pos.x, m_layerRedBar.pos.y - m_layerRedBar.height / 2 + m_layerGreenBar.height / 2 );
                m_speedGreenBar = -m_speedGreenBar;
            }
        }
    }
    
    public bool CheckButtonState()
    {
        // The check counts as a hit when the marker's centre is within half the green bar's height
        // plus 20 units of the green bar's centre. Example: with the green bar at y=0 and height
        // 100, the marker must lie strictly between -70 and 70.
        if (m_layerGloveButton.pos.y < m_layerGreenBar.pos.y + m_layerGreenBar.height/2 + 20 &&
            m_layerGloveButton.pos.y > m_layerGreenBar.pos.y - m_layerGreenBar.height / 2 - 20) return true;
        else return false;
    }

    public void ChangeGreenBarPosition()
    {
        // A random offset between 0 and the free span (red height minus green height) is converted
        // to a value centred on zero. Example: with red 300 and green 100, a draw of 0 to 200
        // becomes 100 - draw, which lies between -100 and 100 relative to the stored position.
        var newPoint = Random.Range(0, m_layerRedBar.height - m_layerGreenBar.height);
        newPoint = (m_layerRedBar.height - m_layerGreenBar.height) / 2 - newPoint;
        m_layerGreenBar.pos = m_position  + new Vector2(0, newPoint);
    }

    public void Hide()
    {
        m_layerGloveButton.Hide();
        m_layerGreenBar.Hide();
        m_layerRedBar.Hide();
        m_zoneProgressBar.Hide();
        // The GameContainer on the red bar's object is hidden as well as the sprites; Show makes
        // it visible again in the same way.
        m_layerRedBar.GetComponent<GameContainer>().Hide();
    }

    public void Show()
    {
        m_layerGloveButton.Show();
        m_layerGreenBar.Show();
        m_layerRedBar.Show();
        m_zoneProgressBar.Show();
        m_layerRedBar.GetComponent<GameContainer>().Show();
    }

    public void Stop()
    {
        // Only movement stops; the sprites keep their current positions, and CheckButtonState
        // still reads them.
        m_pause = true;
    }


    public void Start()
    {
        // The bar moves from the moment it is constructed, because m_pause starts false; calling
        // Start is only needed after Stop.
        m_pause = false;
    }
}
