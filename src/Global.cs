/// <summary>
/// What the login answer tells about the logged-in user; SFSConnection fills it, the scenes read it.
/// </summary>
public class Global
{
    public static UserLogin userLogin = new UserLogin();
    public static long moneyDailyBonus;
    public static int loginCountConsecutive;
    public static bool isActiveGetCard;
}

public class UserLogin
{
    public int IdUser;
    public string UserName;
    public long Money;
    public int NumAds;
    public string UrlAvatar;
}
