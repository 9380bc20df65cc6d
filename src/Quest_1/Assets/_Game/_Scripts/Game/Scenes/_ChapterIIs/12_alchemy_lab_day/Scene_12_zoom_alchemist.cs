/*
 * Runs the alchemist close-up. Using the decipher plays a dialog movie, then gives the element
 * tool and reveals a revisit zone. If the task is already complete, the zone appears at once and
 * the tool is given only if missing. Clicking the revisit zone plays a short movie and then
 * returns the player to the lab.
 */
using System;
using UnityEngine;

public class Scene_12_zoom_alchemist : QuestScene
{
	private const string MOVIE_ALCHEMIST = "fake_video";
	private const float MOVIE_DURATION_ALCHEMIST = 2f;
	
	private const string MOVIE_ALCHEMIST_REVISIT = "fake_video";
	private const float MOVIE_DURATION_ALCHEMIST_REVISIT = 2f;
	
	[SerializeField] private ActiveZone m_portalBack;
	[SerializeField] private ActiveZone m_zoneApplyDecipher;
	[SerializeField] private ActiveZone m_zoneRevisitDialog;
	
	public override void Awake()
	{
		base.Awake();
		
		CreateLevelLink(m_portalBack, "12_alchemy_lab_day", true, Cursor.Type.MoveDown);
		
		m_zoneRevisitDialog.Hide();
	}
	
	public override void Start()
	{
		base.Start();
		
		AddApplyToolTask("09_decipher", m_zoneApplyDecipher, (task) =>
		{
			m_zoneApplyDecipher.Hide();
			
			if (!task.complete)
			{
				var video = PlayDialogMovie(MOVIE_ALCHEMIST, MOVIE_DURATION_ALCHEMIST, string.Empty, string.Empty);
			
				video.onFinish += () =>
				{
					m_zoneRevisitDialog.Show();
					ToolFoundScreen.Show(Tools.Add("11_minigame_4_element_1"));
				};
			}
			else
			{
				m_zoneRevisitDialog.Show();
				
				// Guards against adding the element tool a second time when the completed task is
				// restored.
				if (!Tools.Have("11_minigame_4_element_1"))
				{
					ToolFoundScreen.Show(Tools.Add("11_minigame_4_element_1"));
				}
			}
		},
		false);
		
		m_zoneRevisitDialog.cursor = Cursor.Type.Zoom;
		m_zoneRevisitDialog.onMouseClick += (a) =>
		{
			var video = PlayDialogMovie(MOVIE_ALCHEMIST_REVISIT, MOVIE_DURATION_ALCHEMIST_REVISIT, string.Empty, string.Empty);
			
			video.onFinish += () =>
			{
				// Leaves through the back portal's link to the lab once the revisit movie
				// finishes.
				GoToLevel(m_portalBack);
			};
		};
	}
}
