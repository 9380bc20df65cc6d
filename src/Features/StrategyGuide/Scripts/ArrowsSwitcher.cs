/*
 * Turns clicks on the two buttons into steps of -1 and +1 over the index, wrapping at the ends
 * when cycled and ignoring the step otherwise; listeners learn of each change through onToggle.
 */
using UnityEngine;

/// <summary>
/// Pair of arrows that switch the current index over itemsCount items.
/// onToggle(oldIndex, newIndex) is called when an arrow changes the index.
/// </summary>
public class ArrowsSwitcher : GameElement
{
	[SerializeField]
	private Button m_buttonPrev = null;
	[SerializeField]
	private Button m_buttonNext = null;
	[SerializeField]
	private bool m_cycledScroll = false;

	private int m_currIndex = 0;
	private int m_itemsCount = 0;
	private bool m_visible = true;

	public System.Action<int, int> onToggle;

	public override void Awake()
	{
		base.Awake();
		m_buttonPrev.onMouseClick += responder => Toggle(-1);
		m_buttonNext.onMouseClick += responder => Toggle(1);
	}

	/// <summary>
	/// Setting the index directly neither checks the range nor calls onToggle.
	/// </summary>
	public int currIndex
	{
		get { return m_currIndex; }
		set { m_currIndex = value; }
	}

	public int itemsCount
	{
		get { return m_itemsCount; }
		set { m_itemsCount = value; }
	}

	public bool cycledScroll
	{
		get { return m_cycledScroll; }
		set { m_cycledScroll = value; }
	}

	public override bool visible
	{
		get { return m_visible; }
		set
		{
			// Only a real change updates both buttons and notifies listeners.
			if (m_visible != value) {
				m_visible = value;
				m_buttonPrev.visible = value;
				m_buttonNext.visible = value;
				if (onToggleVisible != null) {
					onToggleVisible(this);
				}
			}
		}
	}

	private void Toggle(int step)
	{
		if (m_itemsCount <= 1) {
			return;
		}
		int index = m_currIndex + step;
		// Adding itemsCount keeps the operand non-negative, since C# % keeps the sign: with 5
		// items, 0-1 gives 4%5=4 and 4+1 gives 10%5=0.
		if (m_cycledScroll) {
			index = (index + m_itemsCount) % m_itemsCount;
		} else if (index < 0 || index >= m_itemsCount) {
			return;
		}
		int oldIndex = m_currIndex;
		m_currIndex = index;
		if (onToggle != null) {
			onToggle(oldIndex, index);
		}
	}
}
