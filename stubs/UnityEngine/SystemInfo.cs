// Stand-in for Unity: SystemInfo, facts about the machine (the player stands for a Windows 7 PC).
namespace UnityEngine
{
    /// <summary>
    /// operatingSystem always returns this fixed Windows 7 string in this stub, unlike Unity, which
    /// reports the system the player is actually running on.
    /// </summary>
    public static class SystemInfo
    {
        // Unity's wording on Windows 7, which the game's WindowsOS reads.
        public static string operatingSystem { get { return "Windows 7 Service Pack 1 (6.1.7601) 64bit"; } }
    }
}
