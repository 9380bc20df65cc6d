/// <summary>
/// Counts Use minus Unuse calls; used is true while the count is positive.
/// </summary>
public class UsageCounter {
	private int m_count;

	public void Use() {
		++m_count;
	}

	public void Unuse() {
		--m_count;
	}

	public bool used {
		get {
			return m_count > 0;
		}
	}
}
