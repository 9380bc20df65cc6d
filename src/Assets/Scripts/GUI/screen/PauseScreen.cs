/*
 * Shows a localized pause message on top of the screen stack and pops itself on a click,
 * publishing itself through a static instance only while it is shown.
 */
using UnityEngine;

public class PauseScreen : Screen
{
	[SerializeField]
	private TextMesh m_text;

	[SerializeField]
	private MouseResponder m_mainResponder;

	/// <summary>
	/// Set in Awake and cleared in OnLeave, so a non-null value means the pause screen is currently
	/// shown.
	/// </summary>
	public static PauseScreen instance;

	public override void Awake()
	{
		base.Awake();
		instance = this;
	}

	public override void Start()
	{
		base.Start();
		base.transform.SetZ(-8000f);
		m_text.text = Localization.GetString("APP_PAUSE", "common");
		// A click anywhere on the main responder resumes by popping this screen.
		m_mainResponder.onMouseClick += delegate
		{
			App.screenStack.Pop(this);
		};
	}

	public override void OnLeave()
	{
		base.OnLeave();
		instance = null;
	}

	public override void FadeIn(float to)
	{
		base.FadeIn(to);
		m_text.FadeInOldWay(to);
	}

	public override void FadeOut()
	{
		base.FadeOut();
		m_text.FadeOutOldWay();
	}
}
