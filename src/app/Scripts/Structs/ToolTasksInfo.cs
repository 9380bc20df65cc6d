/// <summary>
/// Copied by value, so setting available on a copy leaves the original unchanged.
/// </summary>
public struct ToolTasksInfo
{
    public string zoneName;//название зоны задания
    public bool available;//на сколько возможно выполнить относящиеся к данному предмету задания
}
