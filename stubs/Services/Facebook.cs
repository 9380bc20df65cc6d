// Stand-in for the Facebook plugin: sign-in, sign-out and sharing. There is no network here,
// so a sign-in never gets a session and there is nothing to share.
using UnityEngine;

public static class Facebook
{
    static bool s_validSession = false;

    public static bool IsValidSession()
    {
        return s_validSession;
    }

    public static void Login()
    {
        Debug.Log("Facebook: login failed, no network");
        s_validSession = false;
    }

    public static void Logout()
    {
        s_validSession = false;
    }

    public static void Share()
    {
        if (!s_validSession) {
            Debug.Log("Facebook: share needs a session");
        }
    }
}
