// Stand-in for the game's web server: an ASP.NET Core minimal API on a loopback address. Its data comes
// from stubs/Server/data/*.json; the players' state (wallet, inventory, bonuses, running match) is kept
// in memory and survives a stop and restart ("net off" / "net on").
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class ServerHost
    {
        private readonly Uri link;
        private WebApplication app;

        /// <summary>The players and what the server was told, kept across restarts.</summary>
        public ServerState State { get; private set; }

        private ServerHost(string baseLink, string dataFolder)
        {
            link = new Uri(baseLink);
            State = new ServerState(dataFolder ?? Path.Combine(AppContext.BaseDirectory, "data"));
        }

        /// <summary>Starts the server at the base link (e.g. http://127.0.0.1:5080/api/).</summary>
        public static ServerHost Start(string baseLink, string dataFolder = null)
        {
            var host = new ServerHost(baseLink, dataFolder);
            host.Restart();
            return host;
        }

        public bool IsRunning { get { return app != null; } }

        public void Stop()
        {
            if (app == null) return;
            app.StopAsync().Wait();
            ((IAsyncDisposable)app).DisposeAsync().AsTask().Wait();
            app = null;
        }

        public void Restart()
        {
            Stop();
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(link.GetLeftPart(UriPartial.Authority));
            app = builder.Build();
            var prefix = link.AbsolutePath.TrimEnd('/');
            app.Use(async (context, next) =>
            {
                State.AddUpdateHeader(context.Response);
                await next(context);
            });
            Map(app, prefix);
            app.StartAsync().Wait();
        }

        private void Map(WebApplication web, string prefix)
        {
            web.MapGet(prefix + "/ip", () => Results.Text("127.0.0.1"));
            MapAuth(web, prefix);
            MapSettings(web, prefix);
            MapMatch(web, prefix);
            MapStore(web, prefix);
            MapLeaderboards(web, prefix);
            MapUpdates(web, prefix);
        }

        // The endpoints of the store and bonuses, the leaderboards and items, and the update check,
        // each in its own file.
        partial void MapStore(WebApplication web, string prefix);
        partial void MapLeaderboards(WebApplication web, string prefix);
        partial void MapUpdates(WebApplication web, string prefix);

        /// <summary>A JSON reply with the DTOs' own member names.</summary>
        internal static IResult Json(object value)
        {
            return Results.Text(JsonConvert.SerializeObject(value), "application/json");
        }

        internal static async Task<JObject> Body(HttpRequest request)
        {
            using (var reader = new StreamReader(request.Body))
            {
                var text = await reader.ReadToEndAsync();
                return string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text);
            }
        }

        /// <summary>The player of the request's bearer token, or null.</summary>
        internal PlayerState Caller(HttpRequest request)
        {
            var auth = (string)request.Headers["authorization"];
            if (string.IsNullOrEmpty(auth) || !auth.StartsWith("Bearer ")) return null;
            return State.ByAccessToken(auth.Substring(7));
        }
    }
}
