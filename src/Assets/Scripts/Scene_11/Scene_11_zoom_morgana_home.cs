/// <summary>
/// Wide close-up whose Awake and Start only call the base class.
/// </summary>
public class Scene_11_zoom_morgana_home : ZoomSceneWide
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
