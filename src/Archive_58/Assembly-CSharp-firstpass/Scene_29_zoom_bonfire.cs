/// <summary>
/// Wide zoom with no behaviour beyond calling its base Awake and Start.
/// </summary>
public class Scene_29_zoom_bonfire : ZoomSceneWide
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
