using System;
using System.Collections.Generic;
using Assets.Platform.WebApi;
using Assets.WebApi.Models;
using Assets.WebApi.Models.Match;
using Assets.Platform.WebApi.Core;

namespace PelviRen.WebApi.Services
{
    /// <summary>
    /// The match on the server: it keeps the running win from the reported tokens and moves it
    /// into the wallet when the match finishes.
    /// </summary>
    public class MatchService : SafeServerWebApi<MatchService>
    {
        public void StartMatch(StartMatchRequest request, Action<StartMatchResponse> callback)
        {
            SafeRequestAuth("match/start", request, callback);
        }

        /// <summary>
        /// The server answers the new wallet; the balance takes it before callback runs.
        /// </summary>
        public void FinishMatch(FinishMatchData data, Action callback)
        {
            SafeRequestAuth<Dictionary<string, decimal>, FinishMatchData>("match/finish", data, wallet =>
            {
                Singleton<User>.Instance.MoneyCount = (int)wallet.GetWalletValue(Currencies.CoinsId);
                if (callback != null)
                {
                    callback();
                }
            });
        }

        public void HandleToken(DropTokenData data)
        {
            SafeRequestAuth("match/token", data);
        }
    }
}
