using System;

public enum GameType
{
    debug,
    test,
    release
}

public enum EnumItemType
{
    Coin = 1,
    Diamond = 2
}

public static class GlobalConst
{
    public static GameType gameType = GameType.release;

    /// <summary>
    /// Seconds between idle-reward ticks.
    /// </summary>
    public const int rewardTimeInterval = 60;

    /// <summary>
    /// Coins per idle tick and per offline hour.
    /// </summary>
    public const int rewardBaseCountOutLine = 20;

    /// <summary>
    /// Unix time now, in seconds.
    /// </summary>
    public static int GetCurTime()
    {
        return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    /// <summary>
    /// Unix time of today's local midnight, in seconds.
    /// </summary>
    public static int GetCurDayTime()
    {
        return (int)new DateTimeOffset(DateTime.Today).ToUnixTimeSeconds();
    }
}
