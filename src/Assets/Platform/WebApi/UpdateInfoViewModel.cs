using System;

namespace Assets.Platform.WebApi
{
    /// <summary>
    /// What the update prompt says, where it leads, and how long an ignored optional update waits
    /// before it is suggested again.
    /// </summary>
    public class UpdateInfoViewModel
    {
        public string Title { get; set; }

        public string Description { get; set; }

        public string UpdateBottonText { get; set; }

        public string CloseButtonText { get; set; }

        public string UpdateUrl { get; set; }

        public TimeSpan CooldownPeriod { get; set; }
    }
}
