/// <summary>
/// Opposite sides hold negated values, so negating one gives the other (N=1, S=-1).
/// </summary>
public enum Side
{
    N = 1,
    S = -1,
    W = 2,
    E = -2
}
