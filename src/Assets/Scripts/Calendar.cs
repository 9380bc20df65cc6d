/// <summary>
/// The names of the game types (difficulty) as some scripts know them: each is a value of ProfileOptions.GameType,
/// the type saved in the profile options.
/// Free: the hint and the skip fill at full speed (Regular). Relax: they fill at half speed (Expert).
/// Story: no help and no skip (Hardcore).
/// </summary>
public static class Calendar
{
    public static class GameType
    {
        public const ProfileOptions.GameType Free = ProfileOptions.GameType.Regular;
        public const ProfileOptions.GameType Relax = ProfileOptions.GameType.Expert;
        public const ProfileOptions.GameType Story = ProfileOptions.GameType.Hardcore;
    }
}
