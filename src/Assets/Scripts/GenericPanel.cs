using UnityEngine;

/// <summary>
/// Base of the single-instance panels (inventory, minigame, hidden object panels).
/// Subclass assigns s_instance in its Awake. Hidden panel keeps updating, its elements are switched off.
/// </summary>
public class GenericPanel<T> : GameElement where T : GenericPanel<T>
{
	protected static T s_instance;

	private bool m_visible = true;

	public static T instance
	{
		get { return s_instance; }
	}

	public static new bool visible
	{
		get { return s_instance != null && s_instance.m_visible; }
		set
		{
			if (value) {
				Show();
			} else {
				Hide();
			}
		}
	}

	public static new void Show()
	{
		if (s_instance != null) {
			s_instance.ShowThis();
		}
	}

	public static new void Hide()
	{
		if (s_instance != null) {
			s_instance.HideThis();
		}
	}

	/// <summary>
	/// Shows the panel object and its elements.
	/// </summary>
	public virtual void ShowThis()
	{
		SetElementsVisible(true);
	}

	/// <summary>
	/// Hides the panel object and its elements.
	/// </summary>
	public virtual void HideThis()
	{
		SetElementsVisible(false);
	}

	private void SetElementsVisible(bool value)
	{
		m_visible = value;
		Renderer r = base.renderer;
		if (r != null) {
			r.enabled = value;
		}
		ignoreMouse = !value;
		foreach (Transform child in base.transform) {
			child.gameObject.SetActive(value);
		}
		if (onToggleVisible != null) {
			onToggleVisible(this);
		}
	}
}
