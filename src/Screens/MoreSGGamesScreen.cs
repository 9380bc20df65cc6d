/*
 * A screen of other games. Hovering two zones shows or hides their detail containers, and link
 * zones can take their links from an ini file in the build folder. Close disables input, fades the
 * screen out and pops it 0.25 s later.
 */
using UnityEngine;
using System.IO;


public class MoreSGGamesScreen : Screen
{
	private const string m_levelName = "more_sg_games";
	private const string SOLVELIX_INI_FILE_NAME = "mpx.ini";
	
	[SerializeField] Button			m_buttonClose;
	[SerializeField] ColorPlane     m_closeZone; 

	[SerializeField] ActiveZone		m_zoneSandman;
	[SerializeField] ActiveZone		m_zoneNamariel;
	[SerializeField] GameContainer	m_containerSandman;
	[SerializeField] GameContainer	m_containerNamariel;
	[SerializeField] LinkZone[]		m_zonesGames;
	
	public override void Awake()
	{
		base.Awake();
		
		m_buttonClose.onMouseClick		+= Close;
		m_closeZone.onMouseClick		+= Close;
		
		m_containerNamariel.Hide();
		m_containerSandman.Hide();
		
		m_zoneNamariel.onMouseEnter	+= resp => m_containerNamariel.ShowAndFadeIn();
		m_zoneNamariel.onMouseLeave	+= resp => m_containerNamariel.Hide();
		
		m_zoneSandman.onMouseEnter	+= resp => m_containerSandman.ShowAndFadeIn();
		m_zoneSandman.onMouseLeave	+= resp => m_containerSandman.Hide();

		string buildPath = App.BuildFolderPath;

		buildPath = Path.Combine(buildPath, SOLVELIX_INI_FILE_NAME);

		if (File.Exists(buildPath))
		{
			StringTable gameLinkTable = new StringTable();
			gameLinkTable.Load(buildPath);

			for (var i = 0; i < m_zonesGames.Length; i++)
			{
				var zoneGame = m_zonesGames[i];
				// Zone i reads the key SGGame{i+1}Link, so the first zone uses SGGame1Link.
				int index = i + 1;
				
				string link = gameLinkTable.GetString("SGGame" + index + "Link");

				// The file value replaces a zone's link only when the zone already has a non-empty
				// link and the file value is non-empty. Otherwise the serialized link stays.
				if (zoneGame.link != null && zoneGame.link.Length > 0 && string.IsNullOrEmpty(link) == false)
				{
					zoneGame.link = link;
					zoneGame.cursor = Cursor.Type.HandAnimated;
				}
			}
		 }
		 
		 
	}
	
	public void Close(MouseResponder resp)
	{
		m_buttonClose.Disable();
		m_closeZone.ignoreMouse = true;
		
		m_inputBlocker.Show();
		FadeOutAndHide();
		// The pop waits 0.25 s so the fade-out can play, while the input blocker and the disabled
		// close controls keep input out.
		AddTimer(0.25f, t => 
		{
			App.screenStack.Pop(this);
		});
	}
	
	public static void Load()
	{
		App.LoadScreen(m_levelName);
	}
}
