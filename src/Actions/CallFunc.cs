/*
 * Wraps a delegate as an instant action so a Sequence can run code between timed steps;
 * ActionInstant calls Execute only once per start.
 */
using UnityEngine;

namespace Actions {
// Calls a function once, at once.
public class CallFunc : ActionInstant {
	private System.Action m_function;

	public CallFunc() {
	}

	protected override void Execute() {
		if (m_function != null)
			m_function();
	}

	protected void Copy( CallFunc action ) {
		base.Copy(action);
		action.m_function = m_function;
	}

	public static CallFunc Create( System.Action function ) {
		CallFunc action = new CallFunc();
		action.m_function = function;
		return action;
	}
}

}//namespace
