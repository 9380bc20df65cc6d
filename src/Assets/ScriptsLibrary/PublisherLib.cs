/*
 * Holds one global instance whose virtual hooks for ads, rating, splash, support, sharing, privacy
 * and terms do nothing in this base class. Init installs a subclass instance and its Report. If
 * nothing was installed, instance and reporter fall back to new base objects.
 */
using UnityEngine;

public class PublisherLib {
	private Report m_reporter;

	protected PublisherLib() { }

	private static PublisherLib s_instance = null;

	public Report reporter {
		get {
			if (m_reporter == null) {
				Debug.Log("reporter is not initialized.");
				m_reporter = new Report();
			}
			return m_reporter;
		}
	}

	/// <summary>
	/// lib must not be null, because its reporter field is set right after.
	/// </summary>
	public static void Init(PublisherLib lib, Report reporter) {
		s_instance = lib;
		s_instance.m_reporter = reporter;
	}

	public static PublisherLib instance {
		get {
			if (s_instance == null) {
        DebugUtils.Log("PublisherLib is not initialized.");
				s_instance = new PublisherLib();
			}
			return s_instance;
		}
	}

	public virtual void ActivateMoreGames() {
	}

	public virtual void ActivateRating() {
	}

	public void ActivateRating(string sceneName) {
		// ActivateRating runs only when GameState.SetIfNot returns true for a key built from the
		// scene name.
		if (GameState.SetIfNot("rating_did_shown_for_" + sceneName, true))
			ActivateRating();
	}

	public virtual void ActivateSplash() {
	}

	public virtual void ActivateAds() {
	}

	public virtual void DeactivateAds() {
	}

	public virtual void ShowSupport() {
	}

	public virtual void TellAFriend(string emailAddress, string subject, string body) {
	}

	public virtual string GetTellAFriendLink() {
		return string.Empty;
	}

	public virtual void ShowPrivacy() {
	}

	public virtual void ShowTerms() {
	}

	public virtual void ShowRatingMessage(string title, string message, string rateBtnText, string cancelBtnText) {
	}
}
