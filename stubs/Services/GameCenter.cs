// Stand-in for the Game Center plugin (player sign-in of the platform): no platform service here,
// so an authentication attempt leaves the player not signed in.
using UnityEngine;

public class GameCenter
{
    static GameCenter s_instance = new GameCenter();

    bool m_authenticated = false;

    public static GameCenter instance
    {
        get { return s_instance; }
    }

    public bool authenticated
    {
        get { return m_authenticated; }
    }

    // Asks the platform to sign the player in; answers whether the player is signed in.
    public bool TryAuthenticate()
    {
        Debug.Log("GameCenter: not signed in");
        m_authenticated = false;
        return m_authenticated;
    }
}
