/*
 * Animates any public Vector3 property of an arbitrary object, found by name through reflection,
 * as a ChangeKey<Vector3> with Vector3.Lerp. Each Change overload binds the property first. If
 * binding fails, the component destroys itself and returns null, so callers must check the result
 * before chaining.
 */
using System.Collections.Generic;
using UnityEngine;

public class Vector3Changer : ChangeKey<Vector3> {
	
	private object m_object;
	private System.Reflection.MethodInfo m_getter;
	private System.Reflection.MethodInfo m_setter;
	protected override Vector3 Value {
		get {
			// Calls the bound getter on m_object and unboxes the result.
			return (Vector3)m_getter.Invoke(m_object, null);
		}
		set {
			m_setter.Invoke(m_object, new object[]{value});
		}
	}
	
	protected override Vector3 Interpolate(Vector3 v0, Vector3 v1, float amount) {
		return Vector3.Lerp(v0, v1, amount);
	}
	protected override ChangeKey<Vector3> GetPreviousKey() {
		return gameObject.GetComponent<Vector3Changer>();
	}

	public Vector3Changer Change(object obj, string propertyName, 
			Vector3 from, Vector3 to, float wait, float time, ChangeType type) {
		if (!BindPropety(obj, propertyName)) {
			DestroyImmediate(this, true);
			return null;
		}
		Initialize(from, to, wait, time, type);
		return this;
	}
	
	public Vector3Changer Change(object obj, string propertyName,Vector3 to, float wait, float time, ChangeType type) {
		if (!BindPropety(obj, propertyName)) {
			DestroyImmediate(this, true);
			return null;
		}
		Initialize(Value, to, wait, time, type);
		return this;
	}
	
	public Vector3Changer Change(object obj, string propertyName, 
			List<Vector3> keyValues, float wait, float time, ChangeType type) {
		if (!BindPropety(obj, propertyName)) {
			DestroyImmediate(this, true);
			return null;
		}
		Initialize(keyValues, wait, time, type);
		return this;
	}

	private bool BindPropety(object obj, string propertyName) {
		try {
			// An unknown property name or a null obj throws inside the try block; the exception is
			// logged and the method returns false.
			System.Reflection.PropertyInfo prop = obj.GetType().GetProperty(propertyName);
			m_getter = prop.GetGetMethod();
			m_setter = prop.GetSetMethod();
			m_object = obj;
		} catch (System.Exception ex) {
			UnityEngine.Debug.Log(ex.ToString());
			return false;
		}
		return true;
	}
}
