// Stand-in for the game's web server: the store (its products, purchases credited for a paid receipt)
// and the store bonuses (their cooldown, then their timer, run from the last collect).
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class ServerHost
    {
        partial void MapStore(WebApplication web, string prefix)
        {
            web.MapGet(prefix + "/stores/getAll", (HttpRequest r) => Authorized(r, () => Results.Text(State.DataText("stores"), "application/json")));

            web.MapPost(prefix + "/store/purchase", async (HttpRequest request) =>
            {
                var player = Caller(request);
                if (player == null) return Results.Unauthorized();
                var body = await Body(request);
                var productId = (string)body["ProductId"];
                var product = State.Data("stores").SelectMany(s => s["Products"]).FirstOrDefault(p => (string)p["SkuId"] == productId);
                JObject receipt = null;
                try { receipt = JObject.Parse((string)body["Receipt"] ?? ""); } catch (JsonReaderException) { }
                var tx = receipt == null ? null : (string)receipt["TransactionID"];
                lock (State.Lock)
                {
                    // A receipt counts once, and only for the product it was paid for.
                    if (product == null || string.IsNullOrEmpty(tx) || (string)receipt["ProductId"] != productId || !State.Transactions.Add(tx))
                    {
                        Console.WriteLine("[server] purchase refused: " + productId);
                        return Results.BadRequest();
                    }
                    player.Credit(product["Items"]);
                    Console.WriteLine("[server] purchase " + productId + " by " + player.Id + ", coins " + player.Coins);
                    return Json(player.Wallet);
                }
            });

            web.MapGet(prefix + "/bonuses/getAll", (HttpRequest request) =>
            {
                var player = Caller(request);
                if (player == null) return Results.Unauthorized();
                lock (State.Lock) return Json(BonusesOf(player));
            });

            web.MapGet(prefix + "/bonuses/collect/{id}", (HttpRequest request, string id) =>
            {
                var player = Caller(request);
                if (player == null) return Results.Unauthorized();
                lock (State.Lock)
                {
                    var bonus = BonusesOf(player).FirstOrDefault(b => (string)b["BonusId"] == id);
                    if (bonus == null) return Results.NotFound();
                    // Not ready yet (beyond a second of clock slack): nothing is credited, the list is sent again.
                    if (TimeSpan.Parse((string)bonus["Cooldown"]) + TimeSpan.Parse((string)bonus["Timer"]) <= TimeSpan.FromSeconds(1))
                    {
                        player.Credit(bonus["Items"]);
                        player.BonusCollectedAt[id] = DateTime.UtcNow;
                        Console.WriteLine("[server] bonus " + id + " collected by " + player.Id + ", coins " + player.Coins);
                    }
                    return Json(BonusesOf(player));
                }
            });
        }

        /// <summary>The bonuses with the cooldown and timer left for the player (both zero: ready to collect).</summary>
        private JArray BonusesOf(PlayerState player)
        {
            var bonuses = (JArray)State.Data("bonuses");
            foreach (JObject b in bonuses)
            {
                var cooldown = TimeSpan.Parse((string)b["Cooldown"]);
                var timer = TimeSpan.Parse((string)b["Timer"]);
                DateTime at;
                var left = player.BonusCollectedAt.TryGetValue((string)b["BonusId"], out at) ? cooldown + timer - (DateTime.UtcNow - at) : TimeSpan.Zero;
                var seconds = Math.Max(0, Math.Ceiling(left.TotalSeconds));
                b["Cooldown"] = TimeSpan.FromSeconds(Math.Max(0, seconds - timer.TotalSeconds)).ToString();
                b["Timer"] = TimeSpan.FromSeconds(Math.Min(seconds, timer.TotalSeconds)).ToString();
            }
            return bonuses;
        }
    }
}
