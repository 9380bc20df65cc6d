/*
 * Keeps a per-profile map of what each recorded scene offers (tasks, zooms, portals, mini quests
 * and minigame ready states) and searches it to decide whether a scene still holds something to
 * do. RewriteGameInfo stores a snapshot of a scene through CollectLevelInfo. Candidate walks those
 * snapshots, following zooms and portals recursively, while GetLevelInfo marks each scene it
 * returns as visited so the walk ends. ReloadVisitedCandidate resets that visited set before a new
 * search.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
public static class GlobalHint
{
	private static bool m_needCollectGameInfo = false;
	private static GlobalHintData s_currentGHD = null;
	/// <summary>
	/// Uses the current profile's data when one exists; otherwise a single static instance is
	/// created on first use and reused.
	/// </summary>
	public static GlobalHintData CurrentGHD
	{
		get
		{
			if (Profiles.current != null)
			{
				return Profiles.current.GlobalHintData;
			}
			else
			{
				if (s_currentGHD == null)
				{
					s_currentGHD = new GlobalHintData();
					return s_currentGHD;
				}
				else
				{
					return s_currentGHD;
				}
			}
		}
	}
	public static bool NeedCollectGameInfo
	{
		get
		{
			return m_needCollectGameInfo;
		}
		set
		{
			m_needCollectGameInfo = value;
		}
	}
	/// <summary>
	/// True while collecting, so recording can start from an empty map; otherwise true only once at
	/// least one level has been recorded.
	/// </summary>
	public static bool Available
	{
		get
		{
			if (m_needCollectGameInfo)
			{
				return true;
			}
			return CurrentGHD.GameInfo.Count > 0;
		}
	}
	public static void ShowLogIfNeeded(string message)
	{
		if (m_needCollectGameInfo)
		{
			Debug.Log(message);
		}
	}
	public static void RegisterMiniQuestInfo(string sceneName, string objectName, string readyStateName, bool readyStateValue = true)
	{
		if (Available)
		{
			ShowLogIfNeeded("+add miniquest info");
			MiniQuestsInfo info = new MiniQuestsInfo();
			info.objectName = objectName;
			info.readyStateName = readyStateName;
			info.readyStateValue = readyStateValue;
			// Mini quests are grouped per scene; Contains decides duplicates by MiniQuestsInfo's
			// own equality.
			if (!CurrentGHD.MiniQuestsInfo.ContainsKey(sceneName))
			{
				List<MiniQuestsInfo> list = new List<MiniQuestsInfo>();
				list.Add(info);
				CurrentGHD.MiniQuestsInfo.Add(sceneName, list);
			}
			else
			{
				if (!CurrentGHD.MiniQuestsInfo[sceneName].Contains(info))
				{
					CurrentGHD.MiniQuestsInfo[sceneName].Add(info);
				}
			}
		}
	}
	public static List<MiniQuestsInfo> GetMiniQuestsInfo(string sceneName)
	{
		if (CurrentGHD.MiniQuestsInfo.ContainsKey(sceneName))
		{
			return CurrentGHD.MiniQuestsInfo[sceneName];
		}
		return null;
	}
	/// <summary>
	/// Leaves only sceneName in the visited set, so a following Candidate search skips that scene
	/// and may check any other.
	/// </summary>
	public static void ReloadVisitedCandidate(string sceneName)
	{
		CurrentGHD.VisitedCandidates.Clear();
		CurrentGHD.VisitedCandidates.Add(sceneName);
	}
	public static LevelInfo GetLevelInfo(string levelName)
	{
		if (CurrentGHD.GameInfo.ContainsKey(levelName))
		{
			// Recording the name here stops Candidate from looping through zooms or portals that
			// lead back to a scene already checked.
			CurrentGHD.VisitedCandidates.Add(levelName);
			return CurrentGHD.GameInfo[levelName];
		}
		ShowLogIfNeeded("no info about " + levelName);
		return null;
	}
	public static bool? GetMGReadyState(string mgName)
	{
		if (CurrentGHD.MGReadyStatesInfo.ContainsKey(mgName))
		{
			return CurrentGHD.MGReadyStatesInfo[mgName];
		}
		return null;
	}
	/// <summary>
	/// Checks, in order, usable apply-tool tasks, available tool tasks, mini quests whose game
	/// state matches, zooms and then portals, returning true at the first hit; visited or
	/// unrecorded scenes give false.
	/// </summary>
	public static bool Candidate(string sceneName)
	{
		if (CurrentGHD.VisitedCandidates.Contains(sceneName))
		{
			return false;
		}
		bool ret = false;
		LevelInfo info = GetLevelInfo(sceneName);
		if (info == null)
		{
			return ret;
		}
		if (info.ApplyToolTasks.Count > 0)
		{
			foreach (ApplyToolTasksInfo applyTaskInfo in info.ApplyToolTasks)
			{
				if (applyTaskInfo.available)
				{
					foreach (Tool tool in Tools.GetAllAlive())
					{
						if (applyTaskInfo.toolName == tool.name)
						{
							// A tool counts when whole: with pieces 3 and piecesFound 2 it does
							// not, with 3 of 3 or with pieces 1 it does. The break leaves only the
							// tool loop, and ret stays true.
							if (tool.pieces <= 1 || tool.piecesFound >= tool.pieces)
							{
								ret = true;
								break;
							}
						}
					}
				}
			}
			if (ret)
			{
				return ret;
			}
		}
		if (info.ToolTasks.Count > 0)
		{
			foreach (ToolTasksInfo toolTaskInfo in info.ToolTasks)
			{
				if (toolTaskInfo.available)
				{
					ret = true;
					break;
				}
			}
			if (ret)
			{
				return ret;
			}
		}
		if (CurrentGHD.MiniQuestsInfo.ContainsKey(sceneName))
		{
			foreach (MiniQuestsInfo questInfo in CurrentGHD.MiniQuestsInfo[sceneName])
			{
				// A missing state reads as false, so a quest with readyStateValue false matches
				// before its state is ever set.
				if ((bool) GameState.Get(questInfo.readyStateName, false) == questInfo.readyStateValue)
				{
					ret = true;
					break;
				}
			}
			if (ret)
			{
				return ret;
			}
		}
		if (info.Zooms.Count > 0)
		{
			foreach (ZoomsInfo zoomInfo in info.Zooms)
			{
				if (zoomInfo.available)
				{
					if (Candidate(zoomInfo.zoomName))
					{
						ret = true;
						break;
					}
				}
			}
			if (ret)
			{
				return ret;
			}
		}
		if (info.Portals.Count > 0)
		{
			foreach (PortalsInfo portalInfo in info.Portals)
			{
				if (portalInfo.available)
				{
					// A minigame portal counts when its scene is itself a candidate or its
					// recorded ready state is true; a missing ready state (null) does not match.
					if (portalInfo.levelName.Contains("_mg_"))
					{
						if (Candidate(portalInfo.levelName))
						{
							ret = true;
							break;
						}
						else
						{
							if (GetMGReadyState(portalInfo.levelName) == true)
							{
								ret = true;
								break;
							}
						}
					}
					bool isProjectHaveHO = false;
					// The flag comes back true, so a portal not matched above counts only when its
					// target name ends with _ho.
					IsProjectHaveHO(ref isProjectHaveHO);
					if (isProjectHaveHO)
					{
						if (portalInfo.levelName.EndsWith("_ho"))
						{
							ret = true;
							break;
						}
					}
					else
					{
						if (Candidate(portalInfo.levelName))
						{
							ret = true;
							break;
						}
					}
				}
			}
			if (ret)
			{
				return ret;
			}
		}
		return ret;
	}
	private static void IsProjectHaveHO(ref bool projectHaveHO)
	{
		projectHaveHO = true;
		return;
	}
	/// <summary>
	/// Walks the global task and one level of its subtasks, registering each apply-tool, find-tool
	/// and trigger task by trigger name, available while its trigger takes mouse input and the task
	/// is not complete. Portal keys containing _zoom_ become zooms and the rest portals, available
	/// while they take mouse input.
	/// </summary>
	private static LevelInfo CollectLevelInfo(Scene currentScene)
	{
		LevelInfo levelInfo = new LevelInfo();
		Task globalTask = currentScene.globalTask;
		foreach (Task firstSubTask in globalTask.subTasks)
		{
			if (firstSubTask is ApplyToolTask)
			{
				ApplyToolTask applyToolTask = firstSubTask as ApplyToolTask;
				levelInfo.RegisterApplyToolTask(applyToolTask.trigger.name, applyToolTask.toolName, !applyToolTask.trigger.ignoreMouse && !applyToolTask.complete);
			}
			if (firstSubTask is FindToolTask)
			{
				FindToolTask findToolTask = firstSubTask as FindToolTask;
				// Find-tool tasks without a trigger are skipped.
				if (findToolTask.trigger)
				{
					levelInfo.RegisterToolTask(findToolTask.trigger.name, !findToolTask.trigger.ignoreMouse && !findToolTask.complete);
				}
			}
			if (firstSubTask is TriggerTask)
			{
				TriggerTask triggerTask = firstSubTask as TriggerTask;
				levelInfo.RegisterToolTask(triggerTask.trigger.name, !triggerTask.trigger.ignoreMouse && !triggerTask.complete);
			}
			if (firstSubTask.subTasks.Count > 0)
			{
				foreach (Task secondSubTask in firstSubTask.subTasks)
				{
					if (secondSubTask is ApplyToolTask)
					{
						ApplyToolTask applyToolTask = secondSubTask as ApplyToolTask;
						levelInfo.RegisterApplyToolTask(applyToolTask.trigger.name, applyToolTask.toolName, !applyToolTask.trigger.ignoreMouse && !applyToolTask.complete);
					}
					if (secondSubTask is FindToolTask)
					{
						FindToolTask findToolTask = secondSubTask as FindToolTask;
						if (findToolTask.trigger)
						{
							levelInfo.RegisterToolTask(findToolTask.trigger.name, !findToolTask.trigger.ignoreMouse && !findToolTask.complete);
						}
					}
					if (secondSubTask is TriggerTask)
					{
						TriggerTask triggerTask = secondSubTask as TriggerTask;
						levelInfo.RegisterToolTask(triggerTask.trigger.name, !triggerTask.trigger.ignoreMouse && !triggerTask.complete);
					}
				}
			}
		}
		foreach (var portal in currentScene.portals)
		{
			if (portal.Key.Contains("_zoom_"))
			{
				levelInfo.RegisterZoom(portal.Key, portal.Value.name, !portal.Value.ignoreMouse);
			}
			else
			{
				levelInfo.RegisterPortal(portal.Key, portal.Value.name, !portal.Value.ignoreMouse);
			}
		}
		return levelInfo;
	}
	/// <summary>
	/// Replaces any earlier snapshot of the scene, so the map holds its latest state; minigame
	/// scenes also store readyToPlay for GetMGReadyState.
	/// </summary>
	public static void RewriteGameInfo(Scene currentScene)
	{
		if (Available)
		{
			if (!CurrentGHD.GameInfo.ContainsKey(currentScene.name))
			{
				CurrentGHD.GameInfo.Add(currentScene.name, CollectLevelInfo(currentScene));
				ShowLogIfNeeded("+add levelinfo " + currentScene.name);
			}
			else
			{
				CurrentGHD.GameInfo[currentScene.name] = CollectLevelInfo(currentScene);
				ShowLogIfNeeded("*rewrite levelinfo " + currentScene.name);
			}
			if (currentScene is MinigameScene)
			{
				if (!CurrentGHD.MGReadyStatesInfo.ContainsKey(currentScene.name))
				{
					CurrentGHD.MGReadyStatesInfo.Add(currentScene.name, (currentScene as MinigameScene).readyToPlay);
					ShowLogIfNeeded("+add minigame ready state " + currentScene.name);
				}
				else
				{
					CurrentGHD.MGReadyStatesInfo[currentScene.name] = (currentScene as MinigameScene).readyToPlay;
					ShowLogIfNeeded("*rewrite minigame ready state " + currentScene.name);
				}
			}
		}
	}
}
