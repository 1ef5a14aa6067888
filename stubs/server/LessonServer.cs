// Stand-in of the lesson server, its own program: the API at /app/api/, the lesson files at
// /app/uploads/<path>, and the recording upload at /api/upload.php, answered from data.json (read
// on each request) and the files under files/. What arrives is kept under received/.
// Start: dotnet run --project stubs/server [-- <data folder>]; it listens on port 80 of localhost,
// where /etc/hosts points content.example and uploads.example.
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public static class LessonServer
{
    public static void Main(string[] args)
    {
        string dataDir = args.Length > 0 ? args[0] : findSourceDir();
        WebApplication app = start(dataDir, "http://localhost:80");
        Console.WriteLine("Lesson server on port 80, data in " + dataDir);
        app.WaitForShutdown();
    }

    // The folder of Server.csproj, so that edits to its data.json count at once.
    static string findSourceDir()
    {
        string dir = AppContext.BaseDirectory;
        while (dir != null && !File.Exists(Path.Combine(dir, "Server.csproj"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
        return dir ?? Directory.GetCurrentDirectory();
    }

    public static WebApplication start(string dataDir, string url)
    {
        WebApplicationBuilder builder = WebApplication.CreateBuilder();
        builder.Logging.ClearProviders();
        WebApplication app = builder.Build();
        app.Urls.Add(url);
        app.MapPost("/app/api/", async (HttpContext context) =>
        {
            IFormCollection form = await context.Request.ReadFormAsync();
            string cmd = form["cmd"];
            JsonNode result = answer(dataDir, cmd, JsonNode.Parse(string.IsNullOrEmpty(form["json"]) ? "{}" : form["json"].ToString()));
            return Results.Text(new JsonObject { ["cmd"] = cmd, ["result"] = result }.ToJsonString(), "application/json");
        });
        app.MapGet("/app/uploads/{**path}", (string path) =>
        {
            string file = Path.GetFullPath(Path.Combine(dataDir, "files", path));
            if (!file.StartsWith(Path.GetFullPath(Path.Combine(dataDir, "files"))) || !File.Exists(file)) return Results.NotFound();
            return Results.Bytes(File.ReadAllBytes(file), "application/octet-stream");
        });
        app.MapPost("/api/upload.php", async (HttpContext context) =>
        {
            IFormCollection form = await context.Request.ReadFormAsync();
            IFormFile upload = form.Files["selectedFile"];
            if (upload == null) return Results.BadRequest();
            string dir = Path.Combine(dataDir, "received", "uploads");
            Directory.CreateDirectory(dir);
            int fileId = Directory.GetFiles(dir).Length + 1;
            string name = fileId + "_" + Path.GetFileName(upload.FileName);
            using (FileStream stream = File.Create(Path.Combine(dir, name))) await upload.CopyToAsync(stream);
            return Results.Text(new JsonObject { ["file_id"] = fileId, ["relative_path"] = "uploads/" + name, ["locale_id"] = form["locale_id"].ToString() }.ToJsonString(), "application/json");
        });
        app.StartAsync().Wait();
        return app;
    }

    static JsonNode answer(string dataDir, string cmd, JsonNode request)
    {
        JsonObject data = JsonNode.Parse(File.ReadAllText(Path.Combine(dataDir, "data.json"))).AsObject();
        JsonNode defaults = data["defaults"];
        string localeId = (request as JsonObject)?["locale_id"]?.ToString();
        switch (cmd)
        {
            case "get_good_locale_list":
                return list(filter(data, defaults, request).Where(l => (int)l["is_recommended"] == 1));
            case "get_locale_list":
                int offset = (int?)request["offset"] ?? 0, count = (int?)request["count"] ?? 10;
                return list(filter(data, defaults, request).Skip(offset).Take(count));
            case "get_file_list_by_locale_id":
                return list(items(data, "files", defaults["file"]).Where(f => f["locale_id"].ToString() == localeId));
            case "get_stage_list_by_locale_id":
                return list(items(data, "stages", defaults["stage"]).Where(s => s["locale_id"].ToString() == localeId).Select(s =>
                {
                    s["movie_list"] = list(((JsonArray)s["movie_list"]).Select(m => withDefaults(m, defaults["movie"])));
                    s["playback_list"] = list(((JsonArray)s["playback_list"]).Select(p => withDefaults(p, defaults["playback"])).Select(p =>
                    {
                        // The scripts read a payload as a JSON text.
                        if (p["payload"] is not JsonValue) p["payload"] = p["payload"].ToJsonString();
                        return p;
                    }));
                    return s;
                }));
            case "add_download_count":
                JsonNode locale = items(data, "locales", defaults["locale"]).FirstOrDefault(l => l["id"].ToString() == localeId);
                return locale == null ? 0 : (int)locale["download_count"] + 1;
            case "get_school_by_key":
                return list(((JsonArray)data["schools"]).Where(s => s["key"].ToString() == request["key"]?.ToString()).Select(s => s.DeepClone()));
            case "create_submission":
                return keep(dataDir, "submission", request);
            case "submit_answer_list":
                return keep(dataDir, "answers", request);
            case "finish_submission":
                return keep(dataDir, "finished", request);
        }
        return "";
    }

    // Public locales, or those of the school_id filter; then the keyword and kla filters.
    static System.Collections.Generic.IEnumerable<JsonNode> filter(JsonObject data, JsonNode defaults, JsonNode request)
    {
        JsonNode filters = request["filter"] ?? new JsonObject();
        string keyword = filters["keyword"]?.ToString() ?? "", kla = filters["kla"]?.ToString() ?? "", schoolId = filters["school_id"]?.ToString() ?? "";
        return items(data, "locales", defaults["locale"]).Where(l =>
            (schoolId == "" ? (int)l["is_share"] == 1 : l["school_id"].ToString() == schoolId)
            && (keyword == "" || l["locale_name"].ToString().Contains(keyword, StringComparison.OrdinalIgnoreCase) || l["description"].ToString().Contains(keyword, StringComparison.OrdinalIgnoreCase))
            && (kla == "" || l["kla"].ToString() == kla));
    }

    static System.Collections.Generic.IEnumerable<JsonNode> items(JsonObject data, string name, JsonNode defaults)
    {
        return ((JsonArray)data[name]).Select(item => withDefaults(item, defaults));
    }

    // A copy of the item with every missing field taken from the defaults, so no value is null.
    static JsonNode withDefaults(JsonNode item, JsonNode defaults)
    {
        JsonObject copy = item.DeepClone().AsObject();
        foreach (var field in defaults.AsObject())
        {
            if (!copy.ContainsKey(field.Key)) copy[field.Key] = field.Value.DeepClone();
        }
        return copy;
    }

    static JsonArray list(System.Collections.Generic.IEnumerable<JsonNode> nodes) { return new JsonArray(nodes.ToArray()); }

    // Writes what arrived to received/<kind>_<n>.json; n is the reply (a new submission id).
    static JsonNode keep(string dataDir, string kind, JsonNode request)
    {
        string dir = Path.Combine(dataDir, "received");
        Directory.CreateDirectory(dir);
        lock (typeof(LessonServer))
        {
            int id = Directory.GetFiles(dir, kind + "_*.json").Length + 1;
            File.WriteAllText(Path.Combine(dir, kind + "_" + id + ".json"), request.ToJsonString());
            return id;
        }
    }
}
