/*
 * Holds the game's fixed tuning: how many misses a session allows, and the prize ladder, where
 * each step pairs an amount with the lamp speed used while trying to reach it.
 */
using Assets.Platform.WebApi.DTO.MiniGames;

using System.Collections.Generic;

namespace Assets.Platform.MiniGames.CatchTheLight.Scripts
{
    public class Config
    {
        /// <summary>
        /// Read by CatchTheLightMain on every enable, so a change to this static applies from the
        /// next session.
        /// </summary>
        public static int DefaultRaundsCount = 4;

        /// <summary>
        /// Ordered lowest to highest, and PrizesStreak reverses that order onto its bars. Speed is
        /// lamps advanced per second, so 2f moves the light every 0.5 s and 20f every 0.05 s.
        /// </summary>
        public static List<CatchTheLightPrize> Prizes = new List<CatchTheLightPrize>() 
        {
            new CatchTheLightPrize {
                Amount = 10000,
                Speed = 2f
            },
            new CatchTheLightPrize {
                Amount = 20000,
                Speed = 4f
            },
            new CatchTheLightPrize {
                Amount = 30000,
                Speed = 6f
            },
            new CatchTheLightPrize {
                Amount = 40000,
                Speed = 8f
            },
            new CatchTheLightPrize {
                Amount = 50000,
                Speed = 10f
            },
            new CatchTheLightPrize {
                Amount = 60000,
                Speed = 12f
            },
            new CatchTheLightPrize {
                Amount = 70000,
                Speed = 14f
            },
            new CatchTheLightPrize {
                Amount = 75000,
                Speed = 16f
            },
            new CatchTheLightPrize {
                Amount = 85000,
                Speed = 18f
            },
            new CatchTheLightPrize {
                Amount = 90000,
                Speed = 20f
            },
        };
    }
}
