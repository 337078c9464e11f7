using System;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using UnityEngine.Purchasing;

namespace LorvaTor
{
    #region Ads
    public class AdsMediationManagerBase : LifeCycleAttacher
    {
        /// <summary>
        /// Shows a rewarded video; on the reward counts it and calls back with the network's name.
        /// </summary>
        public void ShowRewardVideo(Action<string> i_OnRewarded)
        {
            Services.AdNetwork.ShowRewardedVideo(i_Network =>
            {
                StorageManager.StorageData.TotalVideosWatched++;
                i_OnRewarded?.Invoke(i_Network);
            });
        }
    }
    #endregion

    #region Notifications
    /// <summary>
    /// Books local notifications through the Android notifications plugin, while the player
    /// allows them.
    /// </summary>
    public class NotificationsManagerBase : LifeCycleAttacher, IInitializationEvents
    {
        public string GiftTitle = "Gift ready";
        public string GiftMessage = "Your gift is waiting.";

        private bool m_IsAllowed;

        public virtual void OnInit_AppLaunch()
        {
        }

        public virtual void OnInit_Init()
        {
        }

        /// <summary>
        /// Reads the player's permission from the saved data.
        /// </summary>
        public void Init()
        {
            m_IsAllowed = StorageManager.StorageData.IsNotificationAllowed;
        }

        public void CancelAll()
        {
            NotificationManager.CancelAll();
        }

        /// <summary>
        /// i_LargeIcon names the large icon resource; empty uses the app's icon.
        /// </summary>
        public void Schedule(int i_Minutes, string i_Title, string i_Message, Color i_Colour, string i_LargeIcon, NotificationIcon i_Icon)
        {
            Book(i_Minutes, i_Title, i_Message, i_Colour, i_LargeIcon, i_Icon);
        }

        public void ScheduleGift(float i_Minutes)
        {
            Book(i_Minutes, GiftTitle, GiftMessage, Color.white, "", NotificationIcon.Bell);
        }

        private void Book(float i_Minutes, string i_Title, string i_Message, Color i_Colour, string i_LargeIcon, NotificationIcon i_Icon)
        {
            if (m_IsAllowed)
            {
                NotificationManager.Send(TimeSpan.FromMinutes(i_Minutes), i_Title, i_Message, i_Colour, i_Icon, i_LargeIcon);
            }
        }
    }
    #endregion

    #region In-App Purchases
    /// <summary>
    /// Buys and restores products through the store; each product the store hands back as paid
    /// goes to ProcessPurchasedProduct.
    /// </summary>
    public class iAPManagerBase : LifeCycleAttacher
    {
        /// <summary>
        /// Set by the clicked button (iAPHelper): whether its products come from a restore.
        /// </summary>
        protected bool IsRestore;

        public void SetIsRestore(bool i_IsRestore)
        {
            IsRestore = i_IsRestore;
        }

        public void BuyProductID(string i_ProductId)
        {
            Store.Purchase(new ProductDefinition(i_ProductId, ProductType.Consumable), ProcessPurchasedProduct);
        }

        public void RestorePurchases()
        {
            Store.Restore(ProcessPurchasedProduct);
        }

        protected virtual void ProcessPurchasedProduct(Product i_Product)
        {
        }
    }
    #endregion

    #region Others
    public class SocialManagerBase : LifeCycleAttacher
    {
    }

    public class GameRemoteSettingsBase : LifeCycleAttacher
    {
    }
    #endregion
}

namespace AnalyticsFramework
{
    public class AnalyticsManagerBase : LorvaTor.LifeCycleAttacher
    {
        public void LogEvent(string i_Category, string i_Action, string i_Label)
        {
            Services.Analytics.LogEvent(i_Category, i_Action, i_Label);
        }
    }
}
