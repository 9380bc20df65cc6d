/*
 * Ordered sequence puzzle. Each element is available once its Prev is done. Start caches the
 * element flagged IsFinal; if several are flagged, the last one wins. Once that element is done,
 * DoUpdate invokes OnFinish, records a GameState key built from the Root and object names, and
 * sets manualUpdate. Done reports whether that key has been saved.
 */
using UnityEngine;
using System;

public class SequencePassword : MonoBehaviourEx
{
	#region Game's state

	public static string GS_TEMPLATE_ROOT = "<root>";
	public static string GS_TEMPLATE_NAME = "<name>";

    public static string GS_PASSWORD_DONE = GS_TEMPLATE_ROOT + "_" + GS_TEMPLATE_NAME + "_pass_done";

    #endregion

    /// <summary>
    /// Fills the template; for example, Root "room" and object "safe" give "room_safe_pass_done".
    /// </summary>
    private string GameStateName
    {
        get
        {
            return GS_PASSWORD_DONE.Replace(GS_TEMPLATE_ROOT, Root.name).Replace(GS_TEMPLATE_NAME, name);
        }
    }

	[SerializeField]
	private SequencePasswordElement[] m_elements;

	/// <summary>
	/// Returns the first element in array order that is not done and whose Prev is null or done, or
	/// null once every element is done.
	/// </summary>
	public SequencePasswordElement Next
    {
        get
        {
            SequencePasswordElement next = null;
            foreach (var element in m_elements)
            {
                if (!element.Done)
                {
                    if (element.Prev == null || element.Prev.Done)
                    {
                        next = element;
                        break;
                    }
                }
            }

            return next;
        }
    }

	private SequencePasswordElement m_finalElement;
	private System.Action<SequencePassword> m_onFinish;

	public Action<SequencePassword> OnFinish
	{
		get
		{
			return m_onFinish;
		}
		set
		{
			m_onFinish = value;
		}
	}

	public virtual void Start()
	{
		foreach (SequencePasswordElement element in m_elements) {
			if (element.IsFinal) {
				m_finalElement = element;
			}
		}
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate (timeDelta);

		if (m_finalElement.Done)
		{
			// The state is saved only when a handler exists. With no OnFinish set, the puzzle is
			// not recorded as done.
			if (!GameState.Has(GameStateName) && m_onFinish != null)
			{
				m_onFinish(this);
                
                GameState.Set(GameStateName);

				manualUpdate = true;
			}
			else
			{
				// Runs when the state is already saved or no handler is set: the handler is
				// invoked if present, and nothing is saved.
				if (m_onFinish != null)
					m_onFinish(this);

				manualUpdate = true;
			}
		}
	}

	public bool Done
	{
		get
		{
			return GameState.Has(GameStateName);
		}
	}
}
