/*
 * Bridges the game and a native iOS layer through JSON text messages. Each outgoing request or
 * analytics log is built as a LitJson object whose "type" field selects the message, then handed
 * to GameSendMessageToSDK. Replies come back as JSON strings into SDK_CallBack, which dispatches
 * on the same kind of numeric type code. Init must run first: it loads the CSV tables that product
 * lookups read, records device fields, and sends the device-info and product-list requests whose
 * replies later fill device_info and product_dic. State shared across calls includes the sign from
 * the latest purchase reply, reused by the recharge logs, and a timestamp that throttles
 * SendGameInfo.
 */
using LorbeVik;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LorbeVik
{
    /// <summary>
    /// Holds values gathered in Init and from SDK replies so that later outgoing messages can
    /// include them. It also caches product prices so GoodPrice can answer without another round
    /// trip to the native side.
    /// </summary>
    public class IOSPlatform : IPlatform
    {
        /// <summary>
        /// Set in Init from SystemInfo.deviceUniqueIdentifier and sent as "uid" in many of the log
        /// messages below.
        /// </summary>
        private string uid;
        private int adchannel;
        /// <summary>
        /// Taken from SettingManager.GameVersion in Init and sent as "edition" in every log
        /// message.
        /// </summary>
        private string edition;
        private string terminal;
        // channel和subchannel
        private DeviceInfo device_info;

        // 下面的是写死的
        private int gameid = 62;
        private int areaid = -1;
        private long actorid = -1;
        private string adsubchannel = "0";
        /// <summary>
        /// Init overwrites this only for the three languages it handles; any other language keeps
        /// this initial value.
        /// </summary>
        private string language = "中文";

        private int currency = 1;//1： USD  2： RMB  3： TWD  4： JPY 

        /// <summary>
        /// Empty until the first type 888 reply arrives. From then on it holds the sign from the
        /// most recent such reply, which SendRechargeGood and SendRechargeBuyGood copy into their
        /// messages.
        /// </summary>
        private string sign = string.Empty;

        /// <summary>
        /// default(DateTime) is DateTime.MinValue, so the elapsed-time check in SendGameInfo passes
        /// on the very first call.
        /// </summary>
        private DateTime last_send_time = default(DateTime);
        /// <summary>
        /// Keyed by the product id from CSVRecharge_info.appstore_product_id. RequestIosProductInfo
        /// creates the entries, OnProductInfo fills in their price and text, and GoodPrice reads
        /// them.
        /// </summary>
        private Dictionary<string, IOSProduct> product_dic = new Dictionary<string, IOSProduct>();

        public IOSPlatform()
        {
        }

        private void GameSendMessageToSDK(string _str)
        {
            Debug.Log(_str);
        }

        /// <summary>
        /// Order matters here. The tables must be loaded before RequestIosProductInfo looks
        /// products up. RequestDeviceInfo must create device_info before its reply can be written
        /// into it.
        /// </summary>
        public void Init()
        {
            // CSVRecharge_info is read by RequestIosProductInfo a few lines below, so loading it
            // any later would make every lookup there run against an unloaded table.
            CSVGame_center.Load();
            CSVRecharge_info.Load();

            uid = SystemInfo.deviceUniqueIdentifier;

            edition = Singleton<SettingManager>.Instance.GameVersion;
            terminal = SystemInfo.deviceModel;

            // Both requests are answered asynchronously through SDK_CallBack: type 25 fills
            // device_info and type 14 fills product_dic. Init itself returns before either reply
            // is handled.
            RequestDeviceInfo();
            RequestIosProductInfo();

            // The flag is cleared first so that only the ZH_Hans branch turns it on. Every other
            // language, including ones not listed in the switch, leaves it false. All
            // KTPlay-related sends and callbacks check this flag.
            SingletonMono<Platform>.Instance.KTPlayAvailable = false;
            // 控制一下是否显示ktplay按钮
            switch (Singleton<LanguageManager>.Instance.Language)
            {
                case ELanguageType.ZH_Hans:
                    language = "中文";
                    SingletonMono<Platform>.Instance.KTPlayAvailable = true;
                    break;
                case ELanguageType.ZH_Hant:
                    language = "繁体";
                    break;
                case ELanguageType.English:
                    language = "英文";
                    break;
            }
        }

        /// <summary>
        /// Sends message type 101 with fixed ReplayInit and State values. No caller data is
        /// included.
        /// </summary>
        public void ShowReplayButton()
        {
            var json = new JsonData();
            json["type"] = "101";
            json["ReplayInit"] = "TRUE";
            json["State"] = "Normal";
            var result = json.ToJson();
            Debug.Log("显示悬浮按钮：" + result);
            GameSendMessageToSDK(result);
        }

        public void SendLogin()
        {
            var json = new JsonData();
            json["type"] = "11";
            var result = json.ToJson();
            Debug.Log("请求登录：" + result);
            GameSendMessageToSDK(result);
        }

        /// <summary>
        /// The caller passes a numeric category id. It is translated into the category string
        /// stored in CSVGame_center before sending, and the score is sent as a string.
        /// </summary>
        public void SendScore(int _score, int _categoryID)
        {
            var category = CSVGame_center.GetGame_center(_categoryID).category;
            var json = new JsonData();
            json["type"] = "12";
            json["score"] = _score.ToString();
            json["category"] = category;
            var result = json.ToJson();
            Debug.Log("上传分数：" + result);
            GameSendMessageToSDK(result);
        }

        /// <summary>
        /// goods_id must be a numeric string, because int.Parse throws otherwise. It is resolved to
        /// its appstore_product_id and sent as productID, while goods_id itself travels as orderID.
        /// That same orderID comes back in the type 888 reply and is passed to OnRechargeResult.
        /// </summary>
        public void Pay(string goods_id)
        {
            var product_id = CSVRecharge_info.GetRecharge_info(int.Parse(goods_id)).appstore_product_id;
            var json = new JsonData();
            json["type"] = "777";
            json["productID"] = product_id;
            json["orderID"] = goods_id;
            var result = json.ToJson();
            Debug.Log("请求支付：" + result);
            GameSendMessageToSDK(result);
        }

        /// <summary>
        /// Sends message type 1012. Replies with the same type are handled in SDK_CallBack, which
        /// maps each returned productID back to a recharge id.
        /// </summary>
        public void RestorePurchase()
        {
            var json = new JsonData();
            json["type"] = "1012";
            var result = json.ToJson();
            Debug.Log("请求还原：" + result);
            GameSendMessageToSDK(result);
        }

        /// <summary>
        /// The group identifiers are read from the settings table at call time, so a change to the
        /// settings takes effect on the next call.
        /// </summary>
        public void JoinGroup()
        {
            var json = new JsonData();
            json["type"] = "1009";
            json["groupUin"] = CSVHelper.GetSettingStrValue(ESettingType.Group_Uin);
            json["key"] = CSVHelper.GetSettingStrValue(ESettingType.Group_Key);
            var result = json.ToJson();
            Debug.Log("申请加群：" + result);
            GameSendMessageToSDK(result);
        }

        /// <summary>
        /// Entry point for replies from the native side. The JSON is parsed and the integer in its
        /// "type" field selects the branch. Unknown types fall through to default and are ignored.
        /// </summary>
        public void SDK_CallBack(string _json)
        {
            var data = JsonMapper.ToObject(_json);
            // The type may arrive as a JSON string or a number, so it is converted with ToString
            // before parsing. int.Parse throws if the value is not numeric.
            int type = int.Parse(data["type"].ToString());
            switch (type)
            {
                case 11:
                    // 返回游客id的，直接不用管 但是就算直接selectServer也会在这里回复一次
                    break;
                case 14:
                    OnProductInfo(data);
                    break;
                // Fills the DeviceInfo object created by RequestDeviceInfo. Each numeric field is
                // parsed with int.Parse, so a non-numeric value throws part-way and leaves the
                // earlier fields already updated.
                case 25:
                    device_info.channel = int.Parse(data["Channel"].ToString());
                    device_info.subchannel = int.Parse(data["SubChannel"].ToString());
                    device_info.deviceid = data["deviceid"].ToString();
                    device_info.opersys = int.Parse(data["opersys"].ToString());
                    device_info.osversion = data["osversion"].ToString();
                    device_info.platformId = int.Parse(data["platformId"].ToString());
                    break;
                // The sign is stored before OnRechargeResult runs. That way any recharge log sent
                // from inside that call already carries this reply's sign.
                case 888:
                    var good_id = data["orderID"].ToString();
                    sign = data["sign"].ToString();
                    Singleton<CClientSendMessage>.Instance.OnRechargeResult(good_id);
                    break;
                case 1010:
                    Singleton<EventManager>.Instance.NotifyWatchAdFinished();
                    break;
                case 1012:
                    var product_id = data["productID"].ToString();
                    Debug.Log("还原：" + product_id);
                    var recharge = CSVHelper.GetRechargeInfoByAppstoreID(product_id);
                    // A product id with no matching recharge row is dropped quietly. Nothing is
                    // restored for it.
                    if (recharge == null)
                    {
                        return;
                    }
                    Singleton<CClientSendMessage>.Instance.OnRestorePurchase(recharge.id.ToString());
                    break;
                case 1020:
                    // bool.Parse accepts "true" or "false" in any letter case and throws on
                    // anything else. The refresh event is raised only after the flag has been
                    // updated.
                    SingletonMono<Platform>.Instance.AdAvailable = bool.Parse(data["hasAvailableAds"].ToString());
                    Singleton<EventManager>.Instance.NotifyRefreshWatchAd();
                    break;
                // The three KTPlay branches return early when the flag set in Init is false. Their
                // replies are then ignored without touching game state.
                case 1022:
                    if (!SingletonMono<Platform>.Instance.KTPlayAvailable)
                        return;
                    SingletonMono<Platform>.Instance.KTplayHasMessage = bool.Parse(data["hasNewActivity"].ToString());
                    Singleton<EventManager>.Instance.KTplayNotification();
                    break;
                case 1023:
                    if (!SingletonMono<Platform>.Instance.KTPlayAvailable)
                        return;
                    var rewardsID = int.Parse(data["rewardsID"].ToString());
                    var rewardsValue = int.Parse(data["rewardsValue"].ToString());
                    var rewardsName = data["rewardsName"].ToString();
                    Debug.LogFormat("Get Reward :{0},{1},{2}", rewardsID, rewardsValue, rewardsName);
                    Singleton<CClientSendMessage>.Instance.OnKTplayGetRewards(rewardsID, rewardsValue, rewardsName);
                    break;
                case 1025:
                    if (!SingletonMono<Platform>.Instance.KTPlayAvailable)
                        return;
                    var link = data["linkScheme"].ToString();
                    Debug.Log("Goto : " + link);
                    Singleton<EventManager>.Instance.KTplayLinkScheme(link);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only updates products that RequestIosProductInfo already put into product_dic. Replies
        /// for any other product id are logged and otherwise discarded.
        /// </summary>
        private void OnProductInfo(JsonData jd)
        {
            Debug.Log("AppStore回调的商品信息");
            if (jd != null)
            {
                var productId = jd["productIdentifier"].ToString();
                var price = jd["price"].ToString();
                var storeCountry = jd["storeCountry"].ToString();
                var title = jd["localizedTitle"].ToString();
                var description = jd["localizedDescription"].ToString();
                // The existing IOSProduct is updated in place rather than replaced. Price
                // listeners are notified once per product reply, so N products produce N
                // NotifyRefreshGoodPrice events.
                if (product_dic.ContainsKey(productId))
                {
                    product_dic[productId].price = price;
                    product_dic[productId].storeCountry = storeCountry;
                    product_dic[productId].title = title;
                    product_dic[productId].description = description;
                    product_dic[productId].id = productId;

                    Singleton<EventManager>.Instance.NotifyRefreshGoodPrice();
                    Debug.Log("productId:" + productId + ",Price:" + price + ",storeCountry:" + storeCountry);
                }
            }
        }

        /// <summary>
        /// Replaces device_info with a fresh DeviceInfo before asking for the data. Values from any
        /// earlier reply are therefore discarded.
        /// </summary>
        private void RequestDeviceInfo()
        {
            device_info = new DeviceInfo();
            var json = new JsonData();
            json["type"] = "25";
            var result = json.ToJson();
            GameSendMessageToSDK(result);
        }

        /// <summary>
        /// Builds the list of product ids to price from two tables and sends it in a single type 14
        /// request. Each product reply then arrives separately through SDK_CallBack.
        /// </summary>
        private void RequestIosProductInfo()
        {
            Debug.Log("开始请求商品信息");
            // A new dictionary is created, so calling this again drops prices gathered earlier
            // until the new replies arrive.
            product_dic = new Dictionary<string, IOSProduct>();
            foreach (var data in CSVRecharge.data_list.Values)
            {
                var recharge_info = CSVRecharge_info.GetRecharge_info(data.good_id);
                if (recharge_info == null)
                {
                    continue;
                }
                // Recharge rows whose product id is empty are skipped, so they are never queried
                // and GoodPrice returns null for them.
                if (recharge_info.appstore_product_id != string.Empty)
                {
                    product_dic.Add(recharge_info.appstore_product_id, new IOSProduct());
                }
            }

            foreach (var data in CSVStore.data_list.Values)
            {
                // Only store rows with price_type 1 take part. Every other row is skipped before
                // any lookup.
                if (data.price_type != 1)
                {
                    continue;
                }
                var recharge_info = CSVRecharge_info.GetRecharge_info(data.good_id);
                if (recharge_info == null)
                {
                    continue;
                }
                // Unlike the loop above, this loop does not check for an empty product id.
                // Dictionary.Add throws on a key already present, so the two tables must not
                // produce the same product id, and at most one store row may have an empty one.
                product_dic.Add(recharge_info.appstore_product_id, new IOSProduct());
            }

            var json = new JsonData();
            json["type"] = "14";
            // The id list is serialized to a JSON array string first. It is then stored as a
            // string value, so arrayProductID is nested JSON text, not a JSON array.
            json["arrayProductID"] = JsonMapper.ToJson(new List<string>(product_dic.Keys).ToArray());
            var result = json.ToJson();
            Debug.Log("请求查询：" + result);
            GameSendMessageToSDK(result);
        }

        /// <summary>
        /// Maps a numeric goods key to its cached price string. It returns null when the key has no
        /// recharge row, when the product was never requested, or when no price has been recorded
        /// yet. int.Parse throws on a non-numeric key.
        /// </summary>
        public string GoodPrice(string _key)
        {
            var recharge_info = CSVRecharge_info.GetRecharge_info(int.Parse(_key));
            if (recharge_info == null)
            {
                return null;
            }
            var productId = recharge_info.appstore_product_id;
            if (!product_dic.ContainsKey(productId))
            {
                return null;
            }
            var price = product_dic[productId].price;
            if (price == null)
            {
                return null;
            }
            return price;
        }

        // 明确需要sdk退出时调用
        public void QuitGame()
        {
        }

        public void SendMessageToSDK(string _function_name, params object[] _value)
        {
        }

        /// <summary>
        /// Sends type 888 with the given goods id as orderID. That matches the id format Pay sends
        /// and the type 888 reply echoes back.
        /// </summary>
        public void SendReceipt(string _goodID)
        {
            var json = new JsonData();
            json["type"] = "888";
            json["orderID"] = _goodID;
            var result = json.ToJson();
            GameSendMessageToSDK(result);
        }

        public void EarnGameAchievement(EGameAchievementType _type)
        {
        }

        public void ViewGameAchievement()
        {
        }

        /// <summary>
        /// The analytics messages below share one pattern: fixed ids from the fields, a logdate in
        /// local time using a 24-hour "yyyy-MM-dd HH:mm:ss" format, and a type code that selects
        /// the record kind.
        /// </summary>
        public void SendActivedGood()
        {
            var json = new JsonData();
            json["logdate"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            json["type"] = "29";
            json["uid"] = uid;
            json["edition"] = edition;
            json["language"] = language;
            json["adsubchannel"] = adsubchannel;
            json["adchannel"] = adchannel;
            json["gameid"] = gameid;
            var result = json.ToJson();
            GameSendMessageToSDK(result);
        }

        /// <summary>
        /// giftcode and giftname are fixed at "1" rather than taken from the caller.
        /// </summary>
        public void SendRecieveGiftGood()
        {
            var json = new JsonData();
            json["giftcode"] = "1";
            json["logdate"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            json["type"] = "28";
            json["uid"] = uid;
            json["areaid"] = areaid;
            json["giftname"] = "1";
            json["edition"] = edition;
            json["language"] = language;
            json["adsubchannel"] = adsubchannel;
            json["actorid"] = actorid;
            json["adchannel"] = adchannel;
            json["gameid"] = gameid;
            var result = json.ToJson();
            GameSendMessageToSDK(result);
        }

        public void SendUpgradeGood()
        {
            var json = new JsonData();
            json["adchannel"] = adchannel;
            json["logdate"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            json["type"] = "23";
            json["uid"] = uid;
            json["areaid"] = areaid;
            json["edition"] = edition;
            json["language"] = language;
            json["adsubchannel"] = adsubchannel;
            json["actorid"] = actorid;
            json["actorlevel"] = Global.MyPlayer.Lv;
            json["gameid"] = gameid;
            // The previous level is derived from the current one. For example, Lv 12 with
            // TempUpgradeLv 3 gives oldlevel 9, so TempUpgradeLv must already hold the size of the
            // latest upgrade when this runs.
            json["oldlevel"] = Global.MyPlayer.Lv - Singleton<DataCenter>.Instance.TempUpgradeLv;
            var result = json.ToJson();
            GameSendMessageToSDK(result);

        }

        public void SendLoginGood()
        {
            var json = new JsonData();
            json["adchannel"] = adchannel;
            json["logdate"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            json["type"] = "22";
            json["uid"] = uid;
            json["areaid"] = areaid;
            json["edition"] = edition;
            json["language"] = language;
            json["adsubchannel"] = adsubchannel;
            json["actorid"] = actorid;
            json["actorlevel"] = Global.MyPlayer.Lv;
            json["gameid"] = gameid;
            var result = json.ToJson();
            GameSendMessageToSDK(result);
        }

        /// <summary>
        /// Records a recharge taken from the CSVRecharge table. It uses the App Store product id as
        /// orderid and the sign from the most recent type 888 reply.
        /// </summary>
        public void SendRechargeGood(CSVRecharge _recharge, int _get_count)
        {
            var json = new JsonData();
            json["actorlevel"] = (int)Global.MyPlayer.FightHero.Lv;
            json["uid"] = uid;
            json["adsubchannel"] = adsubchannel;
            json["edition"] = edition;
            json["type"] = "21";
            json["language"] = language;
            // GetRecharge_info is not null-checked here. A good_id without a row throws a
            // NullReferenceException before anything is sent.
            json["orderid"] = CSVRecharge_info.GetRecharge_info(_recharge.good_id).appstore_product_id;
            json["adchannel"] = adchannel;
            json["actorid"] = actorid;
            json["currency"] = 1;
            json["areaid"] = areaid;
            json["logdate"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // name is used as a format string with name_arg1 filling its placeholder. For example,
            // a name "{0} gems" with argument 60 becomes "60 gems".
            json["packname"] = string.Format(_recharge.name, _recharge.name_arg1);
            json["money"] = _recharge.cost;
            json["count"] = _get_count;
            json["paychannel"] = 36;
            json["gameid"] = gameid;
            json["lastdate"] = Global.MyPlayer.LastRechargeDate;
            json["sign"] = sign;

            var result = json.ToJson();
            GameSendMessageToSDK(result);
        }

        /// <summary>
        /// Same record as SendRechargeGood, but the order id, pack name and price come from a
        /// ShopData object instead of the recharge tables.
        /// </summary>
        public void SendRechargeBuyGood(ShopData _data, int _get_count)
        {
            var json = new JsonData();
            json["actorlevel"] = (int)Global.MyPlayer.FightHero.Lv;
            json["uid"] = uid;
            json["adsubchannel"] = adsubchannel;
            json["edition"] = edition;
            json["type"] = "21";
            json["language"] = language;
            json["orderid"] = _data.GoodID;
            json["adchannel"] = adchannel;
            json["actorid"] = actorid;
            json["currency"] = 1;
            json["areaid"] = areaid;
            json["logdate"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            json["packname"] = _data.Name;
            json["money"] = _data.Price;
            json["count"] = _get_count;
            json["paychannel"] = 36;
            json["gameid"] = gameid;
            json["lastdate"] = Global.MyPlayer.LastRechargeDate;
            json["sign"] = sign;

            var result = json.ToJson();
            GameSendMessageToSDK(result);
        }

        /// <summary>
        /// The custom log builders nest their record under "CustomGameLog" inside an outer message
        /// of type "24". The record's own logtype field, here 1015, tells the kinds apart, and the
        /// caller chooses the record's type value.
        /// </summary>
        public void SendGetAdvanceCurrencyGood(int _count, string _approach, int _type)
        {
            JsonData custom_log = new JsonData();
            custom_log["gameid"] = gameid;
            custom_log["logtype"] = 1015;
            custom_log["logdate"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            custom_log["uid"] = uid;
            custom_log["actorid"] = actorid;
            custom_log["actorlevel"] = Global.MyPlayer.Lv;
            custom_log["channel"] = device_info.channel;
            custom_log["subchannel"] = device_info.subchannel;
            custom_log["areaid"] = areaid;
            custom_log["type"] = _type;
            custom_log["subtype"] = "1";
            custom_log["opersys"] = device_info.opersys;
            custom_log["count"] = _count;
            custom_log["approach"] = _approach;
            custom_log["edition"] = edition;
            custom_log["language"] = language;

            JsonData json = new JsonData();
            json["type"] = "24";
            json["CustomGameLog"] = custom_log;
            var result = json.ToJson();
            GameSendMessageToSDK(result);
        }

        /// <summary>
        /// Same layout as SendGetAdvanceCurrencyGood, but with logtype 1014 and the record type
        /// fixed at 3.
        /// </summary>
        public void SendGetCurrencyGood(int _count, string _approach)
        {
            JsonData custom_log = new JsonData();
            custom_log["gameid"] = gameid;
            custom_log["logtype"] = 1014;
            custom_log["logdate"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            custom_log["uid"] = uid;
            custom_log["actorid"] = actorid;
            custom_log["actorlevel"] = Global.MyPlayer.Lv;
            custom_log["channel"] = device_info.channel;
            custom_log["subchannel"] = device_info.subchannel;
            custom_log["areaid"] = areaid;
            custom_log["type"] = 3;
            custom_log["subtype"] = "1";
            custom_log["opersys"] = device_info.opersys;
            custom_log["count"] = _count;
            custom_log["approach"] = _approach;
            custom_log["edition"] = edition;
            custom_log["language"] = language;

            JsonData json = new JsonData();
            json["type"] = "24";
            json["CustomGameLog"] = custom_log;
            var result = json.ToJson();
            GameSendMessageToSDK(result);

        }

        public void SendConsumeAdvanceCurrencyGood(int _count, string _item_name, int _item_id, int _item_count)
        {
            JsonData custom_log = new JsonData();
            custom_log["gameid"] = gameid;
            custom_log["logtype"] = 1009;
            custom_log["logdate"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            custom_log["uid"] = uid;
            custom_log["actorid"] = actorid;
            custom_log["actorlevel"] = Global.MyPlayer.Lv;
            custom_log["channel"] = device_info.channel;
            custom_log["subchannel"] = device_info.subchannel;
            custom_log["areaid"] = areaid;
            // money is count divided by 10 as a float. For example, a count of 25 is logged as 2.5
            // and a count of 7 as 0.7.
            custom_log["money"] = _count / 10f;
            custom_log["type"] = 1;
            custom_log["subtype"] = "1";
            custom_log["opersys"] = device_info.opersys;
            custom_log["count"] = _count;
            custom_log["item"] = _item_name;
            custom_log["itemid"] = _item_id;
            custom_log["itemcount"] = _item_count;

            custom_log["edition"] = edition;
            custom_log["language"] = language;


            JsonData json = new JsonData();
            json["type"] = "24";
            json["CustomGameLog"] = custom_log;
            var result = json.ToJson();
            GameSendMessageToSDK(result);

        }
        /// <summary>
        /// Mirrors SendConsumeAdvanceCurrencyGood with logtype 1012 and type 3. money is again
        /// count divided by 10.
        /// </summary>
        public void SendConsumeCurrencyGood(int _count, string _item_name, int _item_id, int _item_count)
        {
            JsonData custom_log = new JsonData();
            custom_log["gameid"] = gameid;
            custom_log["logtype"] = 1012;
            custom_log["logdate"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            custom_log["uid"] = uid;
            custom_log["actorid"] = actorid;
            custom_log["actorlevel"] = Global.MyPlayer.Lv;
            custom_log["channel"] = device_info.channel;
            custom_log["subchannel"] = device_info.subchannel;
            custom_log["areaid"] = areaid;
            custom_log["money"] = _count / 10f;
            custom_log["type"] = 3;
            custom_log["subtype"] = "1";
            custom_log["opersys"] = device_info.opersys;
            custom_log["count"] = _count;
            custom_log["item"] = _item_name;
            custom_log["itemid"] = _item_id;
            custom_log["itemcount"] = _item_count;

            custom_log["edition"] = edition;
            custom_log["language"] = language;

            JsonData json = new JsonData();
            json["type"] = "24";
            json["CustomGameLog"] = custom_log;
            var result = json.ToJson();
            GameSendMessageToSDK(result);
        }

        /// <summary>
        /// Unlike the consume-currency logs, this record has no count, money or type fields, only
        /// the item name, id and amount.
        /// </summary>
        public void SendConsumeItemGood(string name, int id, int count)
        {
            JsonData custom_log = new JsonData();
            custom_log["gameid"] = gameid;
            custom_log["logtype"] = 1019;
            custom_log["logdate"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            custom_log["uid"] = uid;
            custom_log["channel"] = device_info.channel;
            custom_log["subchannel"] = device_info.subchannel;
            custom_log["areaid"] = areaid;
            custom_log["opersys"] = device_info.opersys;
            custom_log["edition"] = edition;
            custom_log["language"] = language;

            custom_log["actorid"] = actorid;
            custom_log["actorlevel"] = Global.MyPlayer.Lv;

            custom_log["item"] = name;
            custom_log["itemid"] = id;
            custom_log["itemcount"] = count;


            JsonData json = new JsonData();
            json["type"] = "24";
            json["CustomGameLog"] = custom_log;
            var result = json.ToJson();
            GameSendMessageToSDK(result);
        }

        /// <summary>
        /// Sends a full player snapshot, throttled so that it goes out at most once per three
        /// minutes. Calls inside that window return without sending anything.
        /// </summary>
        public void SendGameInfo()
        {
            // For example, a call that sends, then another two minutes later, returns early; a
            // third call at three minutes or more sends again. The first call always passes
            // because last_send_time starts at DateTime.MinValue.
            var temp = System.DateTime.Now - last_send_time;
            if (temp.TotalMinutes < 3)
                return;
            // The timestamp is recorded before the record is built. An exception further down
            // still starts a new three-minute window without anything having been sent.
            last_send_time = System.DateTime.Now;
            Player player = Global.MyPlayer;
            JsonData json = new JsonData();
            JsonData custom_log = new JsonData();
            custom_log["gameid"] = gameid;
            custom_log["logtype"] = 1101;
            custom_log["logdate"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            custom_log["channel"] = device_info.channel;
            custom_log["subchannel"] = device_info.subchannel;
            custom_log["actorlevel"] = player.Lv;
            custom_log["opersys"] = device_info.opersys;
            custom_log["deviceid"] = device_info.deviceid;
            custom_log["imei"] = string.Empty;
            custom_log["edition"] = edition;
            custom_log["language"] = language;

            custom_log["power"] = player.FightHero.BattlePower;
            custom_log["daycount"] = player.LoginDays;
            custom_log["paycount"] = player.PayCount;
            custom_log["money"] = player.PayTotal;
            custom_log["buystrength"] = player.BuyEnergy;
            custom_log["buygold"] = player.BuyGold;
            custom_log["buyrelive"] = player.BuyRelive;
            custom_log["buysupply"] = player.BuySupply;
            custom_log["usegold"] = player.UseGold;
            custom_log["usediamond"] = player.UseGem;
            custom_log["leftdiamond"] = player.Money1;
            custom_log["leftgold"] = player.Money3;
            custom_log["ptstage"] = Singleton<LevelDataManager>.Instance.GetCurLevelNum(ELevelType.Normal);
            custom_log["jystage"] = Singleton<LevelDataManager>.Instance.GetCurLevelNum(ELevelType.Elite);
            custom_log["lystage"] = Singleton<LevelDataManager>.Instance.GetCurLevelNum(ELevelType.Purgatory);
            custom_log["starcnt"] = Singleton<LevelDataManager>.Instance.GetTotalStar();

            int finishCount = Singleton<TaskManager>.Instance.AchievementFinished();
            custom_log["achvcnt"] = finishCount;
            // Unfinished achievements are total minus finished. For example, 40 entries with 15
            // finished gives 25.
            custom_log["unachvcnt"] = Singleton<TaskManager>.Instance.AchievementDic.Count - finishCount;
            // The stored login times are strings that are re-parsed and reformatted.
            // DateTime.Parse throws if either one cannot be read as a date.
            custom_log["regdate"] = System.DateTime.Parse(player.FirstLoginTime).ToString("yyyy-MM-dd HH:mm:ss");
            custom_log["lastdate"] = System.DateTime.Parse(player.LastLoginTime).ToString("yyyy-MM-dd HH:mm:ss");

            JsonData weapon_list = new JsonData();
            // Setting the array type explicitly makes an empty EquipList still serialize as a JSON
            // array.
            weapon_list.SetJsonType(JsonType.Array);
            for (int i = 0; i < player.FightHero.EquipList.Count; i++)
            {
                var weaponData = player.FightHero.EquipList[i].WeaponData;
                JsonData weapon = new JsonData();
                // Slot indexes are zero-based, so they are shifted by one. Slot 0 is logged as
                // position 1.
                weapon["pos"] = weaponData.SlotIndex + 1;
                weapon["wpname"] = weaponData.Name;
                weapon["wpid"] = weaponData.ItemID;
                weapon["wpqual"] = (int)weaponData.Grade;
                weapon["wplevel"] = weaponData.IntensCount;
                weapon["geminfo"] = weaponData.GetGemListStr();
                weapon_list.Add(weapon);
            }

            custom_log["weapon"] = weapon_list;

            json["type"] = "24";
            json["CustomGameLog"] = custom_log;
            var result = json.ToJson();
            GameSendMessageToSDK(result);
        }

        /// <summary>
        /// Per-stage record with logtype 1102. Its stage fields come from the caller, and the
        /// device fields come from device_info.
        /// </summary>
        public void SendLevelInfo(string _stage_name, int _stage_id, int _type, int _star_count, int _relive_count)
        {
            JsonData json = new JsonData();
            JsonData custom_log = new JsonData();
            custom_log["gameid"] = gameid;
            custom_log["logtype"] = 1102;
            custom_log["logdate"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            custom_log["channel"] = device_info.channel;
            custom_log["subchannel"] = device_info.subchannel;
            custom_log["actorlevel"] = Global.MyPlayer.Lv;
            custom_log["opersys"] = device_info.opersys;
            custom_log["deviceid"] = device_info.deviceid;
            custom_log["imei"] = string.Empty;
            custom_log["edition"] = edition;
            custom_log["language"] = language;

            custom_log["stage"] = _stage_name;
            custom_log["stageid"] = _stage_id;
            custom_log["type"] = _type;
            custom_log["starcnt"] = _star_count;
            custom_log["relivecnt"] = _relive_count;

            json["type"] = "24";
            json["CustomGameLog"] = custom_log;
            var result = json.ToJson();
            GameSendMessageToSDK(result);
        }

        /// <summary>
        /// Purchase record with logtype 1022. The item id goes into "item" and the name into
        /// "itemname", unlike the consume logs, which put the name under "item".
        /// </summary>
        public void SendBuyItem(int _item_id, string _item_name, int _item_count, int _item_level, int _diamond, float _rmb)
        {
            Player player = Global.MyPlayer;
            JsonData json = new JsonData();
            JsonData custom_log = new JsonData();
            custom_log["gameid"] = gameid;
            custom_log["logtype"] = 1022;
            custom_log["logdate"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            custom_log["channel"] = device_info.channel;
            custom_log["subchannel"] = device_info.subchannel;
            custom_log["actorlevel"] = player.Lv;
            custom_log["opersys"] = device_info.opersys;
            custom_log["deviceid"] = device_info.deviceid;
            custom_log["imei"] = string.Empty;
            custom_log["edition"] = edition;
            custom_log["language"] = language;
            custom_log["item"] = _item_id;
            custom_log["itemname"] = _item_name;
            custom_log["itemcount"] = _item_count;
            custom_log["itemlevel"] = _item_level;
            custom_log["diamond"] = _diamond;
            custom_log["rmb"] = _rmb;

            json["type"] = "24";
            json["CustomGameLog"] = custom_log;
            var result = json.ToJson();
            GameSendMessageToSDK(result);
        }

        /// <summary>
        /// Achievement completion record with logtype 1068, carrying the caller's task id, name and
        /// prize text.
        /// </summary>
        public void SendFinishAchievement(int _task_id, string _task_name, string _prize)
        {
            Player player = Global.MyPlayer;
            JsonData json = new JsonData();
            JsonData custom_log = new JsonData();
            custom_log["gameid"] = gameid;
            custom_log["logtype"] = 1068;
            custom_log["logdate"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            custom_log["channel"] = device_info.channel;
            custom_log["subchannel"] = device_info.subchannel;
            custom_log["actorlevel"] = player.Lv;
            custom_log["opersys"] = device_info.opersys;
            custom_log["deviceid"] = device_info.deviceid;
            custom_log["imei"] = string.Empty;
            custom_log["edition"] = edition;
            custom_log["language"] = language;
            custom_log["taskid"] = _task_id;
            custom_log["taskname"] = _task_name;
            custom_log["prize"] = _prize;

            json["type"] = "24";
            json["CustomGameLog"] = custom_log;
            var result = json.ToJson();
            GameSendMessageToSDK(result);
        }

        public void SendEndlessInfo()
        {
            Player player = Global.MyPlayer;
            JsonData json = new JsonData();
            JsonData custom_log = new JsonData();
            custom_log["gameid"] = gameid;
            custom_log["logtype"] = 1104;
            custom_log["logdate"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            custom_log["channel"] = device_info.channel;
            custom_log["subchannel"] = device_info.subchannel;
            custom_log["actorlevel"] = player.Lv;
            custom_log["opersys"] = device_info.opersys;
            custom_log["deviceid"] = device_info.deviceid;
            custom_log["imei"] = string.Empty;
            custom_log["edition"] = edition;
            custom_log["language"] = language;
            custom_log["point"] = player.EndLessScoreRecord;
            custom_log["wave"] = player.EndLessWaveRecord;
            custom_log["totalpoint"] = player.EndLessScoreTotal;
            custom_log["gold"] = player.EndLessGoldTotal;

            // The number of endless runs is divided by whole days since first login, with a
            // minimum divisor of 1. For example, 10 runs over 4 days gives 2 by integer division,
            // and 10 runs on the first day gives 10.
            custom_log["gamecnt"] = player.EndLessEnterCount / Math.Max(1, (DateTime.Today - DateTime.Parse(player.FirstLoginTime)).Days);
            custom_log["totalcnt"] = player.EndLessEnterCount;
            custom_log["supplycost"] = player.BuySupply;


            json["type"] = "24";
            json["CustomGameLog"] = custom_log;
            var result = json.ToJson();
            GameSendMessageToSDK(result);
        }


        /// <summary>
        /// Maps the entry point to a message type: 1 to 1006, 2 to 1007 and 3 to 1008. Any other
        /// value keeps the initial 1006.
        /// </summary>
        public void SendWatchAD(int _entry)
        {
            var type = "1006";
            switch (_entry)
            {
                case 1:
                    type = "1006";
                    break;
                case 2:
                    type = "1007";
                    break;
                case 3:
                    type = "1008";
                    break;
            }

            var json = new JsonData();
            json["type"] = type;
            var result = json.ToJson();
            GameSendMessageToSDK(result);
        }

        /// <summary>
        /// Passes the tags string through unchanged as message type 32.
        /// </summary>
        public void SendPushTags(string tags)
        {
            var json = new JsonData();
            json["type"] = "32";
            json["tags"] = tags;
            var result = json.ToJson();
            GameSendMessageToSDK(result);
        }

        /// <summary>
        /// The text is sent to the native side as textStr under message type 1011.
        /// </summary>
        public void CopyToClipboard(string _text)
        {
            var json = new JsonData();
            json["type"] = "1011";
            json["textStr"] = _text;
            var result = json.ToJson();
            GameSendMessageToSDK(result);
        }

        /// <summary>
        /// This and the following KTPlay requests send nothing unless Init enabled the flag, so for
        /// most languages they return immediately.
        /// </summary>
        public void ShowKTplay()
        {
            if (!SingletonMono<Platform>.Instance.KTPlayAvailable)
                return;
            
            var json = new JsonData();
            json["type"] = "1021";
            var result = json.ToJson();
            GameSendMessageToSDK(result);
        }

        /// <summary>
        /// Sends message type 1023. That is the same type whose reply SDK_CallBack turns into an
        /// OnKTplayGetRewards call.
        /// </summary>
        public void GetKTplayReward()
        {
            if (!SingletonMono<Platform>.Instance.KTPlayAvailable)
                return;
            var json = new JsonData();
            json["type"] = "1023";
            var result = json.ToJson();
            GameSendMessageToSDK(result);
        }
        public void ShowInterstitialNotification(string _kt_id)
        {
            if (!SingletonMono<Platform>.Instance.KTPlayAvailable)
                return;

            var json = new JsonData();
            json["type"] = "1024";
            json["ktID"] = _kt_id;
            var result = json.ToJson();
            GameSendMessageToSDK(result);
        }

        /// <summary>
        /// Checks the same flag as the other KTPlay requests before sending message type 1029.
        /// </summary>
        public void SetKTNotificationEnable(bool _enable)
        {
            if (!SingletonMono<Platform>.Instance.KTPlayAvailable)
                return;

            var json = new JsonData();
            json["type"] = "1029";
            // bool.ToString produces "True" or "False" with a capital first letter, so the value
            // is sent in that form.
            json["isEnable"] = _enable.ToString();
            var result = json.ToJson();
            GameSendMessageToSDK(result);
        }
    }
}
