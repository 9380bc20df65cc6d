/*
 * Composable actions that drive a target GameObject. Action holds the target, SingleAction adds a
 * duration, Speed scales the time step it passes to a wrapped ActionInterval, and ActionEase
 * forwards start, stop and update to a wrapped ActionInterval of equal duration. Clone builds a
 * fresh instance of the runtime type, then each Copy overload copies its base fields first and its
 * own after.
 */
using UnityEngine;
using System;

namespace Actions {
public class Action {
	protected GameObject m_target;
	public Action() {
	}
	
	public GameObject target {
		get {return m_target;}
		set {m_target = value;}
	}
	
	public virtual bool isDone {get {return true;}}
	
	public virtual void Stop() {
		m_target = null;
	}
	
	public virtual void StartWithTarget( GameObject aTarget  ) {
       m_target = aTarget;
    }
	
	public virtual void Update( float time ) {
    }
	
	public virtual void Step( float dt ) {
		//do nothing
	}
	
	protected void Copy( Action action ) {
    	action.target = target;
	}
	
	public Action Clone()
	{
		System.Type type = GetType();

		// Needs a public parameterless constructor on the runtime type.
		object action = System.Activator.CreateInstance(type);
		// Only an overload taking exactly the runtime type matches, so each subclass must declare
		// its own protected Copy(ThatType); otherwise copyMethod is null and Invoke fails.
		System.Reflection.MethodInfo copyMethod = type.GetMethod("Copy", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new Type[] { type }, null);
		copyMethod.Invoke(this, new object[] { action });
		return (Action)action;
	}
}

public class SingleAction : Action {
	protected float m_duration;
	
	public SingleAction() {
	
	}
	
	public float duration {
		get {return m_duration;}
		set {m_duration = value;}
	}
	
	public virtual SingleAction Reverse()
	{
		Debug.Log("implement me.");
		return null;
	}
	
	protected void Copy( SingleAction action ) {
	    base.Copy (action);
		action.duration = duration;
	}
}

public class Speed : Action {
	protected ActionInterval m_innerAction;

	public Speed() {
	}
	
	public float speed {get;set;}
	
	/// <summary>
	/// Delegates to the wrapped action, so InitWithAction must run before this is read.
	/// </summary>
	public override bool isDone {get {return m_innerAction.isDone;}}
	
	public bool InitWithAction(ActionInterval action, float rate) {
        m_innerAction = action;
        speed = rate;
        
        return true;
    }
	
	public override void StartWithTarget( GameObject aTarget  ) {
		base.StartWithTarget(aTarget);
		m_innerAction.StartWithTarget(aTarget);
    }

	
	public override void Stop() {      
		// The inner action is stopped before base.Stop clears the shared target.
		m_innerAction.Stop();
       
		base.Stop();
    }
	
	public override void Step( float dt ) {
	    // With speed 2 and dt 0.016, the inner action steps 0.032.
	    m_innerAction.Step(dt * speed);
    }
	
	public virtual Speed Reverse() {
		return Create(m_innerAction.Reverse() as ActionInterval, speed);
	}
	
	protected void Copy( Speed action ) {
	    base.Copy (action);
	    // The inner action is cloned, so the copy does not share state with this one.
	    action.InitWithAction(m_innerAction.Clone() as ActionInterval, speed);
	}
	
	public static Speed Create( ActionInterval action, float rate ) {
	    Speed sp = new Speed();
	    sp.InitWithAction(action, rate);
	    
	    return sp;
	}
}

public class ActionEase : ActionInterval {
	protected ActionInterval m_other;

	public ActionEase() {
	}
	
	public bool InitWithAction(ActionInterval action) {
        // Takes the inner action's duration, and m_other is set only if InitWithDuration succeeds.
        if (InitWithDuration(action.duration))
		{
			m_other = action;
       
			return true;
		}
      
		return false;
    }
	
	public override void StartWithTarget( GameObject aTarget  ) {
		base.StartWithTarget( aTarget );
       
		m_other.StartWithTarget( m_target );
    }
	
	public override void Stop() {
	    m_other.Stop();
       
		base.Stop();
    }
	
	public override void Update( float time ) {
       m_other.Update( time );
    }

	public override SingleAction Reverse() {
		return ActionEase.Create( (ActionInterval)m_other.Reverse() );
    }
	
	public static ActionEase Create( ActionInterval action ) {
        ActionEase ease = new ActionEase();
        // The success flag is dropped, so a failed init leaves m_other null.
        ease.InitWithAction( action );
        
        return ease;
    }
	
	protected void Copy( ActionEase action ) {
	    base.Copy (action);
        action.InitWithAction( m_other.Clone() as ActionInterval );
	}
}

}//namespace
