/*
 * Clickable note popup. Clicking it or its background plane makes it fly to the diary or
 * dressing-room button of the in-game panel, shrinking to nothing, and then removes it. s_current
 * holds the last awakened note and is cleared when it is closed. FlyToDiary runs at most once per
 * note because of m_isFlying. Hide and Show toggle the child renderers and record the previous
 * visibility in m_wasVisible.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupNote : GameContainer
{
	public enum NoteDestination { Diary = 1, DressingRoom }

	[SerializeField] private ColorPlane m_plane;
	[SerializeField] private Sprite m_selfSprite;
	[SerializeField] private Screen m_currentScene;

	[SerializeField]
	private NoteDestination m_destination = NoteDestination.Diary;

	public event Action OnFinishFly;

	private static PopupNote s_current = null;

	private bool m_isFlying = false;
	private bool m_wasVisible = true;
	private bool m_visible = true;

	#region Unity callbacks

	public override void Awake()
	{
		base.Awake();

		// Falls back to the note's own Sprite and the first child ColorPlane when none are
		// assigned.
		if (m_selfSprite == null)
			m_selfSprite = GetComponent<Sprite>();
		
		if (m_plane == null)
			m_plane = GetComponentInChildren<ColorPlane>();

		m_selfSprite.cursor = Cursor.Type.HandAnimated;
		m_selfSprite.onMouseClick = ClosePopup;

		m_plane.cursor = Cursor.Type.HandAnimated;
		m_plane.onMouseClick = ClosePopup;

		s_current = this;

		transform.SetZ(-1200);
	}

	#endregion

	public void ClosePopup(MouseResponder resp)
	{
		s_current = null;
		FlyToDiary();
		// The plane is detached so it can fade out and be destroyed after 2 seconds on its own
		// while the note flies away.
		m_plane.Detach();
		m_plane.FadeOut();
		m_plane.AddTimer(2, delegate(Timer t) {
			m_plane.Destroy();
		});
	}

	public virtual void FlyToDiary(string storyPage = "")
	{
		if (m_isFlying)
			return;
		
		m_isFlying = true;
		m_currentScene.UnFreeze();				//prevent blocking diary after FBK reward
		
		m_plane.ignoreMouse = true;
		m_selfSprite.ignoreMouse = true;
		
		OpacityChanger opacity = gameObject.GetComponent<OpacityChanger>();
		// Removes every running opacity animation and forces full opacity, so an earlier fade
		// cannot leave the note invisible in flight.
		while (opacity != null) {
			DestroyImmediate(opacity);
			opacity = gameObject.GetComponent<OpacityChanger>();			
			this.opacity = 1f;
		}
		
		Timer timer = gameObject.GetComponent<Timer>();
		if (timer != null) {
			// Any existing Timer on the note is disabled so its pending action does not run during
			// the flight.
			timer.enabled = false;
		}

		AudioSystem.PlaySound("common/paper_fly");
		
		Detach();

		float time = 1;

		// move
		switch (m_destination)
		{
		case NoteDestination.Diary:
			gameObject.AddComponent<PositionChanger>().Change(
				MakeSpline(new Vector2(IngamePanel.instance.DiaryButtonPosition.x, IngamePanel.instance.DiaryButtonPosition.y)), 
				0.0f, time, ChangeType.StartToEnd);
			break;
		case NoteDestination.DressingRoom:
			DressingBoxOnPanel.UpdateState();
			gameObject.AddComponent<PositionChanger>().Change(
				MakeSpline(new Vector2(IngamePanel.instance.DressingButtonPosition.x, IngamePanel.instance.DressingButtonPosition.y)), 
				0.0f, time, ChangeType.StartToEnd);
			break;
		}
		
		// rotate+scale
		gameObject.AddComponent<ScaleChanger>().Change(new Vector3(0, 0, 1f), 0.0f, time, ChangeType.StartToEnd);
		
		//prevent blocking diary after FBK reward
		gameObject.layer = 0;


		// After the flight the finish event fires, the timer's object is destroyed, and a
		// non-empty storyPage is added to the current profile's journal; the default empty string
		// adds nothing.
		AddTimer(time, delegate(Timer t) {
			if (OnFinishFly != null)
				OnFinishFly();
			
			Destroy(t.gameObject);
			
			if (storyPage.Length > 0)
				Profiles.current.journal.AddPage(storyPage);
		});
	}

	private List<Vector3> MakeSpline(Vector2 destinationPoint)
	{
		List<Vector3> spline = null;

		// a global position for bezier spline can be obtained only from ready parent element
		// due to that fact, we use values of size and position of element to make simple spline in orientation of flying
		spline = BezierSpline.MakeSimpleSpline(
			transform.position,
			new Vector3(UI.viewSize.x, UI.viewSize.y, transform.position.z),
			new Vector3(destinationPoint.x, destinationPoint.y, transform.position.z),
			new Vector3((App.ScreenWidth - UI.viewSize.x)/2, UI.viewSize.y, transform.position.z),
			200);

		return spline;
	}

	public void Hide()
	{
		m_wasVisible = m_visible;
		m_visible = false;

		// During a flight the renderers stay on, so the animation stays visible. The state flags
		// are still updated.
		if (!m_isFlying) {
			foreach (var m in GetComponentsInChildren<MeshRenderer>()) {
				m.enabled = false;
			}
		}

		// Whenever ThiefJournal.Instance exists, hiding destroys the note instead of keeping it.
		if (ThiefJournal.Instance != null)
			Destroy();
	}

	public void Show()
	{
		// The parent is remembered across Detach and restored after the renderers and input are
		// re-enabled.
		var parent = transform.parent;
		Detach();

		m_wasVisible = m_visible;
		m_visible = true;

		foreach (var m in GetComponentsInChildren<MeshRenderer>()) {
			m.enabled = true;
		}
		m_selfSprite.ignoreMouse = false;
		m_plane.ignoreMouse = false;

		transform.parent = parent;

		AudioSystem.PlaySound("common/popup_found");
	}

	public bool WasVisivle { get { return m_wasVisible; } }

	public static PopupNote Current
	{
		get
		{
			return s_current;
		}
	}

	public Screen Screen
	{
		get
		{
			return m_currentScene;
		}
	}
}
