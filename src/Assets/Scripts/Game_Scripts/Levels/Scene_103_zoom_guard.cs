/// <summary>
/// A quest scene whose Awake and Start only run the base behavior.
/// </summary>
public class Scene_103_zoom_guard : QuestScene {
    public override void Awake() {
        base.Awake();
    }
    
    public override void Start() {
        base.Start();
    }
}
