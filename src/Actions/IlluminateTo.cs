/*
 * Interpolates a material float from the value read when the action starts to the given value,
 * ending exactly on that value.
 */
using UnityEngine;

namespace Actions {
// Brings the target material's illumination ("_Shininess", 0 = none) to `value` over `duration`.
public class IlluminateTo : ActionInterval {
	private float m_end;
	private float m_start;

	public IlluminateTo() {
	}

	public bool InitWithDuration( float d, float value ) {
		m_end = value;
		return InitWithDuration(d);
	}

	public override void StartWithTarget( GameObject aTarget ) {
		base.StartWithTarget(aTarget);
		// Without a renderer and material, the start is not read and keeps its previous value, and
		// Update then returns without touching anything.
		if (aTarget.renderer != null && aTarget.renderer.material != null)
			m_start = aTarget.renderer.material.GetFloat("_Shininess");
	}

	public override void Update( float time ) {
		if (m_target.renderer == null || m_target.renderer.material == null)
			return;
		m_target.renderer.material.SetFloat("_Shininess", time >= 1.0f ? m_end : m_start + (m_end - m_start) * time);
	}

	protected void Copy( IlluminateTo action ) {
		base.Copy(action);
		// Only the end is copied, because the start is read again when the copy starts.
		action.m_end = m_end;
	}

	public static IlluminateTo Create( float duration, float value ) {
		IlluminateTo action = new IlluminateTo();
		action.InitWithDuration(duration, value);
		return action;
	}
}

}//namespace
