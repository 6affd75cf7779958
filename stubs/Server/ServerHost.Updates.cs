// Stand-in for the game's web server: the update check (what the update prompt says, where it leads).
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace GameServerStandIn
{
    public partial class ServerHost
    {
        partial void MapUpdates(WebApplication web, string prefix)
        {
            web.MapGet(prefix + "/application/CheckForUpdates", () => Results.Text(State.DataText("updates"), "application/json"));
        }
    }
}
