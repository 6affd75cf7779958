using System;
using System.Collections.Generic;

namespace Assets.Platform.WebApi.DTO
{
    /// <summary>
    /// A store bonus: it is shown once Cooldown is over and can be collected once Timer is over
    /// too.
    /// </summary>
    public class UserBonus
    {
        public string BonusId { get; set; }

        public string StoreTypeId { get; set; }

        public string Title { get; set; }

        public TimeSpan Cooldown { get; set; }

        public TimeSpan Timer { get; set; }

        public List<CountableItem> Items { get; set; }
    }
}
