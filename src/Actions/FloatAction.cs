/*
 * Animates any instance member found by name through reflection, interpolating linearly and
 * landing exactly on `to` at the end.
 */
using UnityEngine;
using System.Reflection;

namespace Actions {
// Changes a named float property or field of an object from `from` to `to` over `duration`.
public class FloatAction : ActionInterval {
	private string m_name;
	private object m_object;
	private float m_from;
	private float m_to;

	public FloatAction() {
	}

	public bool InitWithDuration( float d, string name, object obj, float from, float to ) {
		m_name = name;
		m_object = obj;
		m_from = from;
		m_to = to;
		return InitWithDuration(d);
	}

	public override void Update( float time ) {
		float value = time >= 1.0f ? m_to : m_from + (m_to - m_from) * time;
		// The member is looked up again on every update, public or not, a property first and then
		// a field; if neither exists under that name, the step does nothing.
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		PropertyInfo property = m_object.GetType().GetProperty(m_name, flags);
		if (property != null) {
			// The value is boxed as a float, so the member has to take a float.
			property.SetValue(m_object, value, null);
			return;
		}
		FieldInfo field = m_object.GetType().GetField(m_name, flags);
		if (field != null)
			field.SetValue(m_object, value);
	}

	protected void Copy( FloatAction action ) {
		base.Copy(action);
		action.InitWithDuration(duration, m_name, m_object, m_from, m_to);
	}

	public static FloatAction Create( string name, object obj, float duration, float from, float to ) {
		FloatAction action = new FloatAction();
		action.InitWithDuration(duration, name, obj, from, to);
		return action;
	}
}

}//namespace
