using UnityEngine;

using System;

/// <summary>
/// A mouse cursor: a (mostly animated) sprite that App keeps at the mouse position. It never takes the
/// mouse itself. systemRepresentation is the handle of the matching system cursor, when there is one.
/// </summary>
public class Cursor : Sprite
{
	/// <summary>
	/// The cursors App knows (App.PushCursor / OverrideCursor); None shows no cursor.
	/// </summary>
	public enum Type
	{
		None,
		Default,
		Hand,
		HandAnimated,
		Zoom,
		MoveLeft,
		MoveRight,
		MoveUp,
		MoveDown,
		MoveLeftUp,
		MoveRightUp,
		MoveLeftDown,
		MoveRightDown,
		PunishIn,
		PunishOut,
		Slingshot
	}

	// Loc_10 scenes name the cursor of a pit without the enum
	public const Type MoveDown = Type.MoveDown;

	private IntPtr m_systemRepresentation = IntPtr.Zero;

	public override void Awake()
	{
		m_ignoreMouse = true;
		m_omitColliderAutoCreation = true;
		base.Awake();
	}

	public IntPtr systemRepresentation
	{
		get { return m_systemRepresentation; }
		set { m_systemRepresentation = value; }
	}
}
