/// <summary>
/// Contract for a lock-cracking scene covering its lifecycle, per-frame updates, win checks,
/// skipping, and access to its parts.
/// </summary>
internal interface ILockCrackScene
{
    void Awake();
    void CheckWin();
    void Close(MouseResponder closeZone);
    void DoUpdate(float timeDelta);
    void Start();

    bool IsWin();
    void OnSkip();

    mg_lc_stick Stick { get; }
    ColorPlane CloseZone { get; }
    mg_lc_circles[] Circles { get; }
}
