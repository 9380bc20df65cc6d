/*
 * Stays alive across scene loads so RateIt, when invoked, can report a store-page command built
 * from G5Lib.AppleID and set app_is_rated, which stops G5Lib.ActivateRating prompting again.
 */
using UnityEngine;

public class G5LibCallback : MonoBehaviourEx
{
    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    void RateIt()
    {
        xpromo.Report ("sys('http://phobos.apple.com/WebObjects/MZStore.woa/wa/viewSoftware?id=" + G5Lib.AppleID () + "&mt=8')");
        Debug.Log("G5LibCallback.RateIt");
        AppState.Set("app_is_rated", true);
    }
}
