using UnityEngine;

/// <summary>
/// Stretches its object between two others, like a spring: UpdateSpring puts it half way between
/// them, turned along the line that joins them, and (if stretchable) scaled along its x axis to the
/// distance between them, in proportion to the distance it had when it was set up.
/// </summary>
public class Spring : MonoBehaviour {
	[SerializeField]
	GameObject m_start;
	[SerializeField]
	GameObject m_end;
	[SerializeField]
	bool m_isStretchable;

	float m_restLength;
	Vector3 m_restScale;

	public bool isStretchable {
		get { return m_isStretchable; }
		set { m_isStretchable = value; }
	}

	public static Spring AddSpring(GameObject spring, GameObject start, GameObject end) {
		Spring s = spring.AddComponent<Spring>();
		s.m_start = start;
		s.m_end = end;
		s.UpdateSpring();
		return s;
	}

	public void UpdateSpring() {
		Vector2 from = m_start.transform.position;
		Vector2 to = m_end.transform.position;
		float length = Vector2.Distance(from, to);
		if (m_restLength <= 0f) {
			m_restLength = length;
			m_restScale = transform.localScale;
		}
		Vector2 middle = (from + to) / 2f;
		transform.position = new Vector3(middle.x, middle.y, transform.position.z);
		Vector3 euler = transform.eulerAngles;
		euler.z = Mathf.Atan2(to.y - from.y, to.x - from.x) * Mathf.Rad2Deg;
		transform.eulerAngles = euler;
		if (m_isStretchable && m_restLength > 0f) {
			transform.localScale = new Vector3(m_restScale.x * length / m_restLength, m_restScale.y, m_restScale.z);
		}
	}
}
