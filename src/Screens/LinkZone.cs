using UnityEngine;

/// <summary>
/// Active zone that opens its web link on click.
/// </summary>
public class LinkZone : ActiveZone
{
	[SerializeField]
	private string m_link = string.Empty;

	public string link
	{
		get { return m_link; }
		set { m_link = value; }
	}

	public override void Awake()
	{
		base.Awake();
		onMouseClick += OpenLink;
	}

	private void OpenLink(MouseResponder resp)
	{
		if (!string.IsNullOrEmpty(m_link)) {
			Application.OpenURL(m_link);
		}
	}
}
