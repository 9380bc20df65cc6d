/// <summary>
/// What an observer of the NotificationCenter receives: the name posted, who posted it and what came with it.
/// </summary>
public class Notification
{
	private string m_name;
	private object m_sender;
	private object m_userInfo;

	public Notification(string name, object sender, object userInfo)
	{
		m_name = name;
		m_sender = sender;
		m_userInfo = userInfo;
	}

	public string name
	{
		get { return m_name; }
	}

	public object sender
	{
		get { return m_sender; }
	}

	public object userInfo
	{
		get { return m_userInfo; }
	}
}
