/*
 * Fetches every leaderboard by handing the "leaderboards/getAll" action and the callback to the
 * base class's SafeRequestAuth, typed as a list of LeaderboardViewModel.
 */
using System;
using System.Collections.Generic;
using Assets.Platform.WebApi.DTO;

namespace Assets.Platform.WebApi
{
    public class LeaderboardService : SafeServerWebApi<LeaderboardService>
    {
        public void GetAll(Action<List<LeaderboardViewModel>> callback)
        {
            SafeRequestAuth("leaderboards/getAll", callback);
        }
    }
}
