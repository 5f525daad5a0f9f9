/// <summary>
/// Fixed names for one session value and two cookies, kept in one place.
/// </summary>
public static class cookiesNameSetting
{
    public static readonly string SessionValue = "WOUserInfo";
    public static readonly string cookieName = "WOCart";
    public static readonly string placedOrderStatusCookieName = "WOPlacedOrderStatus";
}
