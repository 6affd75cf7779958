// Stand-in for the game's web server: the game's settings, images and the analytics reports.
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class ServerHost
    {
        private void MapSettings(WebApplication web, string prefix)
        {
            web.MapGet(prefix + "/settings/lightingAnimation", (HttpRequest r) => Authorized(r, () => Json(new { json = State.DataText("lightingAnimation") })));
            web.MapGet(prefix + "/settings/features", (HttpRequest r) => Authorized(r, () => Results.Text(State.DataText("features"), "application/json")));
            web.MapGet(prefix + "/settings/locations", (HttpRequest r) => Authorized(r, () => Results.Text(State.DataText("locations"), "application/json")));
            web.MapGet(prefix + "/settings/winMessages", (HttpRequest r) => Authorized(r, () => Results.Text(State.DataText("winMessages"), "application/json")));

            // Image id to its address, for the device type's image set.
            web.MapGet(prefix + "/images/{deviceType}", (string deviceType) =>
            {
                var ids = (JArray)State.Data("images")[deviceType] ?? new JArray();
                return Json(ids.ToDictionary(id => (string)id, id => link.AbsoluteUri + "images/file/" + (string)id));
            });
            web.MapGet(prefix + "/images/file/{id}", (string id) => Results.Bytes(BlankPng(64, 64), "image/png"));

            web.MapPost(prefix + "/reporting/report", async (HttpRequest request) =>
            {
                var body = await Body(request);
                State.Report((string)body["Key"], body["Value"]);
                return Results.Ok();
            });
        }

        /// <summary>Runs the answer for a known bearer token; 401 otherwise.</summary>
        internal IResult Authorized(HttpRequest request, System.Func<IResult> answer)
        {
            return Caller(request) == null ? Results.Unauthorized() : answer();
        }

        /// <summary>A transparent PNG of the size (the art is a blank placeholder).</summary>
        internal static byte[] BlankPng(int width, int height)
        {
            var raw = new byte[height * (width * 4 + 1)];
            using (var png = new MemoryStream())
            {
                png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
                var header = new MemoryStream();
                WriteInt(header, width); WriteInt(header, height);
                header.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
                Chunk(png, "IHDR", header.ToArray());
                var data = new MemoryStream();
                using (var z = new ZLibStream(data, CompressionLevel.Optimal, true)) z.Write(raw, 0, raw.Length);
                Chunk(png, "IDAT", data.ToArray());
                Chunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }

        private static void WriteInt(Stream s, int v)
        {
            s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4);
        }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            WriteInt(s, data.Length);
            var typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(typed, 0, typed.Length);
            WriteInt(s, (int)Crc32(typed));
        }

        private static uint Crc32(byte[] bytes)
        {
            var crc = 0xFFFFFFFFu;
            foreach (var b in bytes)
            {
                crc ^= b;
                for (var k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
            }
            return ~crc;
        }
    }
}
