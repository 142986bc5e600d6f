/*
 * Replies from the native side reach the agent as a JSON string through SDK_CallBack, which
 * Platform passes on only once an agent exists. Purchases and prices are keyed by the goods id as
 * text, which Lib_Recharge makes from its table's good_id.
 */
namespace LorbeVik
{
    /// <summary>
    /// What the game asks of the device's store, ads, analytics and community SDK; Platform holds the
    /// agent of the device it runs on.
    /// </summary>
    public interface IPlatform
    {
        void Init();
        void ShowReplayButton();
        void SendLogin();
        void SendScore(int _score, int _categoryID);
        void Pay(string goods_id);
        void RestorePurchase();
        void JoinGroup();
        void SDK_CallBack(string _json);
        /// <summary>
        /// Lib_Recharge takes a null return as no store price yet and shows the table's cost
        /// instead.
        /// </summary>
        string GoodPrice(string _key);
        void QuitGame();
        /// <summary>
        /// Takes a native function name with a variable list of values to send along with it.
        /// </summary>
        void SendMessageToSDK(string _function_name, params object[] _value);
        void SendReceipt(string _goodID);
        void EarnGameAchievement(EGameAchievementType _type);
        void ViewGameAchievement();
        void SendActivedGood();
        void SendRecieveGiftGood();
        void SendUpgradeGood();
        void SendLoginGood();
        void SendRechargeGood(CSVRecharge _recharge, int _get_count);
        void SendRechargeBuyGood(ShopData _data, int _get_count);
        void SendGetAdvanceCurrencyGood(int _count, string _approach, int _type);
        void SendGetCurrencyGood(int _count, string _approach);
        void SendConsumeAdvanceCurrencyGood(int _count, string _item_name, int _item_id, int _item_count);
        void SendConsumeCurrencyGood(int _count, string _item_name, int _item_id, int _item_count);
        /// <summary>
        /// The count defaults to 1 when a caller leaves it out.
        /// </summary>
        void SendConsumeItemGood(string name, int id, int count = 1);
        void SendGameInfo();
        void SendLevelInfo(string _stage_name, int _stage_id, int _type, int _star_count, int _relive_count);
        void SendBuyItem(int _item_id, string _item_name, int _item_count, int _item_level, int _diamond, float _rmb);
        void SendFinishAchievement(int _task_id, string _task_name, string _prize);
        void SendEndlessInfo();
        void SendWatchAD(int _entry);
        void SendPushTags(string tags);
        void CopyToClipboard(string _text);
        void ShowKTplay();
        void GetKTplayReward();
        void ShowInterstitialNotification(string _kt_id);
        void SetKTNotificationEnable(bool _enable);
    }
}
