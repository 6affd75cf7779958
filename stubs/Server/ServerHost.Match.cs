// Stand-in for the game's web server: the running match. Reported tokens cost their price and add
// their win to the running win; finishing moves the running win into the wallet.
using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace GameServerStandIn
{
    public partial class ServerHost
    {
        private void MapMatch(WebApplication web, string prefix)
        {
            web.MapPost(prefix + "/match/start", async (HttpRequest request) =>
            {
                var player = Caller(request);
                if (player == null) return Results.Unauthorized();
                await Body(request);
                lock (State.Lock)
                {
                    if (player.MatchId == null) player.MatchId = Guid.NewGuid().ToString("N");
                    return Json(new { player.MatchId, RunningWinCoins = player.RunningWin.ToString("0") });
                }
            });

            web.MapPost(prefix + "/match/token", async (HttpRequest request) =>
            {
                var player = Caller(request);
                if (player == null) return Results.Unauthorized();
                var body = await Body(request);
                lock (State.Lock)
                {
                    player.Coins -= (decimal)body["TokenCost"];
                    player.RunningWin += (decimal)body["WinAmount"];
                }
                return Results.Ok();
            });

            web.MapPost(prefix + "/match/finish", async (HttpRequest request) =>
            {
                var player = Caller(request);
                if (player == null) return Results.Unauthorized();
                await Body(request);
                lock (State.Lock)
                {
                    player.Coins += player.RunningWin;
                    player.RunningWin = 0;
                    player.MatchId = null;
                    return Json(player.Wallet);
                }
            });
        }
    }
}
