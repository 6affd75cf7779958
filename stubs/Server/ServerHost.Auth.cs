// Stand-in for the game's web server: login (guests and Facebook users) and the player's profile.
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class ServerHost
    {
        private void MapAuth(WebApplication web, string prefix)
        {
            web.MapPost(prefix + "/auth/login", async (HttpRequest request) =>
            {
                var body = await Body(request);
                var guestToken = (string)body["GuestToken"];
                var fbToken = (string)body["FbAccessToken"];
                PlayerState player;
                lock (State.Lock)
                {
                    var guest = string.IsNullOrEmpty(guestToken) ? null : State.Players.FirstOrDefault(p => p.GuestToken == guestToken);
                    if (!string.IsNullOrEmpty(fbToken))
                    {
                        // The same Facebook user is always the same player; a new one is linked to the guest.
                        player = State.Players.FirstOrDefault(p => p.FbAccessToken == fbToken) ?? guest ?? State.NewPlayer();
                        player.FbAccessToken = fbToken;
                    }
                    else
                    {
                        player = guest ?? State.NewPlayer();
                    }
                    player.AccessToken = Guid.NewGuid().ToString("N");
                    player.FacebookSession = !string.IsNullOrEmpty(fbToken);
                }
                Console.WriteLine("[server] login " + player.Id + (string.IsNullOrEmpty(fbToken) ? " as guest" : " with Facebook"));
                return Json(new { player.GuestToken, player.AccessToken });
            });

            web.MapGet(prefix + "/auth/FacebookLogout", (HttpRequest request) =>
            {
                var player = Caller(request);
                if (player == null) return Results.Unauthorized();
                lock (State.Lock) player.FacebookSession = false;
                Console.WriteLine("[server] Facebook logout " + player.Id);
                return Results.Ok();
            });

            web.MapGet(prefix + "/users/getprofile", (HttpRequest request) =>
            {
                var player = Caller(request);
                if (player == null) return Results.Unauthorized();
                lock (State.Lock)
                {
                    return Json(new { UserId = player.Id, UserName = player.Name, player.Wallet, player.Inventory, player.Settings });
                }
            });

            web.MapPost(prefix + "/users/setsettings", async (HttpRequest request) =>
            {
                var player = Caller(request);
                if (player == null) return Results.Unauthorized();
                var body = await Body(request);
                lock (State.Lock) player.Settings[(string)body["Key"]] = body["Value"];
                return Results.Ok();
            });
        }
    }
}
