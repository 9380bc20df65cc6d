/*
 * On Start, stores a weak reference to the parent object's GameElement, if it has one, as this
 * element's parent.
 */
using UnityEngine;
using System;

public class JournalPage : GameElement
{
    private void Start()
    {
        Transform tr = transform.parent;
        if (tr != null)
        {
            GameElement ge = tr.GetComponent<GameElement>();
            if (ge != null)
	            m_parent = new System.WeakReference(ge);
        }
    }
}
