/*
 * Asks the player to rate the game, choosing the prompt by platform, unless the app_is_rated flag
 * is already stored in AppState. On an iOS device the localized texts go to a native dialog
 * through _showRequest; on Android or the Windows editor the review screen is loaded; elsewhere
 * only a log line is written. AppleID supplies the store id that G5LibCallback uses.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class G5Lib : PublisherLib
{
	/// <summary>
	/// __Internal binds to code linked statically into the iOS player build.
	/// </summary>
	[DllImport ("__Internal")]
	private static extern void _showRequest(string title, string message, string rateBtnText, string cancelBtnText);

    /// <summary>
    /// Loaded on the first AppleID call and cached, keyed by bundle identifier; a missing
    /// misc/apple_id asset makes the as-cast null and .bytes throw NullReferenceException.
    /// </summary>
    static StringTable s_appleIDs = null;
    public static string AppleID()
    {
        if (s_appleIDs == null)
        {
            s_appleIDs = new StringTable();
            s_appleIDs.Load((Resources.Load("misc/apple_id") as TextAsset).bytes);
        }
        return s_appleIDs.GetString(App.bundleIdentifier);
    }

    public override void ActivateRating()
    {
    	if (!Application.isEditor && Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (!AppState.Has ("app_is_rated"))
            {
                // The [gameTitle] placeholder in the localized title is replaced by the localized
                // game title.
                string title = Localization.GetString("title", "review").Replace("[gameTitle]", Localization.GetString("game_title"));
                string message = Localization.GetString("message", "review");
                string rateBtnText = Localization.GetString("rate_it", "review");
                string cancelBtnText = Localization.GetString("later", "review");
                _showRequest(title, message, rateBtnText, cancelBtnText);
            }

        }
        else if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
        {
            if(!AppState.Has("app_is_rated"))
            {
                App.LoadScreen("review");
            }
        }
        else
        {
            Debug.Log("show review request");
        }
    }
}
