/*
 * A grid cell that passes its responder's mouse events on as events carrying the cell itself,
 * keeps at most one neighbour per direction, and fades its sprite out when taken and back in on
 * reset. IsActive follows the responder, which FadeOut hides at once and FadeIn shows, so a cell
 * stops counting as active as soon as its fade-out starts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SinglewayCell : MonoBehaviourEx {

	[Serializable]
	public class Index {
		public int m_x;
		public int m_y;

		public Index(int x, int y) {
			this.m_x = x;
			this.m_y = y;
		}

		public Index(Index source) {
			this.m_x = source.X;
			this.m_y = source.Y;
		}

		public int X {
			get { return this.m_x; }
		}

		public int Y {
			get { return this.m_y; }
		}
	}
	[SerializeField]
	Sprite m_selfSprite;
	[SerializeField]
	ActiveZone m_mainResponder;
	[SerializeField]
	Index m_index = new Index(0, 0);

	[SerializeField]
	string m_fadeOutSound = string.Empty;

	/// <summary>
	/// Opposite directions are negations of each other: Left -1 against Right 1, and Top 2 against
	/// Bottom -2.
	/// </summary>
	public enum BesideType {
		Left   = -1,
		Right  =  1,
		Top    =  2,
		Bottom = -2
	}

	/// <summary>
	/// Holds at most one neighbour per direction, and may hold null when no cell carries the
	/// neighbouring index.
	/// </summary>
	Dictionary<BesideType, SinglewayCell> m_besides = new Dictionary<BesideType, SinglewayCell>();

	public event System.Action<SinglewayCell> OnMouseClick;
	public event System.Action<SinglewayCell> OnMouseOver;
	public event Action<SinglewayCell> OnMouseOut;
	public event Action<SinglewayCell> OnMouseUp;
	public event Action<SinglewayCell> OnMouseDown;
	public event Action<SinglewayCell> OnFadeOutEnd;

	/// <summary>
	/// Each wrapper ignores the responder argument and passes this cell, so subscribers learn which
	/// cell was touched.
	/// </summary>
	public virtual void Awake() {
		m_mainResponder.onMouseClick += (resp) =>
		{
			if(OnMouseClick != null) OnMouseClick(this);
		};
		m_mainResponder.onMouseLeave += (resp) =>
		{
			if(OnMouseOut != null) OnMouseOut(this);
		};
		m_mainResponder.onMouseUp += (resp) =>
		{
			if(OnMouseUp != null) OnMouseUp(this);
		};
		m_mainResponder.onMouseDown += (resp) =>
		{
			if(OnMouseDown != null) OnMouseDown(this);
		};
		m_mainResponder.onMouseEnter += (resp) =>
		{
			if(OnMouseOver != null) OnMouseOver(this);
		};
	}

	public Index ID {
		get { return m_index; }
	}

	/// <summary>
	/// The first cell registered for a direction wins; a later call for the same direction returns
	/// false and changes nothing.
	/// </summary>
	public bool AddBeside(BesideType type, SinglewayCell element) {
		if(!m_besides.ContainsKey(type))
		{
			m_besides.Add(type, element);
			return true;
		}
		return false;
	}

	public bool HaveBesideAs(SinglewayCell test) {
		return m_besides.ContainsValue(test);
	}

	/// <summary>
	/// The responder is hidden before the fade, so the cell takes no further input; OnFadeOutEnd
	/// fires only after t seconds.
	/// </summary>
	public virtual void FadeOut(float t = 0.25f) {
		AudioSystem.PlaySoundMultiShot(m_fadeOutSound);
		m_mainResponder.Hide();
		m_selfSprite.RunAction(Actions.Sequence.Create(Actions.FadeOut.Create(t), Actions.CallFunc.Create(() => 
		{
			if(OnFadeOutEnd != null) OnFadeOutEnd(this);
		})));
	}

	public virtual void FadeIn(float t = 0.25f) {
		// A zero or negative t shows everything at once; otherwise the cell takes input again only
		// after the fade-in completes.
		if(t <= 0)
		{
			m_mainResponder.Show();
			m_selfSprite.opacity = 1;
			m_selfSprite.Show();
		}
		else
			m_selfSprite.RunAction(Actions.Sequence.Create(Actions.FadeIn.Create(t), Actions.CallFunc.Create(() => 
			{
				m_mainResponder.Show();
			})));
	}

	public virtual void Show() {
		FadeIn(0);
	}

	public bool IsActive {
		get { return m_mainResponder.visible; }
	}
	
	/// <summary>
	/// Brightens the sprite to 0.3 over 0.2 seconds; SnuffOut brings it back to 0 over the same
	/// time.
	/// </summary>
	public static void Illuminate(SinglewayCell c) {
		c.m_selfSprite.RunAction(Actions.IlluminateTo.Create(0.2f, 0.3f));
	}
	
	public static void SnuffOut(SinglewayCell c) {
		c.m_selfSprite.RunAction(Actions.IlluminateTo.Create(0.2f, 0f));
	}
}
