using UnityEngine;

using System;
using System.Collections.Generic;

/// <summary>
/// An object that takes the mouse. App finds the responder under the mouse (its collider, unless it ignores
/// the mouse or its HitTest refuses) and calls MouseEntered/MouseLeft/MouseMoved and the button methods;
/// the responder raises its events. A click is a button press and release on the same responder.
/// While the mouse is over it, the responder's cursor is on App's cursor stack.
/// </summary>
public class MouseResponder : MonoBehaviourEx
{
	[SerializeField]
	protected bool m_ignoreMouse = false;

	public Cursor.Type m_cursor = Cursor.Type.Default;

	protected bool m_mouseOver = false;
	protected bool m_mouseDown = false;
	protected bool m_rightMouseDown = false;
	private bool m_cursorPushed = false;

	private Dictionary<string, object> m_userInfo;

	protected Action<MouseResponder> m_onMouseEnter;
	protected Action<MouseResponder> m_onMouseLeave;
	protected System.Action<MouseResponder, Vector2> m_onMouseMoved;
	protected Action<MouseResponder> m_onLeftMouseDown;
	protected Action<MouseResponder> m_onLeftMouseUp;
	protected Action<MouseResponder> m_onLeftMouseClick;
	protected Action<MouseResponder> m_onRightMouseDown;
	protected Action<MouseResponder> m_onRightMouseUp;
	protected Action<MouseResponder> m_onRightMouseClick;

	#region Events

	public Action<MouseResponder> onMouseEnter
	{
		get { return m_onMouseEnter; }
		set { m_onMouseEnter = value; }
	}

	public Action<MouseResponder> onMouseLeave
	{
		get { return m_onMouseLeave; }
		set { m_onMouseLeave = value; }
	}

	public System.Action<MouseResponder, Vector2> onMouseMoved
	{
		get { return m_onMouseMoved; }
		set { m_onMouseMoved = value; }
	}

	public Action<MouseResponder> onMouseDown
	{
		get { return m_onLeftMouseDown; }
		set { m_onLeftMouseDown = value; }
	}

	public Action<MouseResponder> onMouseUp
	{
		get { return m_onLeftMouseUp; }
		set { m_onLeftMouseUp = value; }
	}

	public Action<MouseResponder> onMouseClick
	{
		get { return m_onLeftMouseClick; }
		set { m_onLeftMouseClick = value; }
	}

	public Action<MouseResponder> onRightMouseDown
	{
		get { return m_onRightMouseDown; }
		set { m_onRightMouseDown = value; }
	}

	public Action<MouseResponder> onRightMouseUp
	{
		get { return m_onRightMouseUp; }
		set { m_onRightMouseUp = value; }
	}

	public Action<MouseResponder> onRightMouseClick
	{
		get { return m_onRightMouseClick; }
		set { m_onRightMouseClick = value; }
	}

	#endregion

	#region Properties

	public bool ignoreMouse
	{
		get { return m_ignoreMouse; }
		set { m_ignoreMouse = value; }
	}

	/// <summary>
	/// Cursor shown while the mouse is over this responder.
	/// </summary>
	public Cursor.Type cursor
	{
		get { return m_cursor; }
		set { m_cursor = value; }
	}

	public bool mouseOver
	{
		get { return m_mouseOver; }
	}

	/// <summary>
	/// Free values attached to this responder by the game code.
	/// </summary>
	public Dictionary<string, object> userInfo
	{
		get
		{
			if (m_userInfo == null) {
				m_userInfo = new Dictionary<string, object>();
			}
			return m_userInfo;
		}
	}

	#endregion

	/// <summary>
	/// True when this responder takes the mouse at the hit point (not when the screen over its own covers it).
	/// </summary>
	public virtual bool HitTest(RaycastHit hit)
	{
		return !covered;
	}

	private bool takesMouse
	{
		get { return !m_ignoreMouse && !covered; }
	}

	// Frozen (Freeze stops its time) under a screen pushed over its own; a screen pushed inside its own (the labyrinth's
	// stages and lock-crack, children of its main scene) leaves its own screen's zones free to take the mouse.
	private bool covered
	{
		get
		{
			if (!m_frozen) {
				return false;
			}
			Screen top = App.screenStack.Top();
			Screen own = GetComponentInParent<Screen>();
			return top == null || own == null || top == own || !top.transform.IsChildOf(own.transform);
		}
	}

	#region Mouse messages (sent by App)

	public virtual void MouseEntered(Vector2 mp)
	{
		m_mouseOver = true;
		App.PushCursor(m_cursor);
		m_cursorPushed = true;
		if (m_onMouseEnter != null) {
			m_onMouseEnter(this);
		}
	}

	public virtual void MouseLeft(Vector2 mp)
	{
		m_mouseOver = false;
		m_mouseDown = false;
		m_rightMouseDown = false;
		if (m_cursorPushed) {
			m_cursorPushed = false;
			App.PopCursor();
		}
		if (m_onMouseLeave != null) {
			m_onMouseLeave(this);
		}
	}

	public virtual void MouseMoved(Vector2 mp)
	{
		if (takesMouse && m_onMouseMoved != null) {
			m_onMouseMoved(this, mp);
		}
	}

	public virtual void LeftMouseDown(Vector2 mp)
	{
		if (!takesMouse) {
			return;
		}
		m_mouseDown = true;
		if (m_onLeftMouseDown != null) {
			m_onLeftMouseDown(this);
		}
	}

	public virtual void LeftMouseUp(Vector2 mp)
	{
		bool pressed = m_mouseDown;
		m_mouseDown = false;
		if (!takesMouse) {
			return;
		}
		if (m_onLeftMouseUp != null) {
			m_onLeftMouseUp(this);
		}
		if (pressed) {
			LeftMouseClick(mp);
		}
	}

	public virtual void LeftMouseClick(Vector2 mp)
	{
		if (m_onLeftMouseClick != null) {
			m_onLeftMouseClick(this);
		}
	}

	public virtual void RightMouseDown(Vector2 mp)
	{
		if (!takesMouse) {
			return;
		}
		m_rightMouseDown = true;
		if (m_onRightMouseDown != null) {
			m_onRightMouseDown(this);
		}
	}

	public virtual void RightMouseUp(Vector2 mp)
	{
		bool pressed = m_rightMouseDown;
		m_rightMouseDown = false;
		if (!takesMouse) {
			return;
		}
		if (m_onRightMouseUp != null) {
			m_onRightMouseUp(this);
		}
		if (pressed) {
			RightMouseClick(mp);
		}
	}

	public virtual void RightMouseClick(Vector2 mp)
	{
		if (m_onRightMouseClick != null) {
			m_onRightMouseClick(this);
		}
	}

	/// <summary>
	/// A two-finger zoom gesture starts on this responder.
	/// </summary>
	public virtual void BegamZoom()
	{
	}

	/// <summary>
	/// The zoom gesture on this responder goes on, by factor.
	/// </summary>
	public virtual void Zoom(float factor)
	{
	}

	#endregion

	/// <summary>
	/// Takes the object out of its parent (it keeps its place in the world).
	/// </summary>
	public virtual void Detach()
	{
		transform.parent = null;
	}
}
