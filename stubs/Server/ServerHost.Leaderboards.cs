// Stand-in for the game's web server: the leaderboards, the item catalogue, the application settings and
// using an item. A board ranks the players of its data file and the server's players by their coins.
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class ServerHost
    {
        partial void MapLeaderboards(WebApplication web, string prefix)
        {
            web.MapGet(prefix + "/leaderboards/getAll", (HttpRequest r) =>
            {
                var player = Caller(r);
                if (player == null) return Results.Unauthorized();
                lock (State.Lock) return Json(((JArray)State.Data("leaderboards")["Boards"]).Select(b => Board((JObject)b, player)));
            });
            web.MapGet(prefix + "/items/getAll", (HttpRequest r) => Authorized(r, () => Results.Text(State.DataText("items"), "application/json")));
            web.MapGet(prefix + "/application/settings", (HttpRequest r) =>
                Authorized(r, () => Json(new { LeaderboardPrizeLabelId = (string)State.Data("leaderboards")["PrizeLabelId"] })));

            // Uses an amount of a held item: it leaves the inventory and its content goes to the wallet.
            web.MapPost(prefix + "/users/useItem", async (HttpRequest request) =>
            {
                var player = Caller(request);
                if (player == null) return Results.Unauthorized();
                var body = await Body(request);
                var itemId = (string)body["ItemId"];
                var amount = (decimal?)body["Amount"] ?? 1;
                var item = State.Data("items").FirstOrDefault(i => (string)i["Id"] == itemId);
                lock (State.Lock)
                {
                    var held = player.Inventory.FirstOrDefault(i => (string)i["ItemId"] == itemId && (decimal)i["Amount"] >= amount);
                    if (held == null || item == null || amount <= 0) return Results.BadRequest("item not held");
                    held["Amount"] = (decimal)held["Amount"] - amount;
                    if ((decimal)held["Amount"] <= 0) player.Inventory.Remove(held);
                    player.Credit(item["Content"], amount);
                    Console.WriteLine("[server] " + player.Id + " used " + amount + " " + itemId);
                    return Json(player.Wallet);
                }
            });
        }

        /// <summary>The board for the caller: every score ranked from place 1, the caller's own and the contest's end.</summary>
        private object Board(JObject board, PlayerState caller)
        {
            var scores = board["Scores"].Select(s => new
            {
                UserId = (string)s["UserId"], UserName = (string)s["UserName"], Score = (decimal)s["Score"],
                UserAvatar = s["Avatar"] == null ? null : link.AbsoluteUri + "images/file/" + (string)s["Avatar"],
            }).Concat(State.Players.Select(p => new { UserId = p.Id, UserName = p.Name, Score = p.Coins, UserAvatar = (string)null }))
                .OrderByDescending(s => s.Score)
                .Select((s, i) => new { Position = i + 1, s.Score, s.UserId, s.UserName, s.UserAvatar }).ToList();
            return new
            {
                Id = (string)board["Id"], Title = (string)board["Title"], Description = (string)board["Description"],
                Period = (string)board["Period"], EndDate = ContestEnd((string)board["Period"], DateTime.UtcNow),
                Scores = scores, UserScore = scores.First(s => s.UserId == caller.Id), Prizes = board["Prizes"],
            };
        }

        /// <summary>A timed contest ends at the next start of its day, week (Monday) or month (UTC); Ever never ends.</summary>
        private static DateTime? ContestEnd(string period, DateTime now)
        {
            var today = now.Date;
            switch (period)
            {
                case "Day": return DateTime.SpecifyKind(today.AddDays(1), DateTimeKind.Utc);
                case "Week": return DateTime.SpecifyKind(today.AddDays(7 - ((int)today.DayOfWeek + 6) % 7), DateTimeKind.Utc);
                case "Month": return DateTime.SpecifyKind(new DateTime(today.Year, today.Month, 1).AddMonths(1), DateTimeKind.Utc);
                default: return null;
            }
        }
    }
}
