/*
 * Builds a toggleable zone from an entry trigger, an optional exit trigger and a list of sprites.
 * It starts open, with its state in m_open, m_enabled and m_activated. Clicking the entry trigger
 * calls Open and clicking the exit trigger calls Close; each swaps which trigger takes clicks,
 * shows or hides the sprites, updates panel highlights and raises the callbacks. Completed find
 * tasks remove sprites through RemoveObjFromList and RemoveObjFromInversedList, so later toggles
 * skip them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HiddenObjectActiveZone
{
	List<Sprite> m_objects;
	/// <summary>
	/// Sprites whose highlight flag is the reverse of m_objects' on every toggle; null until
	/// SetInversedObjects is called.
	/// </summary>
	List<Sprite> m_inversedObjects;
	
	GameElement m_triggerIn;
	/// <summary>
	/// Clone of the entry trigger with a zoom cursor; the activated and enabled setters show or
	/// hide it.
	/// </summary>
	GameElement m_inTipHolder;
	
	GameElement m_triggerOut;

	bool m_enabled = true;
	bool m_activated = true;
	/// <summary>
	/// The zone starts open, so the first Close call has an effect and a first Open call returns at
	/// once.
	/// </summary>
	bool m_open = true;
	
	public Action onOpen;
	public Action onClose;
	public Action<bool> onToggle;
	
	public string SoundOpen = string.Empty;
	public string SoundClose = string.Empty;
	
	public HiddenObjectActiveZone(GameElement triggerIn, GameElement triggerOut, List<Sprite> objects)
	{
		m_triggerIn = triggerIn;
		m_triggerOut = triggerOut;

		// The clone's local z is lowered by 1 so it is placed apart from the entry trigger it
		// copies.
		m_inTipHolder = m_triggerIn.CloneElement();
		Vector3 pos = m_inTipHolder.transform.localPosition;
		pos.z -= 1;
		m_inTipHolder.transform.localPosition = pos;
		m_inTipHolder.cursor = Cursor.Type.Zoom;
		m_inTipHolder.name = m_triggerIn.name + "_tip";		
		
		// A copy, so removals by RemoveObjFromList leave the caller's list unchanged.
		m_objects = new List<Sprite>(objects);
		
		if (m_triggerIn != null)
		{
			m_triggerIn.cursor = Cursor.Type.HandAnimated;
			
			m_triggerIn.onMouseClick += new Action<MouseResponder>(Open);			
		}
		
		if (m_triggerOut != null)
		{
			m_triggerOut.cursor = Cursor.Type.HandAnimated;
			
			m_triggerOut.onMouseClick += new Action<MouseResponder>(Close);	
		}
		
		foreach (Sprite spr in m_objects)
		{
			// Gives each sprite's HOItem a back-reference to this zone; sprites without one are
			// skipped.
			HOItem hoi = spr.gameObject.GetComponent<HOItem>();
			if (hoi != null) 
			{
				hoi.zone = this;
			}
		}
	}

	void EnableSparkle()
	{
		if (m_triggerIn != null && m_triggerIn.userInfo.ContainsKey("sparkle"))
		{
			GameObject sparkle = m_triggerIn.userInfo["sparkle"] as GameObject;
			sparkle.SetActive(open == false);
		}
	}

	void DisableSparkle()
	{
		if (m_triggerIn != null && m_triggerIn.userInfo.ContainsKey("sparkle"))
		{
			GameObject sparkle = m_triggerIn.userInfo["sparkle"] as GameObject;
			sparkle.SetActive(false);
		}
	}
	
	public void Open(MouseResponder trigger = null)
	{
		// Repeated calls do nothing, and nothing opens while the zone is disabled or deactivated.
		if (!m_enabled || !m_activated || m_open)
			return;
		m_open = true;

		foreach (Sprite spr in m_objects)
		{
			spr.Show ();
			spr.ignoreMouse = false;
		}
		
		if (m_triggerOut != null)
		{
			m_triggerOut.ignoreMouse = false;
		
			if (m_triggerOut.renderer != null)
				m_triggerOut.renderer.enabled = true;
		}
		if (m_triggerIn != null)
			m_triggerIn.Hide ();
	
		// A sound plays only for a click, which passes its responder; calls with null stay silent.
		if (SoundOpen != string.Empty && trigger != null)
		{
			trigger.transform.root.GetComponent<Screen>().PlaySound(SoundOpen);
		}

		// Opening passes false for the enclosed sprites and true for the inversed ones; Close
		// passes the reverse.
		foreach (Sprite o in m_objects)
			HiddenObjectPanel.HighlightAZEnclosedItem(o.name, false);
		
		if (m_inversedObjects != null)
		foreach (Sprite o in m_inversedObjects)
			HiddenObjectPanel.HighlightAZEnclosedItem(o.name, true);
		
		if (onOpen != null)
			onOpen();
		if (onToggle != null)
			onToggle(true);
	}
	
	public void Close(MouseResponder trigger = null)
	{
		if (!m_enabled || !m_activated || !m_open)
			return;
		m_open = false;
		
		foreach (Sprite spr in m_objects)
		{
			spr.Hide ();
			spr.ignoreMouse = true;
		}
		
		if (m_triggerOut != null)
		{
			m_triggerOut.ignoreMouse = true;
			if (m_triggerOut.renderer != null)
				m_triggerOut.renderer.enabled = false;
		}
		
		if (m_triggerIn != null)
			m_triggerIn.Show ();
		
		if (SoundClose != string.Empty && trigger != null)
		{
			trigger.transform.root.GetComponent<Screen>().PlaySound(SoundClose);
		}
		
		foreach (Sprite o in m_objects)
			HiddenObjectPanel.HighlightAZEnclosedItem(o.name, true);
		
		if (m_inversedObjects != null)
		foreach (Sprite o in m_inversedObjects)
			HiddenObjectPanel.HighlightAZEnclosedItem(o.name, false);
		
		if (onClose != null)
			onClose();
		if (onToggle != null)
			onToggle(false);
	}
	
	public void RemoveObjFromList(Task task)
	{
		// Tasks of other types, or with no reference, leave the list unchanged.
		FindObjectTask ft = task as FindObjectTask;
			
		if (ft != null && ft.reference != null)
		{
			Sprite spr = ft.reference.GetComponent<Sprite>();
			
			if (spr != null)
				m_objects.Remove( spr );
		}
	}
	
	public bool activated
	{
		get { return m_activated; }
		set 
		{ 
			m_activated = value;
			
			// While deactivated, neither trigger takes clicks; on reactivation only the trigger
			// matching the state does, e.g. the exit trigger while open.
			if (!m_activated)
			{
				m_triggerIn.ignoreMouse = true;
				if (m_triggerOut != null)
					m_triggerOut.ignoreMouse = true;
				m_inTipHolder.Show();
			}
			else
			{
				m_triggerIn.ignoreMouse = m_open;
				if (m_triggerOut != null)
					m_triggerOut.ignoreMouse = !m_open;
				m_inTipHolder.Hide();
			}
		}
	}
	public void Activate()
	{
		activated = true;
	}
	public void Deactivate()
	{
		activated = false;
	}

	public bool enabled
	{
		get { return m_enabled; }
		set 
		{ 
			// Close must run before m_enabled becomes false, because Close returns early on a
			// disabled zone.
			if (!value)
			{
				Close(null);
				activated = false;
			}
			
			// Disabling ends hidden: activated = false shows the tip holder and this branch hides
			// it again.
			m_enabled = value;

			if (!m_enabled)
			{
				m_triggerIn.Hide();
				if (m_triggerOut != null)
					m_triggerOut.ignoreMouse = true;				
				m_inTipHolder.Hide();
			}
			else
			{
				m_triggerIn.Show();
				m_triggerIn.ignoreMouse = m_open;
				if (m_triggerOut != null)
					m_triggerOut.ignoreMouse = !m_open;
				m_inTipHolder.Show();
			}
		}
	}
	public void Enable()
	{
		enabled = true;
	}
	public void Disable()
	{
		enabled = false;
	}

	public bool open{get{return m_open;}}

	public GameElement triggerIn
	{
		get
		{
			return m_triggerIn;
		}
	}

	public GameElement tipInHolder
	{
		get
		{
			return m_inTipHolder;
		}
	}
			
	public void SetInversedObjects(List<Sprite> objs)
	{
		m_inversedObjects = objs;
		
		foreach (Sprite spr in m_inversedObjects)
		{
			// Each inversed sprite must carry a FindObjectTask under "fo_task"; its completion
			// removes the sprite from this list.
			FindObjectTask ft = spr.userInfo["fo_task"] as FindObjectTask;
			ft.onComplete += new Action<Task>(RemoveObjFromInversedList);
		}
			
	}
	
	public void RemoveObjFromInversedList(Task task)
	{
		// A task can complete before SetInversedObjects runs, so a null list is skipped.
		if(m_inversedObjects == null)
			return;
		
		FindObjectTask ft = task as FindObjectTask;
		
		if (ft != null && ft.reference != null)
		{
			Sprite spr = ft.reference.GetComponent<Sprite>();
			
			if (spr != null)
				m_inversedObjects.Remove( spr );
		}
	}

}
