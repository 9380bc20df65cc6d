/*
 * One step of an ordered input sequence whose elements link backward through m_prev. When the
 * configured mouse event fires, the element is marked done in GameState only if it is the start
 * element or its previous element is done; otherwise OnError is raised. GetReady subscribes an
 * element that is not done, or calls OnProgressRewind for one already done, and ResetRecursively
 * clears the chain back to the start.
 */
using UnityEngine;
public class SequencePasswordElement : MonoBehaviourEx
{
	public enum SetEvent
	{
		Default = 0x0,
		OnMouseClisck = 0x1,
		OnMouseDown = 0x2,
		OnMouseUp = 0x3,
		OnMouseEnter = 0x4,
		OnMouseLeave = 0x5,
		OnMouseMove = 0x6,
		OnRightMouseClick = 0x7,
		OnRightMouseDown = 0x8,
		OnRightMouseUp = 0x9
	}

	[SerializeField]
	private bool m_isFinalElement;
	[SerializeField]
	private bool m_isStartElement;
	[SerializeField]
	private MouseResponder m_selfElement;
	[SerializeField]
	private SequencePasswordElement m_prev;
	[SerializeField]
	private SetEvent m_event;
	private System.Action<MouseResponder> m_onSetRealtime;
	private System.Action<MouseResponder> m_onError;
	private System.Action<MouseResponder> m_onProgressRewind;
	private System.Action<MouseResponder> m_onReset;
	private System.Action<MouseResponder, Vector2> m_onMouseMoved;
	public static string GS_TEMPLATE_ROOT = "<root>";
	public static string GS_TEMPLATE_NAME = "<name>";
	/// <summary>
	/// The done key substitutes Root.name and the element name into the template: root "safe" and
	/// element "b2" give "safe_b2_pass_elem_done".
	/// </summary>
	public static string GS_DONE = GS_TEMPLATE_ROOT + "_" + GS_TEMPLATE_NAME + "_pass_elem_done";
	public System.Action<MouseResponder> OnError
	{
		get
		{
			return m_onError;
		}
		set
		{
			m_onError = value;
		}
	}
	public System.Action<MouseResponder> OnSetRealtime
	{
		get
		{
			return m_onSetRealtime;
		}
		// Assigning first unsubscribes the stored delegate from the configured event (the move
		// wrapper for OnMouseMove), then stores the new one and subscribes it again through
		// GetReady.
		set
		{
			switch (m_event)
			{
				// Default and OnMouseClisck both use the click event.
				case SetEvent.Default:
					m_selfElement.onMouseClick -= m_onSetRealtime;
				break;
				case SetEvent.OnMouseClisck:
					m_selfElement.onMouseClick -= m_onSetRealtime;
				break;
				case SetEvent.OnMouseDown:
					m_selfElement.onMouseDown -= m_onSetRealtime;
				break;
				case SetEvent.OnMouseEnter:
					m_selfElement.onMouseEnter -= m_onSetRealtime;
				break;
				case SetEvent.OnMouseLeave:
					m_selfElement.onMouseLeave -= m_onSetRealtime;
				break;
				case SetEvent.OnMouseMove:
					m_selfElement.onMouseMoved -= m_onMouseMoved;
				break;
				case SetEvent.OnMouseUp:
					m_selfElement.onMouseUp -= m_onSetRealtime;
				break;
				case SetEvent.OnRightMouseClick:
					m_selfElement.onRightMouseClick -= m_onSetRealtime;
				break;
				case SetEvent.OnRightMouseDown:
					m_selfElement.onRightMouseDown -= m_onSetRealtime;
				break;
				case SetEvent.OnRightMouseUp:
					m_selfElement.onRightMouseUp -= m_onSetRealtime;
				break;
			}
			m_onSetRealtime = value;
			GetReady();
		}
	}
	public System.Action<MouseResponder> OnProgressRewind
	{
		get
		{
			return m_onProgressRewind;
		}
		set
		{
			m_onProgressRewind = value;
		}
	}
	public System.Action<MouseResponder> OnReset
	{
		get
		{
			return m_onReset;
		}
		set
		{
			m_onReset = value;
		}
	}
	/// <summary>
	/// Only the key's presence counts, so a reset element is not done.
	/// </summary>
	public bool Done
	{
		get
		{
			return GameState.Has(GameStateName);
		}
	}
	public void Reset()
	{
		GameState.Remove(GameStateName);
		if (m_onReset != null)
		{
			m_onReset(m_selfElement);
		}
	}
	/// <summary>
	/// Clears this element and then each earlier one through m_prev, stopping at an element with no
	/// previous one.
	/// </summary>
	public void ResetRecursively()
	{
		Reset();
		if (m_prev != null)
		{
			m_prev.ResetRecursively();
		}
	}
	public bool IsFinal
	{
		get
		{
			return m_isFinalElement;
		}
	}
	private string GameStateName
	{
		get
		{
			return GS_DONE.Replace(GS_TEMPLATE_ROOT, Root.name).Replace(GS_TEMPLATE_NAME, name);
		}
	}
	public SequencePasswordElement Prev
	{
		get
		{
			return m_prev;
		}
	}
	public MouseResponder Responder
	{
		get
		{
			return m_selfElement;
		}
	}
	public virtual void Start()
	{
		// Start adds the ordering check to whatever delegate is already stored, then GetReady
		// subscribes the combined delegate.
		m_onSetRealtime += new System.Action<MouseResponder>((resp)=>
		{
			// A non-start element triggered before its predecessor is done raises OnError and
			// stays not done; the else branch covers the start element and a non-start element
			// whose predecessor is done.
			if (!m_isStartElement && !m_prev.Done)
			{
				if (m_onError != null)
				{
					m_onError(resp);
				}
			}
			else if (!m_isStartElement && m_prev.Done || m_isStartElement)
			{
				GameState.Set(GameStateName);
			}
		});
		// This is only logged; the handler above treats the element as a start element.
		if (m_isFinalElement && m_isStartElement)
		{
			LOG.LogError("Sequence password element marked as start and final simultaneously: " + name);
		}
		GetReady();
	}
	public void GetReady()
	{
		// An element already done is not subscribed, so further input on it changes nothing;
		// OnProgressRewind is called instead.
		if (!Done)
		{
			switch (m_event)
			{
				case SetEvent.Default:
					m_selfElement.onMouseClick += m_onSetRealtime;
				break;
				case SetEvent.OnMouseClisck:
					m_selfElement.onMouseClick += m_onSetRealtime;
				break;
				case SetEvent.OnMouseDown:
					m_selfElement.onMouseDown += m_onSetRealtime;
				break;
				case SetEvent.OnMouseEnter:
					m_selfElement.onMouseEnter += m_onSetRealtime;
				break;
				case SetEvent.OnMouseLeave:
					m_selfElement.onMouseLeave += m_onSetRealtime;
				break;
				case SetEvent.OnMouseMove:
					// Move events carry a position, so a two-argument wrapper is kept in
					// m_onMouseMoved so the setter can remove it later.
					m_onMouseMoved = new System.Action<MouseResponder, Vector2>((resp, vector)=>
					{
						m_onSetRealtime(resp);
					});
					m_selfElement.onMouseMoved += m_onMouseMoved;
				break;
				case SetEvent.OnMouseUp:
					m_selfElement.onMouseUp += m_onSetRealtime;
				break;
				case SetEvent.OnRightMouseClick:
					m_selfElement.onRightMouseClick += m_onSetRealtime;
				break;
				case SetEvent.OnRightMouseDown:
					m_selfElement.onRightMouseDown += m_onSetRealtime;
				break;
				case SetEvent.OnRightMouseUp:
					m_selfElement.onRightMouseUp += m_onSetRealtime;
				break;
			}
		}
		else
		{
			if (m_onProgressRewind != null)
			{
				m_onProgressRewind(m_selfElement);
			}
		}
	}
}
