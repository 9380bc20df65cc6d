// Stand-in for the reachability plugin: whether the internet can be reached. The stand-in runs with no network.
public static class InternetReachability
{
    public static bool ConnectedToInternet()
    {
        return false;
    }
}
