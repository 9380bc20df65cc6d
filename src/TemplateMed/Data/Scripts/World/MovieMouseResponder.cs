/// <summary>
/// Enumerates actions that cancel a movie.
/// </summary>
public enum CancelMovieAction : int
{
	/// <summary>
	/// Movie is not canceled.
	/// </summary>
	NoneCancel = 0,
	/// <summary>
	/// Movie is canceled by tap.
	/// </summary>
	CancelOnTap = 1,
	/// <summary>
	/// Movie is canceled by double tap.
	/// </summary>
	CancelOnDoubleTap = 2,
}
