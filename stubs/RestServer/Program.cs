// Stand-in for the project's REST back-end (/restliteapi/..., called by HttpHelper): keeps what is posted, answers it back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

class Rec
{
    public int Id { get; set; }
    public string UserId { get; set; } = "";
    public string ProjectId { get; set; } = "";
    public string Data { get; set; } = "";
    public Dictionary<string, string> Fields { get; set; }
}

class Db
{
    public Dictionary<string, List<Rec>> Tables { get; set; } = new Dictionary<string, List<Rec>>();
    public Dictionary<string, int> NextId { get; set; } = new Dictionary<string, int>();
}

static class Program
{
    public const int DefaultPort = 18080;
    static Db db = new Db();
    static string storeFile;
    static readonly JsonSerializerOptions jsonOpt = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : DefaultPort;
        storeFile = args.Length > 1 ? args[1] : null;
        if (storeFile != null && File.Exists(storeFile))
            db = JsonSerializer.Deserialize<Db>(File.ReadAllText(storeFile)) ?? new Db();
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("RestServer listening on http://127.0.0.1:" + port + "/" + (storeFile != null ? " store " + storeFile : ""));
        while (true)
        {
            var ctx = listener.GetContext();
            int status = 200;
            string body;
            try
            {
                var f = ReadFields(ctx.Request);
                body = Handle(ctx.Request.Url.AbsolutePath, f);
                if (body == null) { status = 404; body = "{\"Code\":404}"; }
            }
            catch (Exception e) { status = 500; body = "{\"Code\":500}"; Console.WriteLine("error: " + e.Message); }
            Console.WriteLine(ctx.Request.HttpMethod + " " + ctx.Request.Url.AbsolutePath + " " + status);
            var bytes = Encoding.UTF8.GetBytes(body);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
    }

    static Dictionary<string, string> ReadFields(HttpListenerRequest req)
    {
        var f = new Dictionary<string, string>();
        Parse(req.Url.Query.TrimStart('?'), f);
        if (req.HasEntityBody)
            using (var r = new StreamReader(req.InputStream, Encoding.UTF8))
                Parse(r.ReadToEnd(), f);
        return f;
    }

    static void Parse(string s, Dictionary<string, string> f)
    {
        foreach (var pair in s.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int i = pair.IndexOf('=');
            string k = WebUtility.UrlDecode(i < 0 ? pair : pair.Substring(0, i));
            f[k] = i < 0 ? "" : WebUtility.UrlDecode(pair.Substring(i + 1));
        }
    }

    static string Get(Dictionary<string, string> f, string k, string def = "") { return f.TryGetValue(k, out var v) ? v : def; }
    static int GetInt(Dictionary<string, string> f, string k, int def) { return int.TryParse(Get(f, k), out var v) ? v : def; }

    static List<Rec> Table(string name)
    {
        if (!db.Tables.TryGetValue(name, out var t)) db.Tables[name] = t = new List<Rec>();
        return t;
    }

    static string Handle(string path, Dictionary<string, string> f)
    {
        const string root = "/restliteapi/";
        if (!path.StartsWith(root)) return null;
        string p = path.Substring(root.Length);
        if (p.EndsWith(".action")) p = p.Substring(0, p.Length - 7);
        switch (p)
        {
            case "HomeMenu/GetHomeMenu":
                {
                    var last = Table("HomeMenu").OrderBy(r => r.Id).LastOrDefault();
                    return Reply(new Dictionary<string, object> { ["MenuId"] = last?.Id ?? 0, ["MetaData"] = last?.Data ?? "" }, Table("HomeMenu").Count);
                }
            case "HomeMenu/ClearHomeMenus": return Delete("HomeMenu", r => true);
            case "HomeMenu/AddOrUpdateHomeMenu": return Upsert("HomeMenu", GetInt(f, "id", -1), "", "", Get(f, "metadata"), null);
            case "HomeMap/GetHomeMapList": return List("HomeMap", "MapId", f);
            case "HomeMap/AddOrUpdateHomeMapData": return Upsert("HomeMap", f);
            case "HomeMap/DeleteHomeMap": return DeleteId("HomeMap", f);
            case "HomeMap/DeleteHomeMaps": return DeleteKey("HomeMap", f);
            case "connection/GetConnectionList": return List("connection", "ConnectionId", f);
            case "connection/AddOrUpdateConnection": return Upsert("connection", f);
            case "connection/DeleteConnection": return DeleteId("connection", f);
            case "connection/DeleteConnectionByIds": return DeleteIds("connection", f);
            case "SceneDevice/GetSceneDeviceList": return List("SceneDevice", "DeviceId", f);
            case "SceneDevice/AddOrUpdateSceneDevices": return Upsert("SceneDevice", f);
            case "SceneDevice/DeleteSceneDevices": return DeleteId("SceneDevice", f);
            case "SceneDevice/DeleteSceneDevice": return DeleteKey("SceneDevice", f);
            case "SceneDevice/DeleteSceneDevicesByIds": return DeleteIds("SceneDevice", f);
            case "CommonUser/GetCommonUser": return GetUser(Get(f, "userId"));
            case "CommonUser/AddOrUpdateCommonUser":
                return Upsert("CommonUser", GetInt(f, "id", -1), Get(f, "user_id"), Get(f, "user_projectid"), Get(f, "user_name"), new Dictionary<string, string>(f));
            case "CommonUser/DeleteCommonUser":
                {
                    int id = GetInt(f, "id", -1); string uid = Get(f, "userId");
                    return Delete("CommonUser", r => r.Id == id || (uid != "" && r.UserId == uid));
                }
        }
        return null;
    }

    static string Reply(object data, int total)
    {
        return JsonSerializer.Serialize(new Dictionary<string, object> { ["Data"] = data, ["TotalCount"] = total, ["Code"] = 100 }, jsonOpt);
    }

    static bool SameKey(Rec r, Dictionary<string, string> f) { return r.UserId == Get(f, "userId") && r.ProjectId == Get(f, "projectId"); }

    static string List(string table, string idName, Dictionary<string, string> f)
    {
        var all = Table(table).Where(r => SameKey(r, f)).OrderBy(r => r.Id).ToList();
        int size = Math.Max(1, GetInt(f, "pageSize", int.MaxValue)), index = Math.Max(1, GetInt(f, "pageIndex", 1));
        var page = all.Skip((int)Math.Min(int.MaxValue, (long)(index - 1) * size)).Take(size).Select(r => new Dictionary<string, object>
        {
            [idName] = r.Id, ["MetaData"] = r.Data, ["UserId"] = r.UserId, ["ProjectId"] = r.ProjectId
        }).ToList();
        return Reply(page, all.Count);
    }

    static string Upsert(string table, Dictionary<string, string> f)
    {
        return Upsert(table, GetInt(f, "id", -1), Get(f, "userId"), Get(f, "projectId"), Get(f, "jsonData"), null);
    }

    static string Upsert(string table, int id, string userId, string projectId, string data, Dictionary<string, string> fields)
    {
        var t = Table(table);
        db.NextId.TryGetValue(table, out int next);
        next = Math.Max(next, 1);
        var rec = id > 0 ? t.Find(r => r.Id == id) : null;
        if (rec == null)
        {
            rec = new Rec { Id = id > 0 ? id : next };
            t.Add(rec);
        }
        db.NextId[table] = Math.Max(next, rec.Id + 1);
        rec.UserId = userId; rec.ProjectId = projectId; rec.Data = data; rec.Fields = fields;
        Save();
        return Reply(rec.Id, t.Count);
    }

    static string DeleteId(string table, Dictionary<string, string> f)
    {
        int id = GetInt(f, "id", -1);
        return Delete(table, r => r.Id == id);
    }

    static string DeleteKey(string table, Dictionary<string, string> f) { return Delete(table, r => SameKey(r, f)); }

    static string DeleteIds(string table, Dictionary<string, string> f)
    {
        var ids = new HashSet<int>(Get(f, "json").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(s => int.TryParse(s.Trim(), out var v) ? v : -1));
        return Delete(table, r => ids.Contains(r.Id));
    }

    static string Delete(string table, Predicate<Rec> match)
    {
        int n = Table(table).RemoveAll(match);
        if (n > 0) Save();
        return Reply(n, Table(table).Count);
    }

    static string GetUser(string userId)
    {
        var rec = Table("CommonUser").Find(r => r.UserId == userId);
        var f = rec?.Fields ?? new Dictionary<string, string>();
        int.TryParse(userId, out int numericId);
        var user = new Dictionary<string, object>
        {
            ["id"] = rec?.Id ?? numericId,
            ["user_id"] = userId,
            ["user_name"] = rec != null && rec.Data != "" ? rec.Data : "user" + userId,
            ["user_password"] = Get(f, "user_password"),
            ["user_type"] = GetInt(f, "user_type", 0),
            ["user_online"] = Get(f, "user_online") == "true" || Get(f, "user_online") == "1",
            ["user_projectid"] = rec?.ProjectId ?? "",
            ["reserve1"] = GetInt(f, "reserve1", 0),
            ["reserve2"] = GetInt(f, "reserve2", 0),
            ["reserve3"] = Get(f, "reserve3"),
            ["reserve4"] = Get(f, "reserve4"),
        };
        return Reply(new List<object> { user }, 1);
    }

    static void Save()
    {
        if (storeFile != null) File.WriteAllText(storeFile, JsonSerializer.Serialize(db, jsonOpt));
    }
}
