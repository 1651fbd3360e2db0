/// <summary>
/// Holds tuning values as assignable statics with built-in defaults, among them the starting coin
/// count, the hint cost and the level-finish gift coins, which ShopController doubles for its
/// finish-puzzle video reward. Each notification text holds three phrases separated by dashes.
/// </summary>
public static class RemoteConfigController
{
    public static int initial_coin = 50;
    public static int RandomHintCost = 25;
    public static int level_finish_gift_coin = 90;
    public static int coin_per_invite = 20;
    public static int rate_index = 2;
    public static int rate_index_2 = 5;
    public static int rate_index_3 = 9;
    public static int banner_ads_begin = 2;
    public static int interstitial_ads_begin = 3;
    public static int DontLikeAdsIndex = 4;
    public static int next_notification_day_count = 1;
    public static string noti_type_1 = "*** SENİ BEKLİYOR!-*** BULMACALARINA DEVAM ETMEYE NE DERSİN?-BUGÜN *** GEZİNE DEVAM ET!";
    public static string noti_type_2 = "*** KELİMESİNİ BULABİLECEK MİSİN?-*** KELİMESİ HÂLÂ SENİ BEKLİYOR!-BULMACANI BİTİRMEK İÇİN *** KELİMESİNİ BUL!";
    public static string noti_type_3 = "HAFTA SONU KELİME ZAMANI!-YENİ KELİMELER SENİ BEKLİYOR!-BUGÜN KAÇ KELİME BULACAKSIN?";
}
