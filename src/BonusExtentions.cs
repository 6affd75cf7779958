/*
 * Extension methods that read a UserBonus's two countdowns and age them locally between server
 * replies: Cooldown runs first, and Timer only counts down once Cooldown has reached zero.
 */
using Assets.Platform.WebApi.DTO;
using System;
using UnityEngine;

public static class BonusExtentions
{
    /// <summary>
    /// Время ожидания бонуса
    /// </summary>
    public static bool IsInWaitMode(this UserBonus bonus)
    {
        return bonus.Timer.TotalSeconds > 0;
    }
    /// <summary>
    /// Бонус готов к отображению в стоке (время отсчета = 0)
    /// </summary>
    public static bool IsReadyToBeShownInStore(this UserBonus bonus)
    {
        return bonus.Cooldown.TotalSeconds == 0;
    }
    /// <summary>
    /// Бонус готов к получению (время отсчета и время ожидания = 0)
    /// </summary>
    public static bool IsReadyToCollect(this UserBonus bonus)
    {
        return bonus.Cooldown.TotalSeconds == 0 && bonus.Timer.TotalSeconds == 0;
    }

    public static float SecondsToCollect(this UserBonus bonus)
    {
        return (float)bonus.Cooldown.TotalSeconds + (float)bonus.Timer.TotalSeconds;
    }

    public static void UpdateBonusCorrespondToTime(this UserBonus bonus, float bonusLastUpdateTime)
    {
        // Elapsed time is spent on Cooldown first and the remainder on Timer. For example,
        // Cooldown 10 s, Timer 30 s and 25 s elapsed give cdDelta 10 and timerDelta min(15, 30) =
        // 15, leaving 0 and 15. Values below 0.5 s snap to zero so the exact == 0 checks above can
        // succeed.
        var deltaTime = Time.realtimeSinceStartup - bonusLastUpdateTime;

        var cdDelta = Mathf.Min((float)bonus.Cooldown.TotalSeconds, deltaTime);
        var timerDelta = Mathf.Min(Mathf.Max(deltaTime - (float)bonus.Cooldown.TotalSeconds, 0), (float)bonus.Timer.TotalSeconds);
        bonus.Cooldown = bonus.Cooldown.Subtract(TimeSpan.FromSeconds(cdDelta));
        bonus.Timer = bonus.Timer.Subtract(TimeSpan.FromSeconds(timerDelta));
        if (bonus.Cooldown.TotalSeconds < 0.5) bonus.Cooldown = default(TimeSpan);
        if (bonus.Timer.TotalSeconds < 0.5) bonus.Timer = default(TimeSpan);
    }
}
