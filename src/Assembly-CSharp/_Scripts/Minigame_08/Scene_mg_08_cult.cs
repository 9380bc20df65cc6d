// Scene_mg_08_cult.cs
//
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Runs the InfectionFields in list order behind a sliding background. It saves the index of the
/// current field in GameState so a later visit resumes at that field.
/// </summary>
public class Scene_mg_08_cult : MinigameScene
{	
	[SerializeField]
	private List<InfectionField> m_fields;
	private InfectionField m_currentField;

	[SerializeField]
	private MonoBehaviourEx m_gameFieldBg;
	/// <summary>
	/// Guards the slides so opening acts only when closed and closing only when open.
	/// </summary>
	private bool m_gameFieldOpened;
	/// <summary>
	/// One-shot callbacks that run after the background finishes sliding open or closed, and are
	/// then cleared.
	/// </summary>
	private Action m_onGameFieldOpen;
	private Action m_onGameFieldClose;
	[SerializeField]
	private Vector3 m_openedFieldShift = Vector3.zero;

	[SerializeField]
	private ActiveZone m_zoneApplyKeySh;

	[SerializeField]
	private CompositionSequence m_animApplyKey;
	[SerializeField]
	private CompositionSequence m_animDoor;
	[SerializeField]
	private CompositionSequence m_animUp;
	[SerializeField]
	private CompositionSequence m_animLoose;
	[SerializeField]
	private CompositionSequence m_animWin;

	[SerializeField]
	private CompositionSequence m_animSkulAppear;
	[SerializeField]
	private CompositionSequence m_animSpitLeftAppear;
	[SerializeField]
	private CompositionSequence m_animSpitRightAppear;

	[SerializeField]
	private Button m_buttonReset;

	/// <summary>
	/// GameState key for the index of the current field, stored as a float.
	/// </summary>
	public const string GS_CURRENT_FIELD = "08_mg_kult_logo_current_field";

	public override void Awake()
	{
		base.Awake ();

		m_animApplyKey.Stop();
		m_animDoor.Stop();
		m_animLoose.StopAndHide();
		m_animSkulAppear.StopAndHide();
		m_animSpitLeftAppear.StopAndHide();
		m_animSpitRightAppear.StopAndHide();
		m_animUp.Stop();
		m_animUp.Rewind(false);
		m_animUp.Rewind(true);
		m_animWin.StopAndHide();

		m_returnLocationID = "08_cabinet";
	}
	/// <summary>
	/// Every field starts hidden. A win advances through NextField, and a loss triggers the same
	/// handler as the reset button. The reset button stays disabled until a field has opened.
	/// </summary>
	public override void Start () 
	{
	   base.Start ();

		readyToPlay = false;

		GenericPanel<InventoryPanel>.Show ();
		GenericPanel<MinigamePanel>.Hide ();

		foreach(InfectionField field in m_fields)
		{
			field.Hide();
			field.OnWin += NextField;
			field.OnLoose += (Action<InfectionField>) ((InfectionField field1) =>
			   {
					Reset(m_buttonReset);
				}
			);
		}

		m_buttonReset.onMouseClick += Reset;
		m_buttonReset.Disable();

		AddApplyToolTask("08_key_sh", m_zoneApplyKeySh, (Task task) =>
		{
			GenericPanel<InventoryPanel>.Hide ();
			GenericPanel<MinigamePanel>.Show ();
			readyToPlay = true;

			m_zoneApplyKeySh.Hide();
			// On the first key use, the key and door animations play in turn before the game
			// starts. When the task is already complete, both animations are rewound instead and
			// the game starts at once.
			if(!task.complete)
			{
				PlayAnimWithSound(m_animApplyKey, "08_mg_cult/mg_05_cult", false).onFinish += (CompositionSequence anim) =>
				{
					PlayAnimWithSound(m_animDoor, string.Empty, false).onFinish += (CompositionSequence animDoor) =>
					{
						ActivateGame();
					};
				};
			}
			else
			{
				m_animDoor.Show();
				m_animDoor.Rewind(false);
				m_animDoor.Rewind(true);

				m_animApplyKey.Rewind(false);
				m_animApplyKey.Rewind(true);

				ActivateGame();
			}
		}, "08_mg_lult_logo_apply_key_zone", false);
	}

	/// <summary>
	/// The saved float is cast back to int to pick the field. The spit decorations for fields
	/// already passed are restored: one for index 1 and both for index 2. With no saved value,
	/// field 0 is chosen and saved.
	/// </summary>
	private void ActivateGame()
	{
		if(GameState.Has(GS_CURRENT_FIELD))
		{
			int field = (int)(float)GameState.Get(GS_CURRENT_FIELD, -1.0f);
			m_currentField = m_fields[field];
			switch(m_fields.IndexOf(m_currentField))
			{
			case 1:
				m_animSpitLeftAppear.Show();
				m_animSpitLeftAppear.Rewind(false);
				m_animSpitLeftAppear.Rewind(true);
				break;
			case 2:
				m_animSpitLeftAppear.Show();
				m_animSpitLeftAppear.Rewind(false);
				m_animSpitLeftAppear.Rewind(true);
				m_animSpitRightAppear.Show();
				m_animSpitRightAppear.Rewind(false);
				m_animSpitRightAppear.Rewind(true);
				break;
			}
		}
		else
		{
			m_currentField = m_fields[0];
			GameState.Set(GS_CURRENT_FIELD, 0.0f);
		}
		m_currentField.Show();
		// The reset button is enabled only after the background has slid open.
		m_onGameFieldOpen += m_buttonReset.Enable;
		OpenGameField();
	}

	/// <summary>
	/// Plays the reward animation for the field just won while input is blocked. Then it either
	/// slides the background closed, swaps in and saves the next field and reopens, or completes
	/// the scene after the last field.
	/// </summary>
	private void NextField(InfectionField prev)
	{
		CompositionSequence anim = null;
		string soundAnim = string.Empty;

		switch(m_fields.IndexOf(prev))
		{
		case 0:
			anim = m_animSpitLeftAppear;
			soundAnim = "08_mg_cult/mg_05_cult_4";
			break;
		case 1:
			anim = m_animSpitRightAppear;
			soundAnim = "08_mg_cult/mg_05_cult_5";
			break;
		case 2:
			anim = m_animSkulAppear;
			soundAnim = "08_mg_cult/mg_05_cult_6";
			break;
		}
		
		m_inputBlocker.Show();
		PlayAnimWithSound(anim, soundAnim, false).onFinish += (CompositionSequence ani) =>
		{
			m_inputBlocker.Hide();
			if(prev != m_fields[m_fields.Count - 1])
			{
				m_currentField = m_fields[m_fields.IndexOf(prev)+1];
				GameState.Set(GS_CURRENT_FIELD, (float) m_fields.IndexOf(m_currentField));
				m_onGameFieldClose = () =>
				{
					prev.Hide();
					prev.gameObject.SetActive(false);
					m_currentField.Show();
					OpenGameField();
				};
				m_onGameFieldOpen = m_buttonReset.Enable;
				CloseGameField();
				m_buttonReset.Disable();
			}
			else
			{
				OnComplete();
			}
		};
	}

	/// <summary>
	/// The button stays disabled while the background closes, the field resets and the background
	/// reopens. Handlers are added with +=, so repeated calls before a slide finishes stack up and
	/// all run together.
	/// </summary>
	private void Reset(MouseResponder resp)
	{
		(resp as Button).Disable();
		m_onGameFieldClose += () => 
		{
			m_currentField.Reset();
			OpenGameField();
		};
		m_onGameFieldOpen += (resp as Button).Enable;
		CloseGameField();
	}
	/// <summary>
	/// Slides the background back by the open shift over 0.5 s, then runs the pending close
	/// callback. If it is already closed, nothing moves and the callback stays queued.
	/// </summary>
	private void CloseGameField()
	{
		if(m_gameFieldOpened)
		{
			m_gameFieldOpened = !m_gameFieldOpened;
			PlaySound("08_mg_cult/mg_05_cult_3", false);
			m_gameFieldBg.RunAction(
					Actions.Sequence.Create(
					Actions.MoveBy.Create(0.5f, - m_openedFieldShift),
					Actions.CallFunc.Create(OnGameFieldClose)
					)
				);
		}
	}

	private void OpenGameField()
	{
		if(!m_gameFieldOpened)
		{
			m_gameFieldOpened = !m_gameFieldOpened;
			PlaySound("08_mg_cult/mg_05_cult_3", false);
			m_gameFieldBg.RunAction(
					Actions.Sequence.Create(
					Actions.MoveBy.Create(0.5f, m_openedFieldShift),
					Actions.CallFunc.Create(OnGameFieldOpen)
					)
				);
		}
	}

	/// <summary>
	/// Clearing after the call makes each queued action run only once.
	/// </summary>
	private void OnGameFieldClose()
	{
		if(m_onGameFieldClose != null)
		{
			m_onGameFieldClose();
			m_onGameFieldClose = null;
		}
	}

	private void OnGameFieldOpen()
	{
		if(m_onGameFieldOpen != null)
		{
			m_onGameFieldOpen();
			m_onGameFieldOpen = null;
		}
	}

	/// <summary>
	/// Turns off the automatic return so the win animation can play first, and its finish triggers
	/// the return to the parent location.
	/// </summary>
	public override void OnComplete()
	{
		m_needReturnToParentLocationOnComplete = false;
		
		base.OnComplete ();

		m_inputBlocker.Show();
		PlayAnimWithSound(m_animWin, string.Empty, false).onFinish += (CompositionSequence anim) =>
		{
			ReturnToParentLocation();
		};
	}

	/// <summary>
	/// The base skip runs only after the skull animation ends. Spit animations not yet visible are
	/// shown and played at the same time.
	/// </summary>
	public override void OnSkip()
	{
		m_inputBlocker.Show();
		if(!m_animSkulAppear.visible)
		{
			PlayAnimWithSound(m_animSkulAppear, string.Empty, false).onFinish += (CompositionSequence anim) =>
			{
				base.OnSkip ();
			};
		}
		if(!m_animSpitLeftAppear.visible)
		{
			m_animSpitLeftAppear.ShowAndPlay();
		}
		if(!m_animSpitRightAppear.visible)
		{
			m_animSpitRightAppear.ShowAndPlay();
		}
	}
}
