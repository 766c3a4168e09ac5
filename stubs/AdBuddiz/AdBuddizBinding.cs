// Stand-in for the AdBuddiz ad SDK: an ad is always ready, and showing one writes a line.
using System;

public static class AdBuddizBinding
{
    public static bool IsReadyToShowAd()
    {
        return true;
    }

    public static void ShowAd()
    {
        Console.WriteLine("Ad shown");
    }
}
