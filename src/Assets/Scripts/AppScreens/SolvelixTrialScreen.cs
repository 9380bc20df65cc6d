/*
 * Shows the trial status screen, offers Buy or Play, and counts play time while the trial runs.
 * Awake hides the in-game panels, reads a purchase link from an ini file beside the build, and
 * wires the two buttons. Start shows the remaining minutes from the stored "solvelix_trial_time"
 * seconds and disables Play once 60 minutes are used. Play starts a chain of 60-second timers that
 * add to that stored total and return to this screen at 3600. The profile's fullscreen flag is
 * captured before the screen forces windowed mode with the system cursor, and Destroy puts the
 * display back.
 */
using System;
using System.IO;
using UnityEngine;

public class SolvelixTrialScreen : Screen
{
	private const float TRIAL_TIME = 3600f;

	private const string SOLVELIX_INI_FILE_NAME = "mpx.ini";

	[SerializeField]
	private TextButton m_buttonBuy;

	[SerializeField]
	private TextButton m_buttonPlay;

	[SerializeField]
	private Sprite m_progressFill;

	[SerializeField]
	private TextMesh m_progressText;

	private bool? m_fullScreen;

	private string m_link = string.Empty;

	/// <summary>
	/// Static, so the running timer chain outlives this screen while the game plays.
	/// </summary>
	private static Timer s_trialTimer;

	public override void Awake()
	{
		base.Awake();
		GenericPanel<InventoryPanel>.Hide();
		GenericPanel<MinigamePanel>.Hide();
		if (!IngamePanel.HideDynamically())
		{
			IngamePanel.MovieFadeOut();
		}
		GetLink();
		m_buttonBuy.onMouseClick = OnBuyClick;
		m_buttonPlay.onMouseClick = OnPlayClick;
	}

	public override void Start()
	{
		base.Start();
		// Returning to this screen destroys any running timer chain, so play time stops being
		// counted while the player is here.
		if (s_trialTimer != null)
		{
			UnityEngine.Object.Destroy(s_trialTimer);
			s_trialTimer = null;
		}
		// SaveOptions has to run before ResetOptions so the profile's fullscreen flag is captured
		// before windowed mode is forced.
		SaveOptions();
		ResetOptions();
		// The stored total is in seconds and becomes minutes here. Example: 1500 s gives 25
		// minutes used and 35 left, so the fill shrinks to 35/60 of its x scale and the text reads
		// 35, then the localized "of", then 60 and "minutes".
		float num = (float)AppState.Get("solvelix_trial_time", 0f) / 60f;
		float num2 = 60f;
		Vector3 localScale = m_progressFill.transform.localScale;
		float num3 = num2 - num;
		// Clamped at 0 so an overrun total cannot give a negative fill scale or a negative count.
		num3 = ((!(num3 < 0f)) ? num3 : 0f);
		localScale.x = num3 / num2 * localScale.x;
		m_progressFill.transform.localScale = localScale;
		m_progressText.text = string.Empty + (int)num3 + " " + Localization.GetString("time_of", "mpx") + " " + num2 + " " + Localization.GetString("time_minutes", "mpx");
		if (num >= num2)
		{
			m_buttonPlay.Disable();
		}
	}

	public override void Destroy()
	{
		RestoreOptions();
		base.Destroy();
	}

	private void SaveOptions()
	{
		if (Profiles.current != null)
		{
			m_fullScreen = Profiles.current.options.fullScreen;
		}
	}

	private void ResetOptions()
	{
		UnityEngine.Screen.fullScreen = false;
		App.useSystemCursor = true;
	}

	/// <summary>
	/// Without a current profile there is no saved flag to restore, so the display falls back to
	/// fullscreen with the custom cursor.
	/// </summary>
	private void RestoreOptions()
	{
		if (Profiles.current != null)
		{
			if (m_fullScreen.HasValue)
			{
				Profiles.current.options.fullScreen = m_fullScreen.Value;
			}
			Profiles.current.Apply();
		}
		else
		{
			UnityEngine.Screen.fullScreen = true;
			App.useSystemCursor = false;
		}
	}

	private void GetLink()
	{
		try
		{
			// In the editor the file is looked up in the "build" folder under the working
			// directory, with a "_CE" suffix for the collectors edition. Otherwise it is looked up
			// in the parent of the data folder.
			string text = (!Application.isEditor) ? (Application.dataPath + "/../") : Path.Combine(Directory.GetCurrentDirectory(), "build" + ((!App.COLLECTORS_EDITION) ? string.Empty : "_CE"));
			text = Path.Combine(text, "mpx.ini");
			if (File.Exists(text))
			{
				StringTable stringTable = new StringTable();
				stringTable.Load(text);
				m_link = stringTable.GetString("CEPurchaseLink");
			}
		}
		catch (Exception ex)
		{
			// On any error m_link stays empty, so Buy only quits.
			LOG.Log(ex.ToString());
		}
	}

	/// <summary>
	/// Opens the link only if one was read, then quits either way.
	/// </summary>
	private void OnBuyClick(MouseResponder m)
	{
		if (m_link.Length > 0)
		{
			Application.OpenURL(m_link);
		}
		Application.Quit();
	}

	private void OnPlayClick(MouseResponder m)
	{
		CheckTrialTimeFinished();
		App.LoadLevelWithoutAnim("publisher_logo");
	}

	/// <summary>
	/// Each tick adds 60 seconds to the stored total and re-arms itself. After 60 ticks the total
	/// reaches 3600 and the trial screen loads. Only whole minutes are stored, so a partial minute
	/// at exit is not counted.
	/// </summary>
	private void CheckTrialTimeFinished()
	{
		s_trialTimer = App.instance.AddTimer(60f, delegate
		{
			float num = (float)AppState.Get("solvelix_trial_time", 0f);
			num += 60f;
			AppState.Set("solvelix_trial_time", num);
			if (num >= 3600f)
			{
				App.LoadLevelWithoutAnim("solvelix_trial_screen");
			}
			else
			{
				CheckTrialTimeFinished();
			}
		});
	}
}
