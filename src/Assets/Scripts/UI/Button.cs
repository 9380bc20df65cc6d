using UnityEngine;

using System;

/// <summary>
/// A sprite that is clicked. When its texture has several frames they show its state: 0 normal,
/// 1 mouse over, 2 pressed, 3 disabled. A disabled button takes no clicks and raises onDisabledClick
/// instead. Its sounds play on mouse enter and on click.
/// </summary>
public class Button : Sprite
{
	[SerializeField]
	protected bool m_enabled = true;

	[SerializeField]
	private string m_mouseEnterSound;

	[SerializeField]
	private string m_mouseClickSound;

	protected Action<MouseResponder> m_onDisabledClick;

	public static Button Create(string name, Shader shader, Texture texture)
	{
		GameObject go = new GameObject(name);
		Button button = go.AddComponent<Button>();
		button.Init(shader, texture);
		return button;
	}

	/// <summary>
	/// A new button of the given size (one frame), centred on its position.
	/// </summary>
	public static Button Create(string name, Shader shader, Texture texture, Vector2 size)
	{
		Button button = Create(name, shader, texture);
		button.size = size;
		button.HotSpotToCenter();
		return button;
	}

	public void Enable()
	{
		m_enabled = true;
	}

	public void Disable()
	{
		m_enabled = false;
	}

	/// <summary>
	/// Whether the button takes clicks: the state Enable and Disable set (callers mix both).
	/// </summary>
	public new bool enabled
	{
		get { return m_enabled; }
		set { m_enabled = value; }
	}

	public Action<MouseResponder> onDisabledClick
	{
		get { return m_onDisabledClick; }
		set { m_onDisabledClick = value; }
	}

	public string MouseEnterSound
	{
		get { return m_mouseEnterSound; }
		set { m_mouseEnterSound = value; }
	}

	public string MouseClickSound
	{
		get { return m_mouseClickSound; }
		set { m_mouseClickSound = value; }
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
		if (framesCount > 1) {
			if (!m_enabled) {
				frame = 3;
			} else if (m_mouseDown) {
				frame = 2;
			} else if (m_mouseOver) {
				frame = 1;
			} else {
				frame = 0;
			}
		}
	}

	public override void MouseEntered(Vector2 mp)
	{
		base.MouseEntered(mp);
		if (m_enabled && !string.IsNullOrEmpty(m_mouseEnterSound)) {
			AudioSystem.PlaySound(m_mouseEnterSound);
		}
	}

	public override void LeftMouseDown(Vector2 mp)
	{
		if (m_enabled) {
			base.LeftMouseDown(mp);
		}
	}

	public override void LeftMouseUp(Vector2 mp)
	{
		if (m_enabled) {
			base.LeftMouseUp(mp);
		} else if (!m_ignoreMouse && !m_frozen && m_onDisabledClick != null) {
			m_onDisabledClick(this);
		}
	}

	public override void LeftMouseClick(Vector2 mp)
	{
		if (m_enabled) {
			if (!string.IsNullOrEmpty(m_mouseClickSound)) {
				AudioSystem.PlaySound(m_mouseClickSound);
			}
			base.LeftMouseClick(mp);
		}
	}
}
