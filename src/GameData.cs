using System;
using UnityEngine;

/// <summary>
/// The game's fixed numbers and the rules computed from the saved game.
/// </summary>
public static class GameData
{
    public enum SoundType
    {
        MONEY_BUY = 0,
    }

    // Daily gifts in money, one a day, starting over after the last.
    public static readonly int[] DAILY_GIFT_MONEYS = { 100, 250, 500, 1000 };

    // Energy in each of the three packs the store sells.
    public static readonly int[] ENERGY_IAP_COUNTS = { 50, 150, 400 };

    // 0 Slower and 1 Lifter cost money, 2 AutoAbduct costs energy.
    private static readonly int[] MARKET_PRICES = { 500, 1000, 5 };

    public static int getMarketPrice(int index)
    {
        return MARKET_PRICES[index];
    }

    /// <summary>1 on the first level, 0.05 more with each level after it.</summary>
    public static float getDifficultyCoefficient()
    {
        return 1f + Math.Max(0, PlayerPrefs.GetInt("currentLevel") - 1) * 0.05f;
    }

    /// <summary>Screens more than twice as wide as they are high.</summary>
    public static bool isVeryWideScreen()
    {
        return (float)Screen.width / Screen.height > 2f;
    }
}
