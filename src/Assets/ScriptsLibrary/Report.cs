/// <summary>
/// Receives notices of game events: menus shown, levels and mini-games started or finished,
/// achievements, purchases and profile changes. Every method is an empty virtual, so a plain
/// Report, the one PublisherLib falls back to, ignores them all, and a subclass overrides only the
/// events it records. The nested enums name why an upsell screen appeared and which purchase-screen
/// button was tapped.
/// </summary>
public class Report {

	public Report() { }

	public virtual void MainMenuShow() { }

	public virtual void RateMainMenuCanceled() { }

	public virtual void OptionsShown() { }

	public virtual void PurchaseMainMenuShown() { }

	public enum UpsellScreenReason {
		MainMenu,
		Extras,
		DemoComplete
	}
	public virtual void UpsellScreenShown(UpsellScreenReason source) { }

	public virtual void LevelStart(string levelID) { }

	public virtual void LevelFinish(string levelID) { }

	public virtual void MiniGamesStart(string miniGameID) { }

	public virtual void MiniGameSkipped(string miniGameID) { }

	public virtual void MiniGameFinished(string miniGameID, bool skipped = false) { }

	public virtual void AchievementEarned(string achievementID) { }

	public virtual void TellAFriendTapped() { }

	public enum IAPAction {
		BuyButtonTap,
		AlreadyPurchsedBtnTap,
		LeterBtnTap,
		CloseBtnTap
	}

	public virtual void IAPButonTapped(IAPAction action) { }

	public virtual void GameCompleted() { }

	public virtual void ProfileChanged(Profile newProfile) { }

	public virtual void MainMenuButtonClicked(string buttonName) { }

	public virtual void MovieWatched(string movienName, bool skipped) { }

	public virtual void InAppPurchased(string id, float price = -1f) { }

	public virtual void FullContentUnlocked() { }
}
