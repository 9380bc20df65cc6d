/// <summary>
/// Represents a method that handles a command with its parameters and returns a result string.
/// </summary>
/// <param name="commandparams">Parameters of the command.</param>
/// <returns>Result of the command.</returns>
public delegate string CommandHandler(string[] commandparams);
