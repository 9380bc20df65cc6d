/*
 * A screen listing other games as link zones. Hovering a zone shows a description panel with the
 * game's localized title and text. The panel sits above zones in the lower half of the screen and
 * is flipped below zones in the upper half. Awake hides either the Mac or the non-Mac icon layer
 * and shifts the layout for Korean. Start also loads each zone's link from an ini file and gives
 * linked zones the animated hand cursor. The close button loads the main_menu level.
 */
using System.IO;

using UnityEngine;

public class MoreSolvelixGamesScreen : Screen
{
	private const int c_gameDescriptionWidth = 450;

	string SOLVELIX_INI_FILE_NAME = "mpx.ini";
	
	[SerializeField] Button		m_buttonClose;
	[SerializeField] LinkZone[]	m_zonesGames;

	[SerializeField] Sprite		m_gameDescription;

	[SerializeField] TextMesh	m_gameTitle;
	[SerializeField] TextMesh	m_gameText;
	[SerializeField] Sprite		m_layerIcons;
	[SerializeField] Sprite		m_layerIconsMac;
	[SerializeField] Sprite		m_layerTextMore;
	[SerializeField] LocalizedText m_logoText;
	
	public override void Awake()
	{
		base.Awake();
		
		if (IsOSX)
		{
			m_layerIcons.Hide();	
		}
		else
		{
			m_layerIconsMac.Hide();
		}

		if (Localization.currentLanguage == Localization.Language.KO)
		{
			// For Korean, the text layer and the logo are moved, and the logo's word wrap width is
			// set to 398.
			m_layerTextMore.x = 765f;
			m_logoText.transform.SetX(879f);
			m_logoText.alignWords = 398;
		}
	}

	public override void Start()
	{
		base.Start();
		HideGameDescription();
		m_buttonClose.onMouseClick += mrsp => { App.LoadLevel("main_menu"); };

		foreach (var zoneGame in m_zonesGames)
		{
			zoneGame.onMouseEnter += mrsp => 
			{ 
				// Zone names must end in a digit, and that digit picks the description keys. For
				// example, a zone named ...3 shows game3title and game3text.
				if(mrsp.transform.position.y < App.ScreenHeight / 2)
				{
					ShowGameDescription(int.Parse(mrsp.name.Substring(mrsp.name.Length - 1)));
					m_gameDescription.transform.position = mrsp.transform.position + new Vector3(0, 250, 0);
					m_gameDescription.transform.localScale = Vector3.one;
		
					m_gameTitle.transform.localPosition = new Vector3(0, 105, -10);
					m_gameTitle.transform.localScale = Vector3.one;
		
					m_gameText.transform.localPosition = new Vector3(2, 80, -10);
					m_gameText.transform.localScale = Vector3.one;
				}
				else
				{
					ShowGameDescription(int.Parse(mrsp.name.Substring(mrsp.name.Length - 1)));
					// The panel is mirrored vertically and placed 250 units below the zone. The
					// title and text get a flipped y scale and their own local positions.
					m_gameDescription.transform.position = mrsp.transform.position + new Vector3(0, -250, 0);
					m_gameDescription.transform.localScale = new Vector3(1, -1, 1);

					m_gameTitle.transform.localScale = new Vector3(1, -1, 1);
					m_gameTitle.transform.localPosition = new Vector3(0, -60, -10);
					
					m_gameText.transform.localScale = new Vector3(1, -1, 1);
					m_gameText.transform.localPosition = new Vector3(2, -32, -10);
				}
			};
			zoneGame.onMouseLeave += mrsp => { HideGameDescription(); };
		}

		string buildPath;
		
		// In the editor, the ini file is looked for in a build folder under the working directory,
		// with _CE appended when App.COLLECTORS_EDITION is set. A player looks one level above its
		// data folder.
		if (Application.isEditor)
		{
			var currentDirectory = Directory.GetCurrentDirectory();

			var buildFolder = currentDirectory + "/build";
			if (App.COLLECTORS_EDITION)
			{
				buildFolder += "_CE";
			}

			buildPath = Path.Combine(buildFolder, SOLVELIX_INI_FILE_NAME);
		}
		else
		{
			buildPath = Application.dataPath + "/../" + SOLVELIX_INI_FILE_NAME;
		}



		if (File.Exists(buildPath))
		{
			StringTable gameLinkTable = new StringTable();
			gameLinkTable.Load(buildPath);

			foreach (var zoneGame in m_zonesGames)
			{
				// Each zone's link is overwritten with the table value for Game{digit}Link. Only a
				// non-empty result gets the hand cursor.
				int index = int.Parse(zoneGame.name.Substring(zoneGame.name.Length - 1));
				zoneGame.link  = gameLinkTable.GetString("Game" + index + "Link");

				if(zoneGame.link != null && zoneGame.link.Length>0 )
				{
					zoneGame.cursor = Cursor.Type.HandAnimated;
				}
			}
		}
	}
	
	void ShowGameDescription(int index)
	{
		m_gameDescription.Show();
		m_gameDescription.ignoreMouse = true;

		m_gameTitle.renderer.enabled = true;
		m_gameText.renderer.enabled = true;
		
		var gameTitleKey = "game"+index+"title";
		// On macOS, a key with a mac suffix, such as game2titlemac, is used when the mpx table has
		// it. Otherwise the plain key is used.
		gameTitleKey += IsOSX && HasKey(gameTitleKey + "mac") ? "mac" : string.Empty;

		var gameTextKey = "game"+index+"text";
		gameTextKey += IsOSX && HasKey(gameTextKey + "mac") ? "mac" : string.Empty;


		m_gameTitle.text = Localization.GetString(gameTitleKey, "mpx");
		m_gameText.text =  Localization.GetString(gameTextKey, "mpx");
		
		m_gameText.AlignWords(c_gameDescriptionWidth);
		
		// The scale is reset first, so the bounds measure the unscaled title.
		m_gameTitle.transform.localScale = Vector3.one;
		
		// A title wider than 450 units is squeezed horizontally: a 600-wide title gets an x scale
		// of 450 / 600 = 0.75.
		if( m_gameTitle.renderer.bounds.size.x > c_gameDescriptionWidth)
		{
			m_gameTitle.transform.localScale = new Vector3(c_gameDescriptionWidth / m_gameTitle.renderer.bounds.size.x, 1, 1) ;
		}		
	}
	
	bool IsOSX
	{
		get { return Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.OSXDashboardPlayer ; }
	}

	bool HasKey(string key)
	{
		// A linear scan over the table's keys. A missing table counts as having no such key.
		var tableKeys = Localization.TableKeys("mpx");
		if (tableKeys == null)
		{
			return false;
		}

		foreach (var k in tableKeys)
		{
			if (k == key)
			{
				return true;
			}
		}

		return false;
	}
	
	void HideGameDescription()
	{
		m_gameDescription.Hide();
		m_gameTitle.renderer.enabled = false;
		m_gameText.renderer.enabled = false;
	}
}
