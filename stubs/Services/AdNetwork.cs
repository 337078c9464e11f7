// Stand-in for the ad network SDK: "shows" a rewarded video at once and always rewards it.
using System;

namespace Services
{
    public static class AdNetwork
    {
        private const string k_Name = "AdNetwork";

        /// <summary>
        /// Calls back with the network's name once the video was watched.
        /// </summary>
        public static void ShowRewardedVideo(Action<string> i_OnRewarded)
        {
            Console.WriteLine("ad shown: rewarded video");
            i_OnRewarded?.Invoke(k_Name);
        }
    }
}
