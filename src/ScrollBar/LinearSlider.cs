/*
 * A horizontal slider whose Value is clamped to 0 to 1. The knob sits at (Value - 0.5) * range,
 * dragging maps mouse x back to a value, and the optional buttons step by 0.1. onChange fires only
 * when the clamped value actually changes.
 */
using UnityEngine;

public class LinearSlider : MonoBehaviourEx
{
    private const float m_offset = 20f;

	public Sprite	slider;
	public Sprite	progressScale;
	public Sprite   leftButton = null;
	public Sprite   rightButton = null;
    public float	range = 200f;

    public System.Action<LinearSlider> onChange;

    private float m_prevValue = 0.0f;
	
	private bool m_isEnabled = true;

    public float	Value
    {
        get { return m_value; }
        set
		{
            float v = Mathf.Clamp01(value);
            
			if (m_value != v)
			{
				m_value = v;
				UpdateKnobPosition();
                RecalcProgressOpacity();
				
				if (onChange != null)
                    onChange(this);
            }
        }
    }
    
    /// <summary>
    /// Starts at -1, outside 0 to 1, so the first assignment, even of 0, counts as a change and
    /// places the knob.
    /// </summary>
    private float m_value = -1.0f;
	
	public void Start()
	{
		if (leftButton != null && rightButton != null)
		{
	        leftButton.onMouseClick	+= click => Value -= 0.1f;
			rightButton.onMouseClick += click => Value += 0.1f;
		}
		
        slider.onMouseDown	+= responder => 
		{
			if (!m_isEnabled)
				return;
			
			App.OverrideCursor( Cursor.Type.Hand );
			App.TrackMouse(UpdateTracking, FinishTracking);
		};
	}

    void UpdateTracking(Vector2 mp)
    {
        // The inverse of UpdateKnobPosition: with a range of 200, a mouse 50 units right of the
        // centre gives 50/200 + 0.5 = 0.75.
        Value = Mathf.Clamp01( (mp.x - transform.position.x) / range + 0.5f );
    }

    void FinishTracking(Vector2 mp)
    {
        App.OverrideCursor(null);
    }
    
    protected virtual void UpdateKnobPosition()
    {
        slider.x = (m_value - 0.5f) * range;
    }

    protected virtual void RecalcProgressOpacity()
    {
        if (progressScale == null)
            return;

        // Opacity grows in proportion to Value, scaled by range over the progress sprite's width.
        float op = ( range / progressScale.width ) * Value;
        progressScale.opacity = op;
    }
	
	/// <summary>
	/// m_isEnabled is checked only when a drag starts, so the step buttons still change Value while
	/// the slider is disabled.
	/// </summary>
	public void Enable()	{	m_isEnabled = true;		}
	public void Disable()	{	m_isEnabled = false;	}
}
