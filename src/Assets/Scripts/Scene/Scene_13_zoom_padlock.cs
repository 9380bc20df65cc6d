/*
 * Runs a close-up of a padlocked door. Sawing the lock with "13_hacksaw" exposes an open-door
 * zone, and opening the door plays a smoke sequence before showing the portal to
 * "14_archive_cellar". Awake stops the animations and hides the door zone and the portal. Start
 * registers the hacksaw task, whose onNoTool handler plays a failed attempt, and the door trigger.
 * The complete branch of each task skips playback and sets the end state directly.
 */
using UnityEngine;

public class Scene_13_zoom_padlock : ZoomSceneWide
{
	public const string GS_DOOR_OPENED = "13_zoom_padlock_door_opened";
	[SerializeField]
	private ActiveZone m_zoneApplyHacksaw = null;
	[SerializeField]
	private ActiveZone m_zoneOpenDoor = null;
	[SerializeField]
	private ActiveZone m_portalArchiveCellar = null;
	[SerializeField]
	private CompositionSequence m_animationAttemptOpen = null;
	[SerializeField]
	private CompositionSequence m_animationCoals = null;
	[SerializeField]
	private CompositionSequence m_animationOpenDoor = null;
	[SerializeField]
	private CompositionSequence m_animationReleaseLock = null;
	[SerializeField]
	private CompositionSequence m_animationRemovalSmoke = null;
	[SerializeField]
	private CompositionSequence m_animationSmoke = null;

	public override void Awake()
	{
		base.Awake();
		m_animationAttemptOpen.Stop();
		m_animationOpenDoor.StopAndHide();
		m_animationReleaseLock.StopAndHide();
		m_animationRemovalSmoke.Stop();
		m_zoneOpenDoor.Hide();
		m_portalArchiveCellar.Hide();
		CreateLevelLink(m_portalArchiveCellar, "14_archive_cellar");
	}

	public override void Start()
	{
		base.Start();
		PlaySound("13/13_zoom_padlock", true);
		AddApplyToolTask("13_hacksaw", m_zoneApplyHacksaw, (task) =>
		{
			m_zoneApplyHacksaw.Hide();
			m_animationAttemptOpen.Hide();
			if (!task.complete)
			{
				// The finish handler is attached before the blocker is shown. Input stays blocked
				// until the release-lock animation ends, and then the tip appears.
				PlayAnimWithSound(m_animationReleaseLock, "13/13_zoom_padlock_release_lock", false).onFinish += (CompositionSequence releaseLockFinish) =>
				{
					m_inputBlocker.Hide();
					ShowTip("13_zoom_padlock_after_opening");
				};
				m_inputBlocker.Show();
				m_zoneOpenDoor.Show();
			}
			else
			{
				m_zoneOpenDoor.Show();
				// On a revisit, the released-lock picture is shown and rewound instead of played,
				// so no sound or input blocking happens.
				m_animationReleaseLock.Show();
				m_animationReleaseLock.Rewind(false);
				m_animationReleaseLock.Rewind(true);
			}
		}, "13_zoom_padlock_on_apply_saw_zone", false).onNoTool += (ApplyToolTask task) =>
		{
			m_inputBlocker.Show();
			PlayAnimWithSound(m_animationAttemptOpen, "13/13_zoom_padlock_attempt_to_open", false).onFinish += (finish) =>
			{
				m_inputBlocker.Hide();
			};
		};
		AddTriggerTask(m_zoneOpenDoor, (task) =>
		{
			m_zoneOpenDoor.Hide();
			// The release-lock object is destroyed in both branches, so m_animationReleaseLock
			// must not be used after this trigger fires.
			Destroy(m_animationReleaseLock.gameObject);
			DisableWithoutClosing();
			if (!task.complete)
			{
				GameState.Set(GS_DOOR_OPENED, true);
				PlayAnimWithSound(m_animationOpenDoor, "13/13_zoom_padlock_open_door", false).onFinish += (anim) =>
				{
					ShowTip("13_zoom_padlock_after_opening");
				};
				// Turning off cyclic lets the smoke end and fire onFinish. The handler is assigned
				// with "=", which replaces any earlier handler.
				m_animationSmoke.cyclic = false;
				m_animationSmoke.onFinish = (finishSmoke) =>
				{
					Destroy(m_animationCoals.gameObject);
					m_animationSmoke.FadeOutAndHide();
					// The smoke object is destroyed 0.25 s after its fade-out starts.
					AddTimer(0.25f, (onFadeOurFinish) => {
						Destroy(m_animationSmoke.gameObject);
					});
					m_animationRemovalSmoke.onFinish = (removalSmokeFinish) =>
					{
						Destroy(m_animationRemovalSmoke.gameObject);
						m_inputBlocker.Hide();
					};
					// The portal appears right away, but input stays blocked until the
					// removal-smoke animation ends and destroys itself.
					m_portalArchiveCellar.Show();
					m_inputBlocker.Show();
					m_animationRemovalSmoke.Play();
				};
			}
			else
			{
				// On a revisit, every smoke and coal object is destroyed and the open door is
				// shown in place, with the portal.
				Destroy(m_animationSmoke.gameObject);
				Destroy(m_animationRemovalSmoke.gameObject);
				Destroy(m_animationCoals.gameObject);
				m_animationOpenDoor.Show();
				m_animationOpenDoor.Rewind(false);
				m_animationOpenDoor.Rewind(true);
				m_portalArchiveCellar.Show();
			}
		}, Cursor.Type.HandAnimated);
	}
}
