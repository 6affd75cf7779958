// Stand-in for the game's web server: its data files and the players it keeps in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public class PlayerState
    {
        public string Id;
        public string Name;
        public string GuestToken;
        public string AccessToken;
        /// <summary>The Facebook token of the linked Facebook user, if any.</summary>
        public string FbAccessToken;
        /// <summary>Whether the player's session was opened with Facebook (until auth/FacebookLogout).</summary>
        public bool FacebookSession;
        public Dictionary<string, decimal> Wallet = new Dictionary<string, decimal>();
        public List<JObject> Inventory = new List<JObject>();
        public Dictionary<string, JToken> Settings = new Dictionary<string, JToken>();
        public string MatchId;
        public decimal RunningWin;
        /// <summary>When each store bonus was last collected (its cooldown and timer run from then).</summary>
        public Dictionary<string, DateTime> BonusCollectedAt = new Dictionary<string, DateTime>();

        public decimal Coins
        {
            get { decimal c; return Wallet.TryGetValue("coins", out c) ? c : 0; }
            set { Wallet["coins"] = value; }
        }

        /// <summary>Adds each item's Amount, times count, to the wallet.</summary>
        public void Credit(JToken items, decimal count = 1)
        {
            foreach (var item in items)
            {
                decimal have;
                Wallet.TryGetValue((string)item["ItemId"], out have);
                Wallet[(string)item["ItemId"]] = have + (decimal)item["Amount"] * count;
            }
        }
    }

    public class ServerState
    {
        private readonly string dataFolder;
        public readonly object Lock = new object();
        public readonly List<PlayerState> Players = new List<PlayerState>();
        /// <summary>What reporting/report was told: (name, data).</summary>
        public readonly List<KeyValuePair<string, JToken>> Reports = new List<KeyValuePair<string, JToken>>();
        /// <summary>The store transactions already credited: a receipt is credited once.</summary>
        public readonly HashSet<string> Transactions = new HashSet<string>();
        /// <summary>"none", "optional" (Force-Update with status 200) or "mandatory" (another status); from server.json.</summary>
        public string ForceUpdate;

        public ServerState(string dataFolder)
        {
            this.dataFolder = dataFolder;
            ForceUpdate = (string)Data("server")["ForceUpdate"] ?? "none";
        }

        /// <summary>The data file data/&lt;name&gt;.json.</summary>
        public JToken Data(string name)
        {
            return JToken.Parse(File.ReadAllText(Path.Combine(dataFolder, name + ".json")));
        }

        public string DataText(string name) { return File.ReadAllText(Path.Combine(dataFolder, name + ".json")); }

        public PlayerState ByAccessToken(string token)
        {
            lock (Lock) return Players.FirstOrDefault(p => p.AccessToken == token);
        }

        public PlayerState NewPlayer()
        {
            var n = Players.Count + 1;
            var player = new PlayerState
            {
                Id = "player-" + n,
                Name = "Guest " + n,
                GuestToken = Guid.NewGuid().ToString("N"),
            };
            foreach (var pair in (JObject)Data("server")["StartWallet"]) player.Wallet[pair.Key] = (decimal)pair.Value;
            foreach (JObject item in (JArray)Data("server")["StartInventory"] ?? new JArray()) player.Inventory.Add((JObject)item.DeepClone());
            Players.Add(player);
            return player;
        }

        internal void AddUpdateHeader(HttpResponse response)
        {
            if (ForceUpdate != "optional" && ForceUpdate != "mandatory") return;
            response.Headers["Force-Update"] = "true";
            // Set as the reply starts, so that an endpoint's own status (Ok, Unauthorized) can't undo it.
            if (ForceUpdate == "mandatory") response.OnStarting(() => { response.StatusCode = 426; return System.Threading.Tasks.Task.CompletedTask; });
        }

        public void Report(string name, JToken data)
        {
            lock (Lock) Reports.Add(new KeyValuePair<string, JToken>(name, data));
            Console.WriteLine("[server] report " + name + " " + (data == null ? "" : data.ToString(Formatting.None)));
        }
    }
}
