/*
 * Turns each Report event into a short command string and passes it to xpromo.Report. Only some
 * overrides include their argument: MiniGameFinished and MovieWatched send just solve or skip, and
 * InAppPurchased sends the lowercased id without the price.
 */
using UnityEngine;

public class G5Report : Report
{
    void Report(string report)
    {
        xpromo.Report(report);
    }
    
    public override void MiniGameSkipped(string miniGameID)
    {
        Report("ce_minigameskip('" + miniGameID + "')");
    }

    public override void MiniGameFinished(string miniGameID, bool skipped = false)
    {
        Report("ce_minigamecomplete("+ (skipped ? "skip" : "solve") +")");
    }

    public override void ProfileChanged(Profile newProfile)
    {
        Report("ce_profilechange()");
    }

    public override void MainMenuButtonClicked(string buttonName)
    {
        Report("ce_menubutton('" + buttonName + "')");
    }

    /// <summary>
    /// Reasons missing from the switch are sent as unknown, and DemoComplete is sent as Completed.
    /// </summary>
    public override void UpsellScreenShown(Report.UpsellScreenReason source)
    {
        string reason = "unknown";

        switch (source)
        {
            // Inside this class the simple name Report finds the Report method, so the enum is
            // reached through global::Report.
            case global::Report.UpsellScreenReason.MainMenu:
                reason = "MainMenu";
                break;
            case global::Report.UpsellScreenReason.DemoComplete:
                reason = "Completed";
                break;
            case global::Report.UpsellScreenReason.Extras:
                reason = "Extras";
                break;
        }

        Report("ce_upsellreached(" + reason + ")");        
    }

    public override void MovieWatched(string movienName, bool skipped)
    {
        Report("ce_moviecomplete(" + (skipped ? "skip" : "solve") +")");
    }

    public override void AchievementEarned(string achievementID)
    {
        Report("!achievement('" + achievementID + "')");
    }

    public override void TellAFriendTapped()
    {
        Report( "taf()" );
    }

    public override void InAppPurchased(string id, float price = -1)
    {
        // A null id throws NullReferenceException at ToLower.
        Report("inapp_purchase('" + id.ToLower() + "')");
    }

    public override void FullContentUnlocked()
    {
        Report("!unlock_full()");
    }
}
