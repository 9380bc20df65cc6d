using UnityEngine;

using System;

using Debug = UnityEngine.Debug;

/// <summary>
/// Clickable element that keeps a weak link to the nearest parent GameElement. Its position, angle
/// and scale accessors work in local transform space. Fades, rotations and moves each add a new
/// changer component to the game object.
/// </summary>
public class GameElement : MouseResponder
{
	[SerializeField]
	private bool m_ignoreParentOpacity;

	public virtual void Awake()
	{
		// The parent is held through a WeakReference, so a child never keeps its parent alive.
		// After the parent is collected, parentElement returns null.
		Transform parent = base.transform.parent;
		if (parent != null) {
			GameElement el = parent.GetComponent<GameElement>();
			if (el != null) {
				m_parent = new WeakReference(el);
			}
		}
	}

	public GameElement parentElement
	{
		get
		{
			// The transform parent is searched only when no link is cached, which is before Awake
			// or after Detach. Reparenting through the transform alone leaves the old link in
			// place.
			if (m_parent == null) {
				GameElement el = base.transform.parent != null ? base.transform.parent.GetComponent<GameElement>() : null;
				if (el != null) {
					m_parent = new WeakReference(el);
					return el;
				}
			}
			return m_parent != null ? m_parent.Target as GameElement : null;
		}
	}

	/// <summary>
	/// Attach the specified element to the specified game object.
	/// </summary>
	/// <param name="obj">Object.</param>
	public void AttachTo(GameObject obj)
	{
		base.transform.parent = obj.transform;
		// If obj has no GameElement, the previous parent link is kept.
		GameElement el = obj.GetComponent<GameElement>();
		if (el != null) {
			m_parent = new WeakReference(el);
		}
	}

	/// <summary>
	/// Attach the specified element to the specified game element.
	/// </summary>
	/// <param name="el">El.</param>
	public void AttachTo(GameElement el)
	{
		base.transform.parent = el.transform;
		m_parent = new WeakReference(el);
	}

	protected WeakReference m_parent;

	public override void Detach()
	{
		base.Detach();
		// Clearing the link makes parentElement look up the transform parent again.
		m_parent = null;
	}

	// Scene component at the root of the hierarchy
	public Scene scene
	{
		// Null when the root has no Scene. Activate(float) checks for this, but Activate() calls
		// it directly.
		get { return base.transform.root.GetComponent<Scene>(); }
	}

	public void Activate()
	{
		// An ActiveZone shows itself. Any other element only accepts the mouse again, and its
		// visibility is left unchanged.
		ActiveZone zone = this as ActiveZone;
		if (zone != null) {
			zone.Show();
		} else {
			ignoreMouse = false;
		}
		scene.RecalcTasksFlag();
	}

	public void Activate(float time)
	{
		// The flag is stored at once, before the delay. For an element named "door" the key is
		// "door_trigger_active".
		GameState.Set(name + "_trigger_active", true);
		Scene sc = scene;
		if (sc != null) {
			sc.RecalcTasksFlag();
			sc.AddTimer(time, (Timer a) => {
				ActiveZone zone = this as ActiveZone;
				if (zone != null) {
					zone.Show();
				} else {
					ignoreMouse = false;
				}
			});
		}
	}

	public System.Action<GameElement> onToggleVisible;

	public virtual bool visible
	{
		get
		{
			// With no renderer this reads false. Setting true then passes the change check on
			// every call, so onToggleVisible fires each time.
			if (renderer != null) {
				return renderer.enabled;
			}
			return false;
		}
		set
		{
			// Only a real change acts, so hiding twice does not raise onToggleVisible twice.
			if (visible != value) {
				if (renderer) {
					renderer.enabled = value;
				}
				ignoreMouse = !value;
				if (onToggleVisible != null) {
					onToggleVisible(this);
				}
			}
		}
	}

	// Object hide
	public void Hide()
	{
		this.visible = false;
	}

	// Object show
	public void Show()
	{
		this.visible = true;
	}

	// Object fader on
	public void FadeIn()
	{
		FadeIn(1f);
	}

	public virtual void FadeIn(float to)
	{
		GameObject go = base.gameObject;
		OpacityChanger oc = go.AddComponent<OpacityChanger>();
		// Always starts from 0, whatever the current opacity is.
		oc.Change(0f, to, 0f, 0.25f, ChangeType.StartToEnd);
	}

	// Object fader off
	public virtual void FadeOut()
	{
		GameObject go = base.gameObject;
		OpacityChanger oc = go.AddComponent<OpacityChanger>();
		// Starts from the current opacity, unlike FadeIn.
		oc.Change(this.opacity, 0f, 0f, 0.25f, ChangeType.StartToEnd);
	}

	public void FadeOutAndHide()
	{
		FadeOut();
		// Hide waits 0.5, which is longer than the 0.25 passed to the fade.
		AddTimer(0.5f, (Timer t) => Hide());
	}

	public void ShowAndFadeIn()
	{
		// The renderer is enabled first, so the rising opacity can be seen.
		Show();
		FadeIn();
	}

	// Rotate around z axis
	public void Rotate(float angleTo, float time)
	{
		GameObject go = base.gameObject;
		LocalRotationChanger rc = go.AddComponent<LocalRotationChanger>();
		rc.Change(angleTo, 0f, time, ChangeType.StartToEnd);
	}

	[SerializeField]
	private float m_opacity = 1.0f; // Current object unit opacity

	/// <summary>
	/// Opacity value is in range [0..1]
	/// </summary>
	public float opacity
	{
		get { return this.m_opacity; }
		// Out-of-range values are clamped: 1.3 becomes 1 and -0.2 becomes 0.
		set { this.m_opacity = Mathf.Clamp(value, 0f, 1f); }
	}

	public float z
	{
		get { return base.transform.localPosition.z; }
		set
		{
			Vector3 p = base.transform.localPosition;
			p.z = value;
			base.transform.localPosition = p;
		}
	}

	public virtual Vector2 pos
	{
		get { return base.transform.localPosition; }
		set { base.transform.localPosition = new Vector3(value.x, value.y, z); }
	}

	public float x
	{
		get { return base.transform.localPosition.x; }
		set { base.transform.localPosition = new Vector3(value, y, z); }
	}

	public float y
	{
		get { return base.transform.localPosition.y; }
		set { base.transform.localPosition = new Vector3(x, value, z); }
	}

	public virtual Vector2 globalPos
	{
		get { return base.transform.position; }
		set { base.transform.position = new Vector3(value.x, value.y, base.transform.position.z); }
	}

	public virtual float angle
	{
		// The angle is stored as a negated Euler z. Setting 30 stores -30, which Unity reads back
		// as 330, so this getter returns -330 and not 30.
		get { return -base.transform.localRotation.eulerAngles.z; }
		set { base.transform.localRotation = Quaternion.Euler(0, 0, -value); }
	}

	/// <summary>
	/// Except quaternions, Unity uses Euler angles to rotate objects. But quaternions return equivalent Euler angles,
	/// which are not necessarily the same. Thus angle property does not necessarily return the same angle
	/// which was set with angle property. That indeterminism breaks some game code. So this function should
	/// be used when neccessary. 
	/// </summary>
	public void NormalizeAngle()
	{
		if (angle < 0) {
			Quaternion q = base.transform.localRotation;
			q.z = -q.z;
			base.transform.localRotation = q;
		}
	}

	public Vector2 scale
	{
		get { return base.transform.localScale; }
		set { base.transform.localScale = new Vector3(value.x, value.y, base.transform.localScale.z); }
	}

	private Vector2? m_destination = null;
	public Vector2? destination {
		get {
			return m_destination;
		}
	}

	/// <summary>
	/// Moves element to specified point. z is not changed.  
	/// </summary>
	/// <param name="newPos">New position</param>
	/// <param name="time">time</param>
	public void MoveTo(Vector2 newPos, float time)
	{
		MoveTo(new Vector3(newPos.x, newPos.y, z), time);
	}

	/// <summary>
	/// Moves element to specified point and sets z.  
	/// </summary>
	/// <param name="newPos">New position</param>
	/// <param name="newZ">new Z</param>
	/// <param name="time">time</param>
	public void MoveTo(Vector2 newPos, float newZ, float time)
	{
		MoveTo(new Vector3(newPos.x, newPos.y, newZ), time);
	}

	/// <summary>
	/// Moves element to specified point and sets z and angle.  
	/// </summary>
	/// <param name="newPos">New position</param>
	/// <param name="newZ">new Z</param>
	/// <param name="newAngle">new angle</param>
	/// <param name="time">time</param>
	public void MoveTo(Vector2 newPos, float newZ, float newAngle, float time)
	{
		// z jumps straight to the new value. Only position and rotation are animated, and the
		// Animator removes itself when it ends.
		z = newZ;
		Animator ac = base.gameObject.AddComponent<Animator>();
		ac.SetKey(Animator.Trace.Position, 0f, pos);
		ac.SetKey(Animator.Trace.Position, time, newPos);
		ac.SetKey(Animator.Trace.Rotation, 0f, angle);
		ac.SetKey(Animator.Trace.Rotation, time, newAngle);
		ac.destroyOnEnd = true;
		ac.Play();
		// destination holds the target while the move runs. A later MoveTo reuses the pending
		// timer and sets its timeToFire, so only one clearing timer exists.
		m_destination = newPos;
		if (m_destinationRemoveTimer != null) {
			m_destinationRemoveTimer.timeToFire = time;
		} else {
			m_destinationRemoveTimer = AddTimer(time, delegate(Timer t) {
				m_destination = null;
				m_destinationRemoveTimer = null;
			});
		}
	}

	/// <summary>
	/// Moves element to specified point, z included.  
	/// </summary>
	/// <param name="newPos">New position</param>
	/// <param name="time">time</param>
	public void MoveTo(Vector3 newPos, float time)
	{
		GameObject go = base.gameObject;
		LocalPositionChanger pc = go.AddComponent<LocalPositionChanger>();
		pc.Change(newPos, 0f, time, ChangeType.StartToEnd);

		// The destination keeps x and y only, and z is dropped.
		m_destination = (Vector2)newPos;
		if (m_destinationRemoveTimer != null) {
			m_destinationRemoveTimer.timeToFire = time;
		} else {
			m_destinationRemoveTimer = AddTimer(time, delegate(Timer t) {
				m_destination = null;
				m_destinationRemoveTimer = null;
			});
		}
	}

	virtual public GameElement CloneElement()
	{ // virtual methods help to avoid using typecasts
		// The base returns null, so callers get a copy only from subclasses that override this.
		return null;
	}

	public override void WillDestroy()
	{
		// Mouse input is turned off before the base teardown runs.
		ignoreMouse = true;
		base.WillDestroy();
	}

	private Timer m_destinationRemoveTimer;
	private GameEventDispatcher m_eventDispatcher;

	public bool ignoreParentOpacity
	{
		get { return m_ignoreParentOpacity; }
		set { m_ignoreParentOpacity = value; }
	}

	virtual public void OnWillRenderObject()
	{
		Renderer r = base.renderer;
		if (r != null) {
			// Alpha is this opacity multiplied by each ancestor's opacity. The walk stops after
			// the first ancestor that ignores its parents, and that ancestor's factor is still
			// included. For example 0.5 × 0.8 gives 0.4. An element that ignores parent opacity
			// uses only its own value.
			float o = opacity;
			if (!m_ignoreParentOpacity) {
				GameElement parent = parentElement;
				for (; parent != null; parent = parent.parentElement) {
					o *= parent.opacity;
					if (parent.ignoreParentOpacity) {
						break;
					}
				}
			}
			Color c = r.sharedMaterial.color;
			c.a = o;
			// This writes to the shared material, so every renderer using that material gets this
			// alpha.
			r.sharedMaterial.color = c;
		}
	}

	public override void LeftMouseClick(Vector2 mp)
	{
		base.LeftMouseClick(mp);
	}

	public void RegisterEventHandler(GameEvent.Type type, GameEventHandler handler, int priority = 0)
	{
		// The dispatcher is created on first registration. Removing a handler before that does
		// nothing.
		if (m_eventDispatcher == null) {
			m_eventDispatcher = new GameEventDispatcher();
		}
		m_eventDispatcher.RegisterHandler(type, handler, priority);
	}

	public void RemoveEventHandler(GameEvent.Type type, GameEventHandler handler)
	{
		if (m_eventDispatcher != null) {
			m_eventDispatcher.RemoveHandler(type, handler);
		}
	}
}
