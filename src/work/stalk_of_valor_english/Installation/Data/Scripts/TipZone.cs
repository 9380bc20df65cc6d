/*
 * Clicking the zone asks the scene on top of the screen stack to show the tip m_tipKey.
 */
using UnityEngine;
public class TipZone : ActiveZone
{
	[SerializeField]
	private string m_tipKey;
	public override void Awake()
	{
		base.Awake();
		onMouseClick += (resp)=>
		{
			ShowTip(m_tipKey);
		};
	}
	public static void ShowTip(string tipID)
	{
		Scene scene = null;
		scene = App.screenStack.Top().GetComponent<Scene>();
		// Nothing happens when the top screen has no Scene component.
		if (scene == null)
		{
			return;
		}
		scene.ShowTip(tipID);
	}
}
