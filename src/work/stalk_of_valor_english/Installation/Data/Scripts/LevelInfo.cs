using System.Collections.Generic;

/// <summary>
/// What the global hint knows of a level: its zooms and portals (with the zone leading there), its tool tasks
/// and its apply-tool tasks, each marked available when the player can use it now.
/// </summary>
public class LevelInfo
{
	private List<ZoomsInfo> m_zooms = new List<ZoomsInfo>();
	private List<PortalsInfo> m_portals = new List<PortalsInfo>();
	private List<ToolTasksInfo> m_toolTasks = new List<ToolTasksInfo>();
	private List<ApplyToolTasksInfo> m_applyToolTasks = new List<ApplyToolTasksInfo>();

	public List<ZoomsInfo> Zooms
	{
		get { return m_zooms; }
	}

	public List<PortalsInfo> Portals
	{
		get { return m_portals; }
	}

	public List<ToolTasksInfo> ToolTasks
	{
		get { return m_toolTasks; }
	}

	public List<ApplyToolTasksInfo> ApplyToolTasks
	{
		get { return m_applyToolTasks; }
	}

	public void RegisterZoom(string zoomName, string zoneName, bool available)
	{
		ZoomsInfo info = new ZoomsInfo();
		info.zoomName = zoomName;
		info.zoneName = zoneName;
		info.available = available;
		m_zooms.Add(info);
	}

	public void RegisterPortal(string levelName, string zoneName, bool available)
	{
		PortalsInfo info = new PortalsInfo();
		info.levelName = levelName;
		info.zoneName = zoneName;
		info.available = available;
		m_portals.Add(info);
	}

	public void RegisterToolTask(string zoneName, bool available)
	{
		ToolTasksInfo info = new ToolTasksInfo();
		info.zoneName = zoneName;
		info.available = available;
		m_toolTasks.Add(info);
	}

	public void RegisterApplyToolTask(string zoneName, string toolName, bool available)
	{
		ApplyToolTasksInfo info = new ApplyToolTasksInfo();
		info.zoneName = zoneName;
		info.toolName = toolName;
		info.available = available;
		m_applyToolTasks.Add(info);
	}
}
