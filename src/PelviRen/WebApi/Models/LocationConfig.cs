#region using

using System.Collections.Generic;
using System.Linq;

#endregion using

namespace PelviRen.WebApi.Models
{
    /// <summary>
    /// Configuration object for our locations.
    /// </summary>
    public class LocationConfig
    {
        /// <summary>
        /// Arrays start empty rather than null. Data that omits these lists leaves them empty, so
        /// callers can iterate without null checks.
        /// </summary>
        public LocationConfig()
        {
            // Each call yields a fresh zero-length array, equivalent to new int[0].
            Coins = new List<int>().ToArray();
            Bets = new List<long>().ToArray();
            Reels = new List<ReelSettings>().ToArray();
            Icons = new List<ReelIconSettings>().ToArray();
        }

        /// <summary>
        /// Gets or sets the Id.
        /// </summary>
        /// <value>
        /// The Id.
        /// </value>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the coins.
        /// </summary>
        /// <value>
        /// The coins.
        /// </value>
        public int[] Coins { get; set; }

        /// <summary>
        /// Gets or sets the bets.
        /// </summary>
        /// <value>
        /// The bets.
        /// </value>
        public long[] Bets { get; set; }

        /// <summary>
        /// Gets or sets the reels.
        /// </summary>
        /// <value>
        /// The reels.
        /// </value>
        public ReelSettings[] Reels { get; set; }
       
        /// <summary>
        /// Gets or sets the icons.
        /// </summary>
        /// <value>
        /// The icons.
        /// </value>
        public ReelIconSettings[] Icons { get; set; }

        /// <summary>
        /// Gets or sets the game type.
        /// </summary>
        /// <value>
        /// The game type.
        /// </value>
        public string GameType { get; set; }
    }

    /// <summary>
    /// Our configuration class for the settings of a given reel.
    /// </summary>
    public class ReelSettings
    {

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public int Id { get; set; }
        
        /// <summary>
        /// Gets or sets the speed.
        /// </summary>
        /// <value>
        /// The speed.
        /// </value>
        public double Speed { get; set; }

        /// <summary>
        /// Gets or sets the icons.
        /// </summary>
        /// <value>
        /// The icons.
        /// </value>
        public int[] Icons { get; set; }

        /// <summary>
        /// Gets or sets the display time.
        /// </summary>
        /// <value>
        /// The display time.
        /// </value>
        public double DisplayTime { get; set; }

        /// <summary>
        /// Gets or sets the warning time.
        /// </summary>
        /// <value>
        /// The warning time.
        /// </value>
        public double WarningTime { get; set; }

        /// <summary>
        /// Gets or sets the add time.
        /// </summary>
        /// <value>
        /// The add time.
        /// </value>
        public double AddTime { get; set; }
    }
}
