/*
 * Collects two different GameObjects through Add, then swaps their x and y positions while each
 * keeps its own z. Callers can hook each add, the start of a swap and its finish. Adds are ignored
 * while a swap is running, and both slots are cleared once it finishes so a new pair can be
 * collected.
 */
using System;
using UnityEngine;
public class PositionExchanger
{
	#region Private data
	private GameObject m_objectFirst;
	private GameObject m_objectSecond;

	private Action<GameObject> m_onAdd;

	private float m_timeToExchanging = 1.0f;
	private float m_timeToStartExchanging;

	private Action<GameObject, GameObject> m_onStartExchange;
	private Action<GameObject, GameObject> m_onFinishExchange;

	/// <summary>
	/// Set while a swap runs; Add does nothing then.
	/// </summary>
	private bool m_inAction;
	#endregion
	public void Add (GameObject obj)
	{
		if(!m_inAction)
		{
			// OnAdd runs before the object is stored and only while the pair is incomplete, so it
			// also runs for a repeated first object.
			if(m_onAdd!=null && !ReadyToExchange)
			{
				m_onAdd(obj);
			}
			if(m_objectFirst == null)
			{
				m_objectFirst = obj;
			}
			else if (m_objectSecond ==null && m_objectFirst !=obj)
			{
				m_objectSecond = obj;
			}
			//If we get both objects we start their exchanging
			if(ReadyToExchange)
			{
				m_inAction = true;
				Exchange();
			}
		}

	
	}
	public Action<GameObject> OnAdd
	{
		get
		{
			return m_onAdd;
		}
		set
		{
			m_onAdd = value;
		}
	}
	
	public Action<GameObject, GameObject> OnFinishExchange
	{
		get
		{
			return m_onFinishExchange;
		}
		set
		{
			m_onFinishExchange = value;
		}
	}
	public Action<GameObject, GameObject> OnStartExchange
	{
		get
		{
			return m_onStartExchange;
		}
		set
		{
			m_onStartExchange = value;
		}
	}

	private bool ReadyToExchange
	{
		get
		{
			return m_objectFirst!=null && m_objectSecond !=null;
		}
	}

	public float TimeOfExchange
	{
		get
		{
			return m_timeToExchanging;
		}
		set
		{
			m_timeToExchanging = value;
		}
	}
	public float ExchangeDelay
	{
		get
		{
			return m_timeToStartExchanging;
		}
		set
		{
			m_timeToStartExchanging = value;
		}
	}

	private void Exchange()
	{

		if(m_onStartExchange !=null)
		{
			m_onStartExchange(m_objectFirst, m_objectSecond);
		}
		bool onFinishReady=false;
		// For example, with first at (1,2,5) and second at (3,4,7), first moves to (3,4,5) and
		// second to (1,2,7).
		Vector3 position1= new Vector3(m_objectFirst.transform.position.x, m_objectFirst.transform.position.y, m_objectSecond.transform.position.z);
		Vector3 position2= new Vector3(m_objectSecond.transform.position.x, m_objectSecond.transform.position.y, m_objectFirst.transform.position.z);
		var changer1 = m_objectFirst.AddComponent<PositionChanger>();
		var changer2 = m_objectSecond.AddComponent<PositionChanger>();
		// A zero time still goes through the changers; only a negative time moves both objects at
		// once.
		if(m_timeToExchanging>=0.0f)
		{
			changer1.Change(
				position2,
				m_timeToStartExchanging, 
				m_timeToExchanging, 
				ChangeType.StartToEnd 
				).onFinish = delegate { RunFinishAction(ref onFinishReady); };
			changer2.Change(
				position1,
				m_timeToStartExchanging, 
				m_timeToExchanging, 
				ChangeType.StartToEnd 
				).onFinish = delegate { RunFinishAction(ref onFinishReady); };
		}
		else
		{
			changer1.transform.position = position2;
			changer2.transform.position = position1;
			onFinishReady = true;
			RunFinishAction(ref onFinishReady);
		}
	}

	/// <summary>
	/// Both changers share the captured onFinishReady. The first finish only sets it to true; the
	/// second runs OnFinishExchange and clears the pair.
	/// </summary>
	private void RunFinishAction(ref bool onFinishReady)
	{
		if(onFinishReady)
		{
			if(m_onFinishExchange != null)
			{
				m_onFinishExchange(m_objectFirst, m_objectSecond);
			}
			m_objectFirst = null;
			m_objectSecond = null;
		}
		else
		{
			onFinishReady= true;
		}
		m_inAction=false;
	}

	public bool HaveFirstObject
	{
		get
		{
			return m_objectFirst != null;
		}
	}
}
