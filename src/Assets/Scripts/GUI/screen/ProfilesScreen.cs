/*
 * Lists the saved profiles in slot sprites whose names contain "textZone" and lets the player
 * create, delete and choose one. m_lables[i] is always parented to m_textZones[i], so a list index
 * means the same slot in both lists. Slot frame 0 is normal, 1 is hover and 2 is selected, and
 * m_selectedIndex is -1 when nothing is selected. OK or Enter makes the selected name current,
 * applies and saves profiles, posts "ProfileChoosed" and closes. With no profiles, the new-profile
 * dialog opens with Cancel disabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ProfilesScreen : Screen
{
	private const int MAX_PROFILES = 7;

	private const float CHARACTER_SIZE = 12f;

	private const string FONT_RESOURCE_NAME = "mtcorsva";

	private const string PROFILE_SPRITE_NAME_KEY = "textZone";

	[SerializeField]
	private Button m_btnNew;

	[SerializeField]
	private Button m_btnOk;

	[SerializeField]
	private Button m_btnDelete;

	[SerializeField]
	private ColorPlane m_planeFade;

	private List<TextMesh> m_lables = new List<TextMesh>();

	private List<Sprite> m_textZones = new List<Sprite>();

	/// <summary>
	/// -1 means no slot is selected. Any other value indexes both lists.
	/// </summary>
	private int m_selectedIndex = -1;

	private Color32 m_textColor = new Color32(241, 234, 180, byte.MaxValue);

	public override void Start()
	{
		base.Start();
		Sprite[] objects = this.GetObjects<Sprite>(false);
		foreach (Sprite sprite in objects)
		{
			if (!sprite.name.Contains("textZone"))
			{
				continue;
			}
			m_textZones.Add(sprite);
			sprite.onMouseClick += delegate(MouseResponder responder)
			{
				// Only slots that hold a label react. IndexOf maps the clicked sprite back to its
				// slot index.
				if (responder.GetObject<TextMesh>(string.Empty) != null)
				{
					Select(m_textZones.IndexOf(responder as Sprite));
				}
			};
			sprite.onMouseEnter += delegate(MouseResponder responder)
			{
				if (responder.GetObject<TextMesh>(string.Empty) != null)
				{
					HighLight(m_textZones.IndexOf(responder as Sprite), true);
				}
			};
			sprite.onMouseLeave += delegate(MouseResponder responder)
			{
				if (responder.GetObject<TextMesh>(string.Empty) != null)
				{
					HighLight(m_textZones.IndexOf(responder as Sprite), false);
				}
			};
		}
		m_btnNew.onMouseClick += delegate(MouseResponder btnNew)
		{
			if (CanAddProfile)
			{
				// For the first profile the dialog opens with Cancel disabled, so a name has to be
				// entered.
				if (m_lables.Count == 0)
				{
					ShowNewProfileScreen(true);
				}
				else
				{
					ShowNewProfileScreen(false);
				}
			}
			else
			{
				MessageDialog.DoShow("message_dialog", Localization.GetString("profile_many_players"));
			}
		};
		m_btnDelete.onMouseClick += delegate(MouseResponder btnDelete)
		{
			if (m_lables.Count > 0 && m_selectedIndex != -1)
			{
				RequestDialog<bool>.DoShow("yesno_dialog", delegate(RequestDialog<bool> dialog)
				{
					if (dialog.result)
					{
						// Removing a label shifts later labels down one index. ResortLables
						// re-parents them into the lower slots before slot 0 is selected.
						DeleteLabel(m_selectedIndex);
						ResortLables();
						if (m_lables.Count > 0)
						{
							Select(0);
						}
						else
						{
							Unselect();
							NotificationCenter.Post("LastProfileDelete", this, null);
						}
					}
					// Whenever no profile is left after the dialog, a new one is requested with
					// Cancel disabled.
					if (m_lables.Count == 0)
					{
						ShowNewProfileScreen(true);
					}
				}, Localization.GetString("profile_want_delete"));
			}
		};
		m_btnOk.onMouseClick += LoadAnotherProfile;
		string[] profileNames = Profiles.GetProfileNames();
		foreach (string text in profileNames)
		{
			AddLabel(text);
		}
		// Selects the label whose text matches the current profile's name. If none matches,
		// nothing is selected.
		for (int j = 0; j < m_lables.Count; j++)
		{
			if (Profiles.current != null && Profiles.current.name == m_lables[j].text)
			{
				Select(j);
			}
		}
		if (m_lables.Count == 0)
		{
			ShowNewProfileScreen(true);
		}
	}

	private void LoadAnotherProfile(MouseResponder responder)
	{
		// Does nothing when there is no valid selection, such as an Enter press with index -1.
		if (m_selectedIndex < 0 || m_selectedIndex >= m_lables.Count)
		{
			return;
		}
		Profile current = Profiles.current;
		Profiles.SetCurrent(m_lables[m_selectedIndex].text);
		Profiles.ApplyCurrent();
		// When the chosen profile is the one already current, the live window mode is copied into
		// its options before the save.
		if (current == Profiles.current)
		{
			Profiles.current.options.fullScreen = UnityEngine.Screen.fullScreen;
		}
		NotificationCenter.Post("ProfileChoosed", this, null);
		Profiles.Save();
		Close();
	}

	/// <summary>
	/// Parents the text to slot index with a local z of -1 so it sits in front of the slot. The
	/// color is set on the shared material, so it applies to every text that uses that material.
	/// </summary>
	private TextMesh CreateText(string text, int index, string fontName)
	{
		TextMesh textMesh = TextMeshExtensions.CreateTextMesh(text, fontName, 0f, false, 2f, string.Empty);
		textMesh.characterSize = 12f;
		textMesh.transform.parent = m_textZones[index].transform;
		textMesh.transform.localPosition = new Vector3(0f, 0f, -1f);
		textMesh.renderer.sharedMaterial.color = m_textColor;
		return textMesh;
	}

	private void AddLabel(string text)
	{
		// The label goes into the next free slot, m_lables.Count, so this relies on a free slot
		// being left, which CanAddProfile checks before a new name is requested.
		m_lables.Add(CreateText(text, m_lables.Count, "mtcorsva"));
		Profiles.AddProfile(text);
	}

	/// <summary>
	/// After the removal the first remaining profile becomes current.
	/// </summary>
	private void DeleteLabel(int index)
	{
		Profiles.Remove(m_lables[index].text);
		UnityEngine.Object.DestroyImmediate(m_lables[index].gameObject);
		m_lables.RemoveAt(index);
		if (m_lables.Count > 0)
		{
			Profiles.SetCurrent(m_lables[0].text);
		}
	}

	private void Select(int index)
	{
		// Opacity is restored here because Unselect hides the slot by setting it to 0.
		m_textZones[index].opacity = 1f;
		if (m_selectedIndex != -1)
		{
			m_textZones[m_selectedIndex].frame = 0;
		}
		m_selectedIndex = index;
		m_textZones[index].frame = 2;
	}

	private void HighLight(int index, bool enable)
	{
		// The selected slot ignores hover, so moving the mouse over it never clears its frame 2.
		if (index != m_selectedIndex)
		{
			m_textZones[index].frame = ((!enable) ? 0 : 1);
		}
	}

	private bool IsExistName(string name)
	{
		// The match is trimmed and case-insensitive. Example: "  anna" matches an existing "ANNA".
		name = name.Trim();
		foreach (TextMesh lable in m_lables)
		{
			if (name.ToUpper() == lable.text.ToUpper())
			{
				return true;
			}
		}
		return false;
	}

	private void ShowNewProfileScreen(bool isDisableCancel)
	{
		RequestDialog<string>.DoShow("newProfile", delegate(RequestDialog<string> dialog)
		{
			// An empty result means the dialog was cancelled. A duplicate name shows a message,
			// and any other name is added and selected as the last slot.
			if (dialog.result != string.Empty)
			{
				if (IsExistName(dialog.result))
				{
					MessageDialog.DoShow("message_dialog", Localization.GetString("profile_name_taken"));
				}
				else
				{
					AddLabel(dialog.result);
					Select(m_lables.Count - 1);
				}
			}
		}, null, isDisableCancel);
	}

	private void Unselect()
	{
		if (m_selectedIndex != -1)
		{
			m_textZones[m_selectedIndex].opacity = 0f;
			m_selectedIndex = -1;
		}
	}

	/// <summary>
	/// Re-parents each label to the slot at its current index. Slots past the label count are left
	/// empty.
	/// </summary>
	private void ResortLables()
	{
		for (int i = 0; i < m_textZones.Count; i++)
		{
			if (m_lables.Count <= i)
			{
				break;
			}
			m_lables[i].transform.parent = m_textZones[i].transform;
			m_lables[i].transform.localPosition = new Vector3(0f, 0f, -1f);
		}
	}

	public override void OnResignTop()
	{
		FadeOut();
		foreach (TextMesh lable in m_lables)
		{
			lable.FadeOutOldWay();
		}
		base.OnResignTop();
	}

	public override void OnBecameTop()
	{
		FadeIn();
		foreach (TextMesh lable in m_lables)
		{
			// Alpha is forced to 1 on each label's material before the fade-in so the fade starts
			// from full opacity.
			Color color = lable.renderer.material.color;
			color.a = 1f;
			lable.renderer.material.color = color;
			lable.FadeInOldWay(1f);
		}
		base.OnBecameTop();
	}

	public override void FadeIn(float to)
	{
		base.FadeIn(to);
		foreach (TextMesh lable in m_lables)
		{
			lable.FadeInOldWay(to);
		}
	}

	public override void FadeOut()
	{
		base.FadeOut();
		foreach (TextMesh lable in m_lables)
		{
			lable.FadeOutOldWay();
		}
	}

	private void Close()
	{
		// A missing fade plane does not block closing. Otherwise its ignoreMouse flag guards
		// against popping twice.
		if (!(m_planeFade != null) || !m_planeFade.ignoreMouse)
		{
			if (m_screenStack != null)
			{
				m_screenStack.Pop(this);
			}
			if (m_planeFade != null)
			{
				m_planeFade.ignoreMouse = true;
			}
			m_btnDelete.Disable();
			m_btnNew.Disable();
			m_btnOk.Disable();
		}
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
		if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
		{
			LoadAnotherProfile(m_btnOk);
		}
		// Arrow keys move the selection one slot and stop at both ends. With nothing selected,
		// Down goes to slot 0.
		if (Input.GetKeyDown(KeyCode.DownArrow) && m_selectedIndex + 1 < m_lables.Count)
		{
			Select(m_selectedIndex + 1);
		}
		if (Input.GetKeyDown(KeyCode.UpArrow) && m_selectedIndex - 1 >= 0)
		{
			Select(m_selectedIndex - 1);
		}
	}

	public static bool CanAddProfile
	{
		get
		{
			// The limit of 7 matches MAX_PROFILES.
			return Profiles.Count < 7;
		}
	}
}
