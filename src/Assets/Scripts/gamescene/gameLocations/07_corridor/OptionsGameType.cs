/// <summary>
/// The names of the game types (difficulty) of the options, as values of ProfileOptions.GameType,
/// the type saved in the profile options. Casual is the regular game, with all the help.
/// </summary>
public static class OptionsGameType
{
	public const ProfileOptions.GameType Casual = ProfileOptions.GameType.Regular;
}
