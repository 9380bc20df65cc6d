/*
 * Runs a character dialog as a sequence of frames, each with an optional background, voice and
 * localized text. Create finds or adds the "dialogs" child and its CharacterDialog, then Prepare
 * builds or reuses the panel, text and skip button, and Init turns the argument pairs into frames.
 * Play hides the in-game panel and shows frame 0. Each click on the screen-sized ActiveZone, or a
 * positive displayTime running out in DoUpdate, goes through Continue, which shows the next frame
 * or calls Finish. Finish is also reached from the skip button; it hides everything, restores the
 * panel and invokes onFinish. m_currentFrame and m_skipFrameTime are the state shared by these
 * steps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One dialog step. tag is looked up in the "dialogs" localization table. A displayTime of zero or
/// less means the frame waits for a click; a positive value auto-advances after that many seconds.
/// </summary>
public class DialogFrame
{
	public GameElement background;
	public AudioItem voice;
	public string tag = string.Empty;
	public float displayTime = -1.0f;

	public DialogFrame(GameElement bg, string t)
	{
		background = bg;
		tag = t;
	}
}

/// <summary>
/// Create must run before Play, because Prepare and Init fill the sprite, text, button and frame
/// fields that every later call reads.
/// </summary>
public class CharacterDialog : MonoBehaviourEx
{
	private static Texture s_dialogFrameTexture = null;

	private const float DIALOG_TEXT_WIDTH = 1850.0f;
	
	private List<DialogFrame> m_frames;
	public List<DialogFrame> frames
	{
		get { return m_frames; }
	}

	private static Texture s_skipButtonTexture;

	private Sprite m_frameSprite;
	private TextMesh m_dialogText;
	private TextMesh m_dialogClickText;
	private TextButton m_skipButton;
	
	/// <summary>
	/// Index of the shown frame. It is -1 until Play, so ShowNextFrame starts at 0.
	/// </summary>
	private int m_currentFrame = -1;
	/// <summary>
	/// Seconds left before auto-advance. A value of zero or less means no countdown is running.
	/// </summary>
	private float m_skipFrameTime = -1.0f;

	public Action onFinish;

	/// <summary>
	/// Reads the arguments as alternating background and tag, so the count is expected to be even.
	/// For example, (bgA, "t1", null, "t2") gives two frames, the second without a background. A
	/// non-GameElement or non-string value becomes null through the as casts. onFinish is cleared,
	/// so callers set it after Create.
	/// </summary>
	private void Init(params object[] dialogData)
	{
		onFinish = null;

		m_frames = new List<DialogFrame>();
		for(int i = 0; i < dialogData.Length; i+=2) {
			GameElement background = dialogData[i] as GameElement;
			string tag = dialogData[i+1] as string;

			m_frames.Add(new DialogFrame(background, tag));
		}

		m_currentFrame = -1;
	}

	/// <summary>
	/// Returns false once the last frame is shown, which is how Continue knows to call Finish. With
	/// 3 frames, indices 0 to 2 are shown and the fourth call returns false.
	/// </summary>
	private bool ShowNextFrame()
	{
		if (m_currentFrame < m_frames.Count-1) {
			ShowFrame(m_currentFrame+1);
			return true;
		}

		return false;
    }

	public void Play()
	{
		IngamePanel.HideDynamically();
		ShowNextFrame();
	}

	private void ShowFrame(int frameNum)
	{
		DialogFrame data = m_frames[frameNum];
        GameElement background = data.background;

		// The first frame fades in the panel and its background. Later frames only touch the
		// background when it differs from the previous one, so consecutive frames sharing a
		// background keep it on screen without a fade.
		if (frameNum == 0)   //первый фрейм
		{
			m_frameSprite.Show();
            m_frameSprite.FadeIn();

			if (background != null)
			{
				(background as Sprite).PlayVideo(false);
				background.Show();
                background.FadeIn();
                background.ignoreMouse = true;
			}
		}
		else
		{
			// m_currentFrame still points at the previous frame here, because it is updated only
			// at the end of this method.
			DialogFrame currentData = m_frames[m_currentFrame];
			GameElement prevBackground = currentData.background;

			if (background != prevBackground)
			{
				//начинаем отображать новый бэкграунд
				if (background != null)
				{

					(background as Sprite).PlayVideo(false);
					background.Show();
                    background.gameObject.AddComponent<OpacityChanger>().Change(0.25f, 1.0f, 0.0f, 0.15f, ChangeType.StartToEnd);
                    background.ignoreMouse = true;
                }

                //прячем предыдущий фон
                if (prevBackground != null)
                {
					prevBackground.gameObject.AddComponent<OpacityChanger>().Change(1.0f, 0.0f, 0.1f, 0.15f, ChangeType.StartToEnd);
					(prevBackground as Sprite).PlayVideo(false);
                }
			}

			// The previous frame's voice is stopped before the new one starts, so voices never
			// overlap.
			if (currentData.voice != null) {
				currentData.voice.Stop();
			}
		}

		if (data.voice != null) {
			data.voice.Play();
		}

		m_dialogText.text = Localization.GetString(data.tag, "dialogs");
        m_dialogText.renderer.enabled = true;
		// The localized text is wrapped to DIALOG_TEXT_WIDTH before fading in.
		m_dialogText.AlignWords(DIALOG_TEXT_WIDTH);
		m_dialogText.FadeInOldWay(1f, 0.25f);

		m_dialogClickText.renderer.enabled = true;

		//navigation zone
		var az = gameObject.GetComponent<ActiveZone>();
		// The zone and its screen-sized collider are added once on the first frame. Later frames
		// re-enable the zone, because Continue turns its input off to ignore repeated clicks
		// during the switch.
		if (az == null) {
			az = gameObject.AddComponent<ActiveZone>();
			BoxCollider bc = gameObject.AddComponent<BoxCollider>();
			bc.size = new Vector3(App.ScreenWidth, App.ScreenHeight, 0);
		}
		else 
		{
			az.ignoreMouse = false;
		}
		az.onMouseClick = Continue;

		m_currentFrame = frameNum;
		// Restarts or cancels the auto-advance countdown for the new frame.
		m_skipFrameTime = data.displayTime;
	}

	public override void DoUpdate (float timeDelta)
	{
		base.DoUpdate (timeDelta);

		// Counts down only while positive. For example, a displayTime of 3 calls Continue on the
		// first update after 3 seconds have accumulated.
		if (m_skipFrameTime > 0) {
			m_skipFrameTime -= timeDelta;

			if (m_skipFrameTime <= 0)
				Continue();
		}
	}

	/// <summary>
	/// mrsp is set for a click and null when called from the timer. In both cases zone input is
	/// turned off until ShowFrame enables it again. Resetting m_skipFrameTime first means a click
	/// cancels a pending auto-advance.
	/// </summary>
	private void Continue(MouseResponder mrsp = null)
	{
		m_skipFrameTime = -1.0f;

		if (mrsp != null)
			mrsp.ignoreMouse = true;
		else {
			var az = gameObject.GetComponent<ActiveZone>();
			if (az != null)
				az.ignoreMouse = true;
		}

		if (!ShowNextFrame())
			Finish();
    }

	private void Finish()
	{
		m_skipFrameTime = -1.0f;

		m_frameSprite.Hide();
		m_skipButton.Hide();
		m_dialogText.renderer.enabled = false;
        m_dialogClickText.renderer.enabled = false;
		
		// Uses the frame shown last, so the dialog must have been played.
		var currentData = m_frames[m_currentFrame];
		GameElement background = currentData.background;
		
		// The Unity object bool check treats a destroyed background like a missing one.
		if (background)
			background.Hide();

		if (currentData.voice != null)
			currentData.voice.Stop();

		IngamePanel.ShowDynamically();

		var az = gameObject.GetComponent<ActiveZone>();
		if (az != null) {
			az.ignoreMouse = true;
		}

		if (onFinish != null)
			onFinish();
	}

	/// <summary>
	/// Each part is looked up by child name and built only when absent, so repeated Create calls on
	/// the same object reuse the existing pieces.
	/// </summary>
	private void Prepare()
	{
		m_frameSprite = null;
		var fChild = transform.FindChild("frame");
		var fGO = fChild != null ? fChild.gameObject : null;
		if (fGO == null) {
			fGO = new GameObject("frame");
			fGO.transform.parent = transform;
			fGO.transform.localPosition = new Vector3(0, -462, -50);

			m_frameSprite = fGO.AddComponent<Sprite>();
			var tex = s_dialogFrameTexture;
			// The panel texture is loaded once into the static field and shared by every dialog.
			if (tex == null)
				s_dialogFrameTexture = WebPTexturesCache.GetTextureEx("gui/character_dialog/panel");
			m_frameSprite.hotSpot = new Vector2(962, 88);
			m_frameSprite.omitColliderAutoCreation = true;
			m_frameSprite.Init(null, s_dialogFrameTexture);
		}
		else {
			m_frameSprite = fGO.GetComponent<Sprite>();
		}

		GameObject clickTextGO = null;
		var clickChild = transform.FindChild("click_text");
		if (clickChild != null)
			clickTextGO = clickChild.gameObject;

		m_dialogClickText = null;
		if (clickTextGO == null) {
			clickTextGO = new GameObject("click_text");
			clickTextGO.transform.parent = transform;
			clickTextGO.transform.localPosition = new Vector3(945, -530, -51);

			m_dialogClickText = clickTextGO.AddComponent<TextMesh>();
			m_dialogClickText.font = (Font)Resources.Load("gui/font/mtcorsva");
			m_dialogClickText.anchor = TextAnchor.LowerRight;
			m_dialogClickText.characterSize = 10;
			m_dialogClickText.lineSpacing = 0.8f;
			m_dialogClickText.text = Localization.GetString("btn_click_to_continue");

			var mr = clickTextGO.AddComponent<MeshRenderer>();
			mr.castShadows = false;
			mr.receiveShadows = false;
			mr.material = m_dialogClickText.font.material;
			mr.material.color = new Color(0.768627465f, 0.482352942f, 0.482352942f, 1);
		}
		else
			m_dialogClickText = clickTextGO.GetComponent<TextMesh>();

		GameObject textGO = null;
		var child = transform.FindChild("text");
		if (child != null)
			textGO = child.gameObject;

		m_dialogText = null;
		if (textGO == null) {
			textGO = new GameObject("text");
			textGO.transform.parent = transform;
			textGO.transform.localPosition = new Vector3(-920, -400, -55);

			m_dialogText = textGO.AddComponent<TextMesh>();
			m_dialogText.font = (Font)Resources.Load("gui/font/book_antiqua");
			m_dialogText.anchor = TextAnchor.UpperLeft;
			m_dialogText.characterSize = 8;
			m_dialogText.lineSpacing = 0.8f;

			var mr = textGO.AddComponent<MeshRenderer>();
			mr.castShadows = false;
			mr.receiveShadows = false;
			mr.material = m_dialogText.font.material;
			mr.material.color = new Color(0.94509804f, 0.933333337f, 0.764705896f, 1);
		}
		else
			m_dialogText = textGO.GetComponent<TextMesh>();

		m_skipButton = null;
		var skipChild = transform.FindChild("skip_button");
		if (skipChild == null) {
			if (s_skipButtonTexture == null) {
				s_skipButtonTexture = WebPTexturesCache.GetTextureEx("gui/character_dialog/button_skip_dialog");
			}

			m_skipButton = TextButton.Create("button_skip_dialog",
				Shader.Find("evnodor/Sprites/Normal"),
				s_skipButtonTexture,
				new Vector2(445, 86.25f));

			m_skipButton.transform.parent = transform;
			m_skipButton.transform.localPosition = new Vector3(730, 475, -50);

			m_skipButton.MouseEnterSound = "common/button_enter";
			m_skipButton.MouseClickSound = "common/button_click";

			m_skipButton.m_text.font = (Font)Resources.Load("gui/font/mtcorsva");
			m_skipButton.m_text.text = Localization.GetString("btn_skip");
			m_skipButton.m_text.characterSize = 15;

			m_skipButton.m_defaultColor = Scene.m_textButtonDefaultTextColor;
			m_skipButton.m_overColor = Scene.m_textButtonOverTextColor;
			m_skipButton.m_pressedColor = Scene.m_textButtonDounTextColor;
			m_skipButton.m_disableColor = Scene.m_textButtonDisabledTextColor;

			m_skipButton.m_text.GetComponent<TextMesh>().renderer.sharedMaterial = m_skipButton.m_text.GetComponent<TextMesh>().font.material;
			m_skipButton.m_text.GetComponent<TextMesh>().renderer.sharedMaterial.color = Color.white;
			m_skipButton.m_text.renderer.sharedMaterial.color = m_skipButton.m_defaultColor;
		}
		else {
			m_skipButton = skipChild.gameObject.GetComponent<TextButton>();
		}
		// The skip handler is reassigned on every Prepare. Skipping calls Finish directly, without
		// showing the remaining frames.
		m_skipButton.onMouseClick = delegate (MouseResponder responder) {
			Finish();
		};
	}

	/// <summary>
	/// Keeps one dialog per parent, under a "dialogs" child centred on screen. Calling Create again
	/// replaces the frames of the existing dialog.
	/// </summary>
	public static CharacterDialog Create(Component parent, params object[] data)
	{
		GameObject dialogsGO = parent.GetChild("dialogs");
		if (dialogsGO == null) {
			dialogsGO = new GameObject();
			dialogsGO.name = "dialogs";
			dialogsGO.transform.parent = parent.transform;
			dialogsGO.transform.localPosition = new Vector3(App.ScreenWidth/2, App.ScreenHeight/2, -700);
		}
	
		CharacterDialog dialog = dialogsGO.GetComponent<CharacterDialog>();
		if (dialog == null) {
			dialog = dialogsGO.AddComponent<CharacterDialog>();
		}

		dialog.Prepare();
		dialog.Init(data);

		return dialog;
	}
}
