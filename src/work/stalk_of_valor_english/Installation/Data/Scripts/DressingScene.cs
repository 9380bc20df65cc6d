/*
 * A dressing scene that registers each child DressingItem as a trigger task and polls the shadows
 * panel until the current dressing set is complete. It then saves completion, plays the finish
 * animation and returns to m_returnLocationID.
 */
using UnityEngine;
public class DressingScene : QuestScene
{
    [SerializeField]
	protected CompositionSequence m_animFinish;
	private bool m_isComplete = false;
	public override void Awake()
	{
		base.Awake();
		m_animFinish.StopAndHide();
	}
	public override void Start() 
	{
		base.Start();
		GenericPanel<InventoryPanel>.Hide();
		if (!GlobalHint.NeedCollectGameInfo)
		{
			ShadowsPanel.Instance.ShowThis();
			ShadowsPanel.Instance.CreateSlots(this);
		}
		DressingItem[] items = GetComponentsInChildren<DressingItem>();
		foreach (DressingItem item in items)
		{
			AddTriggerTask(item);
		}
	}
	public override void DoUpdate (float timeDelta)
	{
		base.DoUpdate (timeDelta);
		// m_isComplete latches, so OnComplete runs once even though the panel flag stays true on
		// later frames.
		if (ShadowsPanel.CurrentDressingSetComplete && !m_isComplete)
		{
			m_isComplete = true;
			OnComplete();
		}
	}
	public virtual void OnComplete()
	{
		// This is the key IsComplete reads back.
		GameState.Set(this.name + SUFIX_COMPLETE, true);
		DressingBoxOnPanel.UpdateState();
		PlaySound("common/ho_end", false);
		// One second after the end sound the finish animation plays; 1.5 s after it ends, the
		// level changes.
		AddTimer(1.0f, (action)=>
		{
			PlayAnimWithSound(m_animFinish, string.Empty, false).onFinish += (anim)=>
			{
				AddTimer(1.5f, (t)=>{GoToLevel(m_returnLocationID);});
			};
		});
	}
	public static bool IsComplete(string hoName)
	{
		return (bool) GameState.Get(hoName + SUFIX_COMPLETE, false);
	}
	public override void OnLeave()
	{
		base.OnLeave();
		GenericPanel<InventoryPanel>.Show();
		if (!GlobalHint.NeedCollectGameInfo)
		{
			ShadowsPanel.Instance.HideThis();
		}
	}
	public bool BlockerVisibility
	{
		get { return m_inputBlocker.visible; }
		set {m_inputBlocker.visible = value; }
	}
}
