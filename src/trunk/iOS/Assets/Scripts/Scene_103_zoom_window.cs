/*
 * Opens the window in two stages that share one animation, split at ANIM_NAIL_FIRST_PART_DURATION:
 * the nail plays the first 0.9 seconds, then the second zone plays the rest and closes the zoom.
 * On the complete branches the animation is rewound instead of played.
 */
using UnityEngine;

public class Scene_103_zoom_window : ZoomSceneTall 
{
	public const string GS_WINDOW_OPENED = "103_zoom_window_window_opened";
	private const float ANIM_NAIL_FIRST_PART_DURATION = 0.9f;

	[SerializeField] ActiveZone m_zoneApplyNail;
	[SerializeField] ActiveZone m_zoneApplyNail_1;
	[SerializeField] CompositionSequence m_animation_open;
	
	public override void Awake()
	{
		base.Awake();

		m_animation_open.Stop();
		m_zoneApplyNail_1.Hide();
	}

	public override void Start()
	{
		base.Start();

		AddApplyToolTask("103_nail", m_zoneApplyNail, delegate(Task task) { 

			m_zoneApplyNail.Hide();
			m_zoneApplyNail_1.Show();

			if (!task.complete)
			{
				GameState.Set(GS_WINDOW_OPENED);
				m_animation_open.Play();
				m_inputBlocker.Show();
				PlaySound("103/zoom_34_window_apply_nail");
				// After 0.9 seconds the timer stops the animation at the split point and lifts the
				// input blocker.
				AddTimer(ANIM_NAIL_FIRST_PART_DURATION,delegate(Timer t){
					
					m_inputBlocker.Hide();	
					m_animation_open.Stop();
				});
			}
			else 
			{
				// Rewinds to 0.9, the point where the nail stage ends.
				m_animation_open.Rewind(ANIM_NAIL_FIRST_PART_DURATION);
			}

		},"103_zoom_on_nail_applying_zone",false);

		AddTriggerTask(m_zoneApplyNail_1,delegate(Task task) {
			
			DisableWithoutClosing();		
			if (!task.complete)
			{
				// Handler is added before PlayFrom so it is in place when the remaining part
				// finishes.
				m_animation_open.onFinish += delegate(CompositionSequence obj) { 
					Close(m_closeButton); 
				};
	
				m_inputBlocker.Show();
				PlaySound("103/zoom_34_window");
				m_animation_open.PlayFrom(ANIM_NAIL_FIRST_PART_DURATION);
			}
			else 
			{
				m_animation_open.Rewind();
				m_animation_open.Hide();
			}
		},Cursor.Type.HandAnimated);
	}
}
