/*
 * Wide zoom scene that adds no behaviour beyond its base class.
 */
using UnityEngine;



public class Scene_31_zoom_pendant : ZoomSceneWide
{
	public override void Awake()
	{
		base.Awake();
	}

	public override void Start()
	{
		base.Start();
	}
}
