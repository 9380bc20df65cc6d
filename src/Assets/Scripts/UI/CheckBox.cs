using UnityEngine;

using System;

/// <summary>
/// A button that turns its Value on and off when clicked, then raises onChange. The check mark sprite
/// (check) is shown while Value is true. Setting Value from code raises nothing.
/// </summary>
public class CheckBox : Button
{
	[SerializeField]
	private Sprite m_check;

	[SerializeField]
	private bool m_value = false;

	protected Action<CheckBox> m_onChange;

	public override void Start()
	{
		base.Start();
		ShowCheck();
	}

	public bool Value
	{
		get { return m_value; }
		set
		{
			m_value = value;
			ShowCheck();
		}
	}

	public Sprite check
	{
		get { return m_check; }
	}

	public Action<CheckBox> onChange
	{
		get { return m_onChange; }
		set { m_onChange = value; }
	}

	public override void LeftMouseClick(Vector2 mp)
	{
		if (m_enabled) {
			Value = !m_value;
			base.LeftMouseClick(mp);
			if (m_onChange != null) {
				m_onChange(this);
			}
		}
	}

	private void ShowCheck()
	{
		if (m_check != null) {
			m_check.visible = m_value;
			// the mark lies on the box: the box takes the clicks
			m_check.ignoreMouse = true;
		}
	}
}
