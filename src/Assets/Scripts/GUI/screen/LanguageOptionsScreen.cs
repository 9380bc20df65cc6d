/*
 * Lets the player pick the game language with ten check boxes that act as one radio group. Start
 * checks the box for the profile's current language code. Each box's handler unchecks the others
 * and writes both a two-letter code into an ini table and a numeric code into the profile options
 * right away. OK saves the profile, writes the table to app.ini and tells the player to restart.
 * Cancel or Escape restores the code captured at Start. A sparkle sprite replays at random
 * intervals for as long as the screen runs.
 */
using UnityEngine;

public class LanguageOptionsScreen : Screen
{
	[SerializeField]
	private ColorPlane m_fade;

	[SerializeField]
	private Button m_buttonOK;

	[SerializeField]
	private Button m_buttonCancel;

	[SerializeField]
	private CheckBox m_langEn;

	[SerializeField]
	private CheckBox m_langDe;

	[SerializeField]
	private CheckBox m_langEs;

	[SerializeField]
	private CheckBox m_langFr;

	[SerializeField]
	private CheckBox m_langIt;

	[SerializeField]
	private CheckBox m_langKo;

	[SerializeField]
	private CheckBox m_langNl;

	[SerializeField]
	private CheckBox m_langPt;

	[SerializeField]
	private CheckBox m_langRu;

	[SerializeField]
	private CheckBox m_langSv;

	[SerializeField]
	private Sprite m_animSparcles;

	private bool m_prevFullscreenState;

	private AudioItem m_sliderSound;

	/// <summary>
	/// Holds the language captured in Start, which Cancel writes back because the handlers change
	/// the profile immediately.
	/// </summary>
	private ProfileOptions.LanguageList m_Language = ProfileOptions.LanguageList.En;

	/// <summary>
	/// In the editor this points at app.ini in the build_compressed folder, or build_compressed_CE
	/// for the collectors edition. In a build it points at app.ini next to the data folder.
	/// </summary>
	private string appIniPath = (!Application.isEditor) ? (Application.dataPath + "/../app.ini") : (Application.dataPath + "/../build_compressed" + ((!App.COLLECTORS_EDITION) ? "/" : "_CE/") + "app.ini");

	/// <summary>
	/// Starts empty and only receives the "language" key from the handlers before OK saves it.
	/// </summary>
	private StringTable ini = new StringTable();

	public override void Awake()
	{
		base.Awake();
		PlayAnimationRandom(m_animSparcles);
	}

	public override void Start()
	{
		base.Start();
		// The numeric codes used below are En 1, De 2, Es 3, Fr 4, It 5, Ko 7, Nl 8, Pt 9, Ru 10,
		// Sv 11. No box exists for 6.
		m_Language = (ProfileOptions.LanguageList)Profiles.current.options.language;
		m_buttonOK.onMouseClick += OnBtnOk;
		m_buttonCancel.onMouseClick += OnBtnCancel;
		if (Profiles.current.options.language == 1)
		{
			m_langEn.Value = true;
		}
		else if (Profiles.current.options.language == 2)
		{
			m_langDe.Value = true;
		}
		else if (Profiles.current.options.language == 3)
		{
			m_langEs.Value = true;
		}
		else if (Profiles.current.options.language == 4)
		{
			m_langFr.Value = true;
		}
		else if (Profiles.current.options.language == 5)
		{
			m_langIt.Value = true;
		}
		else if (Profiles.current.options.language == 7)
		{
			m_langKo.Value = true;
		}
		else if (Profiles.current.options.language == 8)
		{
			m_langNl.Value = true;
		}
		else if (Profiles.current.options.language == 9)
		{
			m_langPt.Value = true;
		}
		else if (Profiles.current.options.language == 10)
		{
			m_langRu.Value = true;
		}
		else if (Profiles.current.options.language == 11)
		{
			m_langSv.Value = true;
		}
		else
		{
			m_langEn.Value = true;
		}
		// Replays the clicked box's check animation from frame 0, forces it on even if it was
		// clicked while already on, and sets every other box to its negation so exactly one stays
		// checked. It then stores "EN" and code 1. The nine handlers below follow the same steps.
		m_langEn.onChange += delegate(CheckBox sender)
		{
			sender.check.frame = 0;
			sender.check.PlayAnimation();
			m_langEn.Value = true;
			m_langDe.Value = !m_langEn.Value;
			m_langEs.Value = !m_langEn.Value;
			m_langFr.Value = !m_langEn.Value;
			m_langIt.Value = !m_langEn.Value;
			m_langKo.Value = !m_langEn.Value;
			m_langNl.Value = !m_langEn.Value;
			m_langPt.Value = !m_langEn.Value;
			m_langRu.Value = !m_langEn.Value;
			m_langSv.Value = !m_langEn.Value;
			ini["language"] = "EN";
			Profiles.current.options.language = 1;
		};
		// German stores "DE" in the ini table and code 2 in the profile.
		m_langDe.onChange += delegate(CheckBox sender)
		{
			sender.check.frame = 0;
			sender.check.PlayAnimation();
			m_langDe.Value = true;
			m_langEn.Value = !m_langDe.Value;
			m_langEs.Value = !m_langDe.Value;
			m_langFr.Value = !m_langDe.Value;
			m_langIt.Value = !m_langDe.Value;
			m_langKo.Value = !m_langDe.Value;
			m_langNl.Value = !m_langDe.Value;
			m_langPt.Value = !m_langDe.Value;
			m_langRu.Value = !m_langDe.Value;
			m_langSv.Value = !m_langDe.Value;
			ini["language"] = "DE";
			Profiles.current.options.language = 2;
		};
		// Spanish stores "ES" and code 3.
		m_langEs.onChange += delegate(CheckBox sender)
		{
			sender.check.frame = 0;
			sender.check.PlayAnimation();
			m_langEs.Value = true;
			m_langEn.Value = !m_langEs.Value;
			m_langDe.Value = !m_langEs.Value;
			m_langFr.Value = !m_langEs.Value;
			m_langIt.Value = !m_langEs.Value;
			m_langKo.Value = !m_langEs.Value;
			m_langNl.Value = !m_langEs.Value;
			m_langPt.Value = !m_langEs.Value;
			m_langRu.Value = !m_langEs.Value;
			m_langSv.Value = !m_langEs.Value;
			ini["language"] = "ES";
			Profiles.current.options.language = 3;
		};
		// French stores "FR" and code 4.
		m_langFr.onChange += delegate(CheckBox sender)
		{
			sender.check.frame = 0;
			sender.check.PlayAnimation();
			m_langFr.Value = true;
			m_langEn.Value = !m_langFr.Value;
			m_langDe.Value = !m_langFr.Value;
			m_langEs.Value = !m_langFr.Value;
			m_langIt.Value = !m_langFr.Value;
			m_langKo.Value = !m_langFr.Value;
			m_langNl.Value = !m_langFr.Value;
			m_langPt.Value = !m_langFr.Value;
			m_langRu.Value = !m_langFr.Value;
			m_langSv.Value = !m_langFr.Value;
			ini["language"] = "FR";
			Profiles.current.options.language = 4;
		};
		// Italian stores "IT" and code 5.
		m_langIt.onChange += delegate(CheckBox sender)
		{
			sender.check.frame = 0;
			sender.check.PlayAnimation();
			m_langIt.Value = true;
			m_langEn.Value = !m_langIt.Value;
			m_langDe.Value = !m_langIt.Value;
			m_langEs.Value = !m_langIt.Value;
			m_langFr.Value = !m_langIt.Value;
			m_langKo.Value = !m_langIt.Value;
			m_langNl.Value = !m_langIt.Value;
			m_langPt.Value = !m_langIt.Value;
			m_langRu.Value = !m_langIt.Value;
			m_langSv.Value = !m_langIt.Value;
			ini["language"] = "IT";
			Profiles.current.options.language = 5;
		};
		// Korean stores "KO" and code 7, skipping 6.
		m_langKo.onChange += delegate(CheckBox sender)
		{
			sender.check.frame = 0;
			sender.check.PlayAnimation();
			m_langKo.Value = true;
			m_langEn.Value = !m_langKo.Value;
			m_langDe.Value = !m_langKo.Value;
			m_langEs.Value = !m_langKo.Value;
			m_langFr.Value = !m_langKo.Value;
			m_langIt.Value = !m_langKo.Value;
			m_langNl.Value = !m_langKo.Value;
			m_langPt.Value = !m_langKo.Value;
			m_langRu.Value = !m_langKo.Value;
			m_langSv.Value = !m_langKo.Value;
			ini["language"] = "KO";
			Profiles.current.options.language = 7;
		};
		// Dutch stores "NL" and code 8.
		m_langNl.onChange += delegate(CheckBox sender)
		{
			sender.check.frame = 0;
			sender.check.PlayAnimation();
			m_langNl.Value = true;
			m_langEn.Value = !m_langNl.Value;
			m_langDe.Value = !m_langNl.Value;
			m_langEs.Value = !m_langNl.Value;
			m_langFr.Value = !m_langNl.Value;
			m_langIt.Value = !m_langNl.Value;
			m_langKo.Value = !m_langNl.Value;
			m_langPt.Value = !m_langNl.Value;
			m_langRu.Value = !m_langNl.Value;
			m_langSv.Value = !m_langNl.Value;
			ini["language"] = "NL";
			Profiles.current.options.language = 8;
		};
		// Portuguese stores "PT" and code 9.
		m_langPt.onChange += delegate(CheckBox sender)
		{
			sender.check.frame = 0;
			sender.check.PlayAnimation();
			m_langPt.Value = true;
			m_langEn.Value = !m_langPt.Value;
			m_langDe.Value = !m_langPt.Value;
			m_langEs.Value = !m_langPt.Value;
			m_langFr.Value = !m_langPt.Value;
			m_langIt.Value = !m_langPt.Value;
			m_langKo.Value = !m_langPt.Value;
			m_langNl.Value = !m_langPt.Value;
			m_langRu.Value = !m_langPt.Value;
			m_langSv.Value = !m_langPt.Value;
			ini["language"] = "PT";
			Profiles.current.options.language = 9;
		};
		// Russian stores "RU" and code 10.
		m_langRu.onChange += delegate(CheckBox sender)
		{
			sender.check.frame = 0;
			sender.check.PlayAnimation();
			m_langRu.Value = true;
			m_langEn.Value = !m_langRu.Value;
			m_langDe.Value = !m_langRu.Value;
			m_langEs.Value = !m_langRu.Value;
			m_langFr.Value = !m_langRu.Value;
			m_langIt.Value = !m_langRu.Value;
			m_langKo.Value = !m_langRu.Value;
			m_langNl.Value = !m_langRu.Value;
			m_langPt.Value = !m_langRu.Value;
			m_langSv.Value = !m_langRu.Value;
			ini["language"] = "RU";
			Profiles.current.options.language = 10;
		};
		// Swedish stores "SV" and code 11.
		m_langSv.onChange += delegate(CheckBox sender)
		{
			sender.check.frame = 0;
			sender.check.PlayAnimation();
			m_langSv.Value = true;
			m_langEn.Value = !m_langSv.Value;
			m_langDe.Value = !m_langSv.Value;
			m_langEs.Value = !m_langSv.Value;
			m_langFr.Value = !m_langSv.Value;
			m_langIt.Value = !m_langSv.Value;
			m_langKo.Value = !m_langSv.Value;
			m_langNl.Value = !m_langSv.Value;
			m_langPt.Value = !m_langSv.Value;
			m_langRu.Value = !m_langSv.Value;
			ini["language"] = "SV";
			Profiles.current.options.language = 11;
		};
	}

	/// <summary>
	/// Hides the sprite, waits a random 2 to 6 seconds, then shows it and plays its animation once.
	/// The finish callback calls this method again, so the loop repeats for as long as the screen
	/// runs.
	/// </summary>
	private void PlayAnimationRandom(Sprite sprite)
	{
		sprite.Hide();
		float time = Randomizer.Float(2f, 6f);
		AddTimer(time, delegate
		{
			sprite.Show();
			sprite.PlayAnimation().onFinish = delegate
			{
				PlayAnimationRandom(sprite);
			};
		});
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
		// Escape acts like Cancel. The null responder is fine because Close does not use it.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			OnBtnCancel(null);
		}
	}

	private void Close(MouseResponder close)
	{
		// The fade plane's ignoreMouse flag doubles as an "already closing" guard, so the screen
		// is popped only once. All controls are then disabled to block input while the screen
		// leaves.
		if (!m_fade.ignoreMouse)
		{
			if (m_screenStack != null)
			{
				m_screenStack.Pop(this);
			}
			m_fade.ignoreMouse = true;
			m_buttonOK.Disable();
			m_buttonCancel.Disable();
			m_langEn.Disable();
			m_langDe.Disable();
			m_langEs.Disable();
			m_langFr.Disable();
			m_langIt.Disable();
			m_langKo.Disable();
			m_langNl.Disable();
			m_langPt.Disable();
			m_langRu.Disable();
			m_langSv.Disable();
		}
	}

	/// <summary>
	/// Saves the profile, then writes the ini table to disk, then shows a fixed English message
	/// before closing. The new language is not applied in this session.
	/// </summary>
	private void OnBtnOk(MouseResponder responder)
	{
		Profiles.current.Save();
		ini.Save(appIniPath, true);
		MessageDialog.DoShow("message_dialog", "Language will be changed after restarting the game.");
		Close(responder);
	}

	private void OnBtnCancel(MouseResponder responder)
	{
		// Puts back the code captured in Start. app.ini is written only by OK, so Cancel leaves it
		// as it was.
		Profiles.current.options.language = (int)m_Language;
		Close(responder);
	}

	public static void Load()
	{
		App.LoadScreen("options");
	}
}
