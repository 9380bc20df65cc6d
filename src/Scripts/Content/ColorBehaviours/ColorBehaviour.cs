/*
 * Tints a mesh by where it is in the world. Each update it samples a two-point colour gradient at
 * the object's position and combines the result with the material colour captured in Start, using
 * the chosen blending mode. Start caches the renderer, so it must run before DoUpdate. AddToObject
 * attaches an instance with its gradient and mode already set.
 */
using UnityEngine;
using System;

public class ColorBehaviour : MonoBehaviourEx {

	public enum BlendingMode {

		Add = 1,
		Dif = 2,

		Multiply = 3,

		Apply = 4 
	}

	[Serializable()]
	public class Gradient {

		[SerializeField()]
		private Color m_startColor = Color.white;

		[SerializeField()]
		private Color m_endColor = Color.black;

		[SerializeField()]
		private Vector2 m_startPoint = Vector2.zero;

		[SerializeField()]
		private Vector2 m_endPoint = new Vector2(1920,1080);

		public Gradient() {
		}

		public Gradient(Vector2 start, Vector2 end, Color startColor, Color endColor) {
			m_startPoint = start;
			m_endPoint = end;
			m_startColor = startColor;
			m_endColor = endColor;
		}

		/// <summary>
		/// Returns black unless the point lies within the start-to-end length of both endpoints.
		/// Inside that region the fraction is the point's distance from the start divided by the
		/// full length. For example, with start (0,0), end (1920,1080) and point (960,540), both
		/// distances are about 1101 of 2203, giving 0.5, so white to black yields grey with alpha
		/// 0.5.
		/// </summary>
		public virtual Color GetIntermediate(Vector2 point) {

			var res = Color.black;

			var fromStart = Vector2.Distance(m_startPoint,point);
			var fromEnd = Vector2.Distance(m_endPoint,point);

			if (fromEnd <= Distanse && fromStart <= Distanse) {
				
				var percent = fromStart / Distanse;
				percent = Mathf.Clamp(percent,0,1);

				res.r = GetIntermediateChanel(m_startColor.r,m_endColor.r,percent);
				res.g = GetIntermediateChanel(m_startColor.g,m_endColor.g,percent);
				res.b = GetIntermediateChanel(m_startColor.b,m_endColor.b,percent);
				res.a = GetIntermediateChanel(m_startColor.a,m_endColor.a,percent);
			}

			return res;
		}

		/// <summary>
		/// Linear interpolation of one channel: progress 0 gives from and progress 1 gives to.
		/// </summary>
		protected float GetIntermediateChanel(float from, float to, float progress) {

			float res = from + (to - from) * progress;

			return res;
		}


		protected float Distanse {
			get {
				return Vector2.Distance( m_startPoint, m_endPoint );
			}
		}

	}


	protected MeshRenderer m_renderer;

	[SerializeField()]
	private Color m_startColor = Color.white;

	[SerializeField()]
	private Gradient m_gradiend = new Gradient();

	[SerializeField()]
	private BlendingMode m_blending = BlendingMode.Multiply;

	private Color m_prevBlending = Color.white;

	public virtual void Start() {
		
		m_renderer = gameObject.GetComponent<MeshRenderer>();

		// The base colour is read once from the shared material, so each new tint replaces the
		// previous one rather than building on it.
		m_startColor = m_renderer.sharedMaterial.color;
	}

	public override void DoUpdate (float timeDelta) {
		base.DoUpdate (timeDelta);

		// The position converts to a Vector2, so depth is ignored when sampling.
		var blending = m_gradiend.GetIntermediate(gameObject.transform.position);
		Debug.Log(blending);

		// The material colour is written only when the sampled colour differs from the one sampled
		// in the previous update.
		if (blending != m_prevBlending) {

			switch (m_blending) {
			case ColorBehaviour.BlendingMode.Add:
				m_renderer.material.color = m_startColor + blending;
				break;

			case ColorBehaviour.BlendingMode.Dif:
				m_renderer.material.color = m_startColor - blending;
				break;

			case ColorBehaviour.BlendingMode.Multiply:
				m_renderer.material.color = m_startColor * blending;
				break;

			case ColorBehaviour.BlendingMode.Apply:
				m_renderer.material.color = blending;
				break;

			default:
				break;
			}
			
		}

		m_prevBlending = blending;
	}

	public static ColorBehaviour AddToObject(GameObject gO, Vector2 start, Vector2 end, Color startColor, Color endColor, BlendingMode blend = BlendingMode.Multiply) {

		var behaviour = gO.AddComponent<ColorBehaviour>();
		behaviour.m_gradiend = new Gradient(start,end,startColor,endColor);
		behaviour.m_blending = blend;

		return behaviour;
	}

}
