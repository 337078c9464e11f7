using System;
using System.Collections.Generic;
using UnityEngine;

namespace LorvaTor
{
    /// <summary>
    /// The game's global settings (the "Settings" config asset).
    /// </summary>
    [Sirenix.Utilities.GlobalConfig("Settings")]
    public class GameSettings : Sirenix.Utilities.GlobalConfig<GameSettings>
    {
        public AdsMediationSettings AdsMediation = new AdsMediationSettings();
        public AboutSettings About = new AboutSettings();

        #region Sections
        [Serializable]
        public class AdsMediationSettings
        {
            public int MaxContinueAmount = 1;
        }

        [Serializable]
        public class AboutSettings
        {
            public Sprite WebsiteSprite;
            public string WebsiteLink = "";
            public List<GameStoreInfo> PelteNixList = new List<GameStoreInfo>();
        }

        /// <summary>
        /// One of the studio's other games, as shown on the About screen.
        /// </summary>
        [Serializable]
        public class GameStoreInfo
        {
            public Sprite Sprite;
            public string AndroidStoreId;
            public string iOSStoreId;
        }
        #endregion
    }
}
