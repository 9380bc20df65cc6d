/*
 * Runs a lock puzzle in which two heads on a door are turned by dragging the pointer around them.
 * Two inventory items can be applied in either order, and both must be placed before the heads can
 * be dragged. Whichever is applied second shows the minigame panel and the rotate zones. Pressing
 * a head zone starts a drag, and mouse up or leave on the shared mouse zone ends it. Each release
 * checks the angle against the next of three goal angles for that head, advancing or resetting a
 * per-head counter kept in GameState. When both counters reach three, DoUpdate triggers
 * OnComplete, which plays two chained animations and returns to the corridor.
 */
using System;
using UnityEngine;

public class Scene_07_zoom_door : MinigameScene
{
	[SerializeField]
	private ActiveZone m_zoneApplyBullHead;

	[SerializeField]
	private ActiveZone m_zoneRotateRightHead;

	[SerializeField]
	private ActiveZone m_zoneRotateLeftHead;

	[SerializeField]
	private ActiveZone m_zoneForMouseEvents;

	[SerializeField]
	private ActiveZone m_zoneApplyPlate;

	[SerializeField]
	private CompositionSequence m_animHeadsRotation;

	[SerializeField]
	private CompositionSequence m_animHornRingUp;

	[SerializeField]
	private Sprite m_layerLeftBullHeadDown;

	[SerializeField]
	private Sprite m_layerLeftBullHeadUp;

	[SerializeField]
	private Sprite m_layerLeftBullHeadUpEyes;

	[SerializeField]
	private Sprite m_ringLeft;

	[SerializeField]
	private Sprite[] m_layerLeftHorns = new Sprite[2];

	[SerializeField]
	private Sprite m_layerRightBullHeadDown;

	[SerializeField]
	private Sprite m_layerRightBullHeadUp;

	[SerializeField]
	private Sprite m_layerRightBullHeadUpEyes;

	[SerializeField]
	private Sprite m_ringRight;

	[SerializeField]
	private Sprite[] m_layerRightHorns = new Sprite[2];

	[SerializeField]
	private Sprite m_layerLeftPlate;

	[SerializeField]
	private Sprite m_layerRightPlate;

	[SerializeField]
	private Sprite[] m_layerLeftNumber = new Sprite[3];

	[SerializeField]
	private Sprite[] m_layerRightNumber = new Sprite[3];

	[SerializeField]
	private Sprite m_layerRedCircleLeft;

	[SerializeField]
	private Sprite m_layerRedCircleRight;

	/// <summary>
	/// Angle the left head must be released at for its current step; reloaded from m_leftGoals in
	/// Start and after each release.
	/// </summary>
	private float m_leftHeadGoalAngle = 90f;

	private float m_rightHeadGoalAngle = 90f;

	private bool m_rotateWasStarted;

	private bool m_rightHeadCanRotate;

	private bool m_leftHeadCanRotate;

	/// <summary>
	/// Count of consecutive correct releases for the left head, 0 to 3; it is also the index into
	/// m_leftGoals and the number of number sprites shown.
	/// </summary>
	private int m_currentLeft;

	private int m_currentRight;

	/// <summary>
	/// Three goal angles per head, in the 0-360 range that RotateHead produces; a head finishes
	/// only after matching all three in order.
	/// </summary>
	private float[] m_leftGoals = new float[3]
	{
		90f,
		260f,
		90f
	};

	private float[] m_rightGoals = new float[3]
	{
		25f,
		218f,
		43f
	};

	/// <summary>
	/// Angle at which the rotation sound last played; the sound repeats each time the drag moves at
	/// least 8 degrees away from it.
	/// </summary>
	private float m_prevHeadAngle;

	private const float ANGLE_VARIATION = 8f;

	private const float DURATION_OF_180_DEG_ROTATION = 0.5f;

	private const float MIN_ANGLE_FOR_SOUND = 8f;

	public override void Awake()
	{
		base.Awake();
		// Hides every head, ring, horn, plate, number and highlight layer; Start and the apply
		// callbacks show whatever the saved progress calls for.
		m_layerLeftBullHeadDown.Hide();
		m_layerLeftBullHeadUp.Hide();
		m_layerLeftBullHeadUpEyes.Hide();
		m_ringRight.Hide();
		m_ringLeft.Hide();
		Sprite[] layerRightHorns = m_layerRightHorns;
		foreach (Sprite sprite in layerRightHorns)
		{
			sprite.Hide();
		}
		Sprite[] layerLeftHorns = m_layerLeftHorns;
		foreach (Sprite sprite2 in layerLeftHorns)
		{
			sprite2.Hide();
		}
		m_layerRightBullHeadDown.Hide();
		m_layerRightBullHeadUpEyes.Hide();
		m_layerLeftPlate.Hide();
		m_layerRightPlate.Hide();
		m_layerRedCircleLeft.Hide();
		m_layerRedCircleRight.Hide();
		m_zoneRotateLeftHead.Hide();
		m_zoneRotateRightHead.Hide();
		m_animHeadsRotation.StopAndHide();
		m_animHornRingUp.StopAndHide();
		m_layerRightBullHeadUp.Hide();
		Sprite[] layerLeftNumber = m_layerLeftNumber;
		foreach (Sprite sprite3 in layerLeftNumber)
		{
			sprite3.Hide();
		}
		Sprite[] layerRightNumber = m_layerRightNumber;
		foreach (Sprite sprite4 in layerRightNumber)
		{
			sprite4.Hide();
		}
		m_returnLocationID = "07_corridor";
	}

	public override void Start()
	{
		base.Start();
		MinigamePanel.Hide();
		InventoryPanel.Show();
		readyToPlay = false;
		GameState.Set("07_zoom_door_left_head_rotation", 0f);
		GameState.Set("07_zoom_door_right_head_rotation", 0f);
		// The saved head state is a float written by DeactivateSingleRotation; it is turned into
		// text and parsed back as a whole count, so 2f gives 2.
		m_currentRight = int.Parse(((float)GameState.Get("07_zoom_door_right_head_state", 0f)).ToString());
		m_currentLeft = int.Parse(((float)GameState.Get("07_zoom_door_left_head_state", 0f)).ToString());
		// Ending a drag: both release and leaving the zone wake the scrolled view and score any
		// head that was being turned.
		m_zoneForMouseEvents.onMouseUp += delegate
		{
			ScrolledView component = scene.GetComponent<ScrolledView>();
			if (component != null)
			{
				component.WakeUp();
			}
			DeactivateRotations();
		};
		m_zoneForMouseEvents.onMouseLeave += delegate
		{
			ScrolledView component2 = scene.GetComponent<ScrolledView>();
			if (component2 != null)
			{
				component2.WakeUp();
			}
			DeactivateRotations();
		};
		m_zoneRotateRightHead.cursor = Cursor.Type.HandAnimated;
		// Pressing a head puts the scrolled view to sleep, so the drag turns the head instead of
		// panning the view.
		m_zoneRotateRightHead.onMouseDown += delegate
		{
			ScrolledView component3 = scene.GetComponent<ScrolledView>();
			if (component3 != null)
			{
				component3.Sleep();
			}
			ActivateRightRotation();
		};
		m_zoneRotateLeftHead.cursor = Cursor.Type.HandAnimated;
		m_zoneRotateLeftHead.onMouseDown += delegate
		{
			ScrolledView component4 = scene.GetComponent<ScrolledView>();
			if (component4 != null)
			{
				component4.Sleep();
			}
			ActivateLeftRotation();
		};
		// Bull head and plate can be applied in either order; whichever callback runs second finds
		// the other tool already used and unlocks the puzzle.
		AddApplyToolTask("05_bull_head", m_zoneApplyBullHead, delegate(Task task)
		{
			m_zoneApplyBullHead.Hide();
			PlaySound("07/07_apply_bool_head");
			// The extra door sound plays only when task.complete is false.
			if (!task.complete)
			{
				PlaySound("07/07_zoom_door");
			}
			m_layerLeftBullHeadDown.Show();
			m_ringRight.Show();
			m_ringLeft.Show();
			Sprite[] layerRightHorns2 = m_layerRightHorns;
			foreach (Sprite sprite in layerRightHorns2)
			{
				sprite.Show();
			}
			Sprite[] layerLeftHorns2 = m_layerLeftHorns;
			foreach (Sprite sprite2 in layerLeftHorns2)
			{
				sprite2.Show();
			}
			m_layerRightBullHeadDown.Show();
			if (Tools.AlreadyBeenUsed("07_plate"))
			{
				readyToPlay = true;
				MinigamePanel.Show();
				InventoryPanel.Hide();
				m_zoneRotateLeftHead.Show();
				m_zoneRotateRightHead.Show();
				m_zoneRotateLeftHead.Show();
				m_zoneRotateRightHead.Show();
				m_layerLeftBullHeadUp.Hide();
				m_layerRightBullHeadUp.Hide();
				ShowAllReadyTip();
			}
		}, "07_zoom_door_on_head_place_click");
		AddApplyToolTask("07_plate", m_zoneApplyPlate, delegate(Task task)
		{
			m_zoneApplyPlate.Hide();
			m_layerLeftPlate.Show();
			m_layerRightPlate.Show();
			PlaySound("07/07_apply_plate");
			if (Tools.AlreadyBeenUsed("05_bull_head"))
			{
				readyToPlay = true;
				MinigamePanel.Show();
				InventoryPanel.Hide();
				m_zoneRotateLeftHead.Show();
				m_zoneRotateRightHead.Show();
				m_layerRightBullHeadDown.Show();
				m_layerLeftBullHeadDown.Show();
				m_ringRight.Show();
				m_ringLeft.Show();
				Sprite[] layerRightHorns3 = m_layerRightHorns;
				foreach (Sprite sprite in layerRightHorns3)
				{
					sprite.Show();
				}
				Sprite[] layerLeftHorns3 = m_layerLeftHorns;
				foreach (Sprite sprite2 in layerLeftHorns3)
				{
					sprite2.Show();
				}
				m_zoneRotateLeftHead.Show();
				m_zoneRotateRightHead.Show();
				m_layerLeftBullHeadUp.Hide();
				m_layerRightBullHeadUp.Hide();
				ShowAllReadyTip();
			}
		}, "07_zoom_door_on_plate_place_click");
		// Restores the number sprites for steps already matched; a saved state of 2 shows indices
		// 0 and 1.
		for (int i = 0; i < m_currentRight; i++)
		{
			m_layerRightNumber[i].Show();
		}
		for (int j = 0; j < m_currentLeft; j++)
		{
			m_layerLeftNumber[j].Show();
		}
		// An unfinished head resumes at the goal of its next step; a finished one keeps its zone
		// hidden and its eyes layer shown.
		if (!GameState.Has("07_zoom_door_left_finished"))
		{
			m_leftHeadGoalAngle = m_leftGoals[m_currentLeft];
		}
		else
		{
			m_zoneRotateLeftHead.Hide();
			m_layerLeftBullHeadUpEyes.Show();
		}
		if (!GameState.Has("07_zoom_door_right_finished"))
		{
			m_rightHeadGoalAngle = m_rightGoals[m_currentRight];
			return;
		}
		m_zoneRotateRightHead.Hide();
		m_layerRightBullHeadUpEyes.Show();
	}

	/// <summary>
	/// Called on release, after each return animation and on every frame, so a finished head's zone
	/// stays hidden even after RotateToHome shows it again.
	/// </summary>
	private void ValidateHeads()
	{
		if (GameState.Has("07_zoom_door_left_finished"))
		{
			m_layerLeftBullHeadUpEyes.Show();
			m_zoneRotateLeftHead.Hide();
		}
		if (GameState.Has("07_zoom_door_right_finished"))
		{
			m_layerRightBullHeadUpEyes.Show();
			m_zoneRotateRightHead.Hide();
		}
	}

	/// <summary>
	/// Shows the ready tip half a second later, and only once per game, because the GameState flag
	/// set with it blocks any repeat.
	/// </summary>
	private void ShowAllReadyTip()
	{
		if (!GameState.Has("07_zoom_door_when_all_ready_to_crack_tip_showed"))
		{
			AddTimer(0.5f, delegate
			{
				ShowTip("07_zoom_door_when_all_ready_to_crack");
				GameState.Set("07_zoom_door_when_all_ready_to_crack_tip_showed", true);
			});
		}
	}

	/// <summary>
	/// Scores whichever head was being dragged, then restores the default cursor.
	/// </summary>
	private void DeactivateRotations()
	{
		ValidateHeads();
		if (m_rightHeadCanRotate)
		{
			m_rightHeadCanRotate = false;
			PlaySound("07/07_zoom_dor_rotate_bool_head");
			DeactivateSingleRotation(m_layerRightBullHeadDown, m_layerRedCircleRight, m_layerRightNumber, m_zoneRotateRightHead, ref m_rightHeadGoalAngle, ref m_currentRight, m_rightGoals, "right");
		}
		if (m_leftHeadCanRotate)
		{
			m_leftHeadCanRotate = false;
			PlaySound("07/07_zoom_dor_rotate_bool_head");
			DeactivateSingleRotation(m_layerLeftBullHeadDown, m_layerRedCircleLeft, m_layerLeftNumber, m_zoneRotateLeftHead, ref m_leftHeadGoalAngle, ref m_currentLeft, m_leftGoals, "left");
		}
		m_zoneForMouseEvents.cursor = Cursor.Type.Default;
		App.PushCursor(Cursor.Type.Default);
	}

	/// <summary>
	/// Scores one release by checking the angle under the pointer against the current goal. A match
	/// shows the highlight and the next number and advances the index; a miss hides all numbers and
	/// restarts at step 0. The index is then saved and the head animates back to 0. Finally the
	/// next goal is loaded, or, once the index reaches goals.Length (3), the head is marked
	/// finished.
	/// </summary>
	private void DeactivateSingleRotation(Sprite root, Sprite eyes, Sprite[] numbers, ActiveZone holder, ref float currentGoalAngle, ref int currentGoalIndex, float[] goals, string stateIdentificator)
	{
		// Lets the zone take clicks again; ActivateLeftRotation or ActivateRightRotation turned
		// this off for the drag.
		holder.ignoreMouse = false;
		float angle = RotateHead(root);
		if (VerifyAngle(currentGoalAngle, angle))
		{
			holder.Hide();
			eyes.Show();
			numbers[currentGoalIndex++].Show();
			PlaySound("07/07_zoom_door_true_cod");
		}
		else
		{
			Sprite[] array = numbers;
			foreach (Sprite sprite in array)
			{
				sprite.Hide();
			}
			currentGoalIndex = 0;
		}
		// Saved under the head_state key that Start parses back on the next visit.
		GameState.Set("07_zoom_door_" + stateIdentificator + "_head_state", (float)currentGoalIndex);
		RotateToHome(angle, root, eyes, holder);
		if (currentGoalIndex < goals.Length)
		{
			currentGoalAngle = goals[currentGoalIndex];
		}
		else
		{
			holder.Hide();
			GameState.Set("07_zoom_door_" + stateIdentificator + "_finished", true);
		}
	}

	/// <summary>
	/// True when the angle lies within 8 degrees of the goal, inclusive, compared without wrapping
	/// at 360; for a goal of 25, angles from 17 to 33 pass.
	/// </summary>
	private static bool VerifyAngle(float currentGoalAngle, float angle)
	{
		return currentGoalAngle + 8f >= angle && currentGoalAngle - 8f <= angle;
	}

	/// <summary>
	/// Starts a drag on the right head; ignoring the mouse on its own zone lets the up and leave
	/// events reach m_zoneForMouseEvents.
	/// </summary>
	private void ActivateRightRotation()
	{
		m_rightHeadCanRotate = true;
		m_zoneRotateRightHead.ignoreMouse = true;
		m_zoneForMouseEvents.cursor = Cursor.Type.Hand;
	}

	private void ActivateLeftRotation()
	{
		m_leftHeadCanRotate = true;
		m_zoneRotateLeftHead.ignoreMouse = true;
		m_zoneForMouseEvents.cursor = Cursor.Type.Hand;
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
		// Both heads are done (index 3 of 3): the head layers are hidden and completion starts,
		// with SetIfNot making OnComplete run only on the first such frame.
		if (m_currentLeft == m_leftGoals.Length && m_currentRight == m_rightGoals.Length)
		{
			m_layerLeftBullHeadDown.Hide();
			m_layerLeftBullHeadUpEyes.gameObject.SetActive(false);
			m_layerRedCircleLeft.Hide();
			m_layerRedCircleRight.Hide();
			m_layerRightBullHeadDown.Hide();
			m_layerRightBullHeadUpEyes.gameObject.SetActive(false);
			if (GameState.SetIfNot("07_zoom_door_win_animation_started", true))
			{
				OnComplete();
			}
		}
		else
		{
			// During a drag the highlight is visible only while the current angle would pass
			// VerifyAngle, which gives live feedback before release.
			if (m_rightHeadCanRotate)
			{
				m_layerRedCircleRight.visible = VerifyAngle(m_rightGoals[m_currentRight], RotateHead(m_layerRightBullHeadDown));
			}
			if (m_leftHeadCanRotate)
			{
				m_layerRedCircleLeft.visible = VerifyAngle(m_leftGoals[m_currentLeft], RotateHead(m_layerLeftBullHeadDown));
			}
			ValidateHeads();
		}
	}

	public override void OnComplete()
	{
		// Cleared before base.OnComplete so the scene stays open for the animations; the corridor
		// is loaded instead after ZoomScene.DisablingTime plus both animation durations.
		m_needReturnToParentLocationOnComplete = false;
		base.OnComplete();
		m_ringRight.Hide();
		m_ringLeft.Hide();
		Sprite[] layerRightHorns = m_layerRightHorns;
		foreach (Sprite sprite in layerRightHorns)
		{
			sprite.Hide();
		}
		Sprite[] layerLeftHorns = m_layerLeftHorns;
		foreach (Sprite sprite2 in layerLeftHorns)
		{
			sprite2.Hide();
		}
		m_returnPortal.Hide();
		IngamePanel.OnBackAction = null;
		GoToLevelAt(ZoomScene.DisablingTime + m_animHeadsRotation.duration + m_animHornRingUp.duration, "07_corridor");
		// The handler is attached before the first animation plays; when that animation ends, the
		// horn ring animation follows and the scene's disabled flag is set.
		m_animHeadsRotation.onFinish += delegate(CompositionSequence anim)
		{
			anim.Hide();
			PlayAnimWithSound(m_animHornRingUp, "07/07_zoom_door_02");
			GameState.Set(base.name + SUFIX_DISABLED, true);
		};
		m_layerRightBullHeadDown.Hide();
		m_layerLeftBullHeadDown.Hide();
		PlayAnimWithSound(m_animHeadsRotation, "07/07_zoom_door_1");
	}

	/// <summary>
	/// Turns the head to face the pointer and returns that angle in degrees, from 0 to 360, taken
	/// around the sprite's global position. Each branch covers one quadrant: 0 with the pointer
	/// straight toward -y, 90 toward +x, 180 toward +y and 270 toward -x. 57.29578 converts radians
	/// to degrees.
	/// </summary>
	private float RotateHead(Sprite rootSprite)
	{
		float num = 0f;
		// Example: a pointer offset of (+1, -1) from the pivot falls to the last branch, giving
		// -atan(-1/1) = 45; an offset of (-1, -1) takes the first branch, giving 360 - 45 = 315.
		num = ((!(App.mousePosition2D.x < rootSprite.globalPos.x) || !(App.mousePosition2D.y <= rootSprite.globalPos.y)) ? ((!(App.mousePosition2D.x <= rootSprite.globalPos.x) || !(App.mousePosition2D.y > rootSprite.globalPos.y)) ? ((!(App.mousePosition2D.x > rootSprite.globalPos.x) || !(App.mousePosition2D.y >= rootSprite.globalPos.y)) ? (0f - Mathf.Atan((rootSprite.globalPos.x - App.mousePosition2D.x) / (rootSprite.globalPos.y - App.mousePosition2D.y))) * 57.29578f : Mathf.Atan((App.mousePosition2D.y - rootSprite.globalPos.y) / (App.mousePosition2D.x - rootSprite.globalPos.x)) * 57.29578f + 90f) : (0f - Mathf.Atan((App.mousePosition2D.y - rootSprite.globalPos.y) / (rootSprite.globalPos.x - App.mousePosition2D.x))) * 57.29578f + 270f) : (0f - Mathf.Atan((rootSprite.globalPos.x - App.mousePosition2D.x) / (rootSprite.globalPos.y - App.mousePosition2D.y))) * 57.29578f + 360f);
		if (Mathf.Abs(m_prevHeadAngle - num) >= 8f)
		{
			PlaySound("07/07_zoom_door_bull_head_rotation");
			m_prevHeadAngle = num;
		}
		rootSprite.Rotate(num, 0f);
		return num;
	}

	/// <summary>
	/// Animates the head back to 0 at a rate where 180 degrees takes 0.5 s, then restores its zone
	/// and hides the highlight; a release at 90 takes 0.25 s. From 180 or more it first turns to
	/// 180 at the same rate (260 gives about 0.22 s), then runs a second 0.5 s step before
	/// restoring.
	/// </summary>
	private void RotateToHome(float angle, Sprite root, Sprite eyes, ActiveZone holder)
	{
		// Resets the sound reference so the next drag measures its first 8-degree step from 0.
		m_prevHeadAngle = 0f;
		float num = 0f;
		if (angle < 180f)
		{
			num = 0.5f * angle / 180f;
			root.Rotate(0f, num);
			AddTimer(num, delegate
			{
				holder.Show();
				eyes.Hide();
				root.Show();
				ValidateHeads();
			});
			return;
		}
		num = 0.5f * (angle - 180f) / 180f;
		root.Rotate(180f, num);
		AddTimer(num, delegate
		{
			root.Rotate(0.5f, 0.5f);
			AddTimer(0.5f, delegate
			{
				holder.Show();
				eyes.Hide();
				root.Show();
				ValidateHeads();
			});
		});
	}

	/// <summary>
	/// Adds a page to the journal on the first visit.
	/// </summary>
	protected override void FirstVisit(Scene scene)
	{
		base.FirstVisit(scene);
		Screen.AddPageToJournal("chapter_01/07_door_note");
	}

	/// <summary>
	/// When the base finds no hint target, the hint points at the return portal and GameState
	/// records that the portal was hinted.
	/// </summary>
	public override Vector2? GlobalHintCandidate()
	{
		Vector2? result = base.GlobalHintCandidate();
		if (!result.HasValue)
		{
			result = m_returnPortal.globalPos;
			GameState.Set("is_transition_hinted");
			GameState.Set("is_portal_hinted", m_returnPortal.name);
		}
		return result;
	}
}
