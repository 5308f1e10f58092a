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
    public int Id;
    public string UserId = "", ProjectId = "", Data = "";
}

static class Program
{
    static readonly Dictionary<string, List<Rec>> tables = new Dictionary<string, List<Rec>>();
    static readonly Dictionary<string, int> nextId = new Dictionary<string, int>();
    static readonly JsonSerializerOptions jsonOpt = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 18080;
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("RestServer listening on http://127.0.0.1:" + port + "/");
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
        if (!tables.TryGetValue(name, out var t)) tables[name] = t = new List<Rec>();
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
            case "HomeMenu/AddOrUpdateHomeMenu": return Upsert("HomeMenu", GetInt(f, "id", -1), "", "", Get(f, "metadata"));
            case "HomeMap/GetHomeMapList": return List("HomeMap", "MapId", f);
            case "HomeMap/AddOrUpdateHomeMapData": return Upsert("HomeMap", f);
            case "HomeMap/DeleteHomeMap": return DeleteId("HomeMap", f);
            case "connection/GetConnectionList": return List("connection", "ConnectionId", f);
            case "connection/AddOrUpdateConnection": return Upsert("connection", f);
            case "SceneDevice/GetSceneDeviceList": return List("SceneDevice", "DeviceId", f);
            case "SceneDevice/AddOrUpdateSceneDevices": return Upsert("SceneDevice", f);
            case "SceneDevice/DeleteSceneDevices": return DeleteId("SceneDevice", f);
            case "SceneDevice/DeleteSceneDevice": return DeleteKey("SceneDevice", f);
            case "SceneDevice/DeleteSceneDevicesByIds": return DeleteIds("SceneDevice", f);
            case "CommonUser/GetCommonUser": return GetUser(Get(f, "userId"));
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
        // the program always asks for page 1 of 1000000: every record of that user and project
        var all = Table(table).Where(r => SameKey(r, f)).OrderBy(r => r.Id).Select(r => new Dictionary<string, object>
        {
            [idName] = r.Id, ["MetaData"] = r.Data, ["UserId"] = r.UserId, ["ProjectId"] = r.ProjectId
        }).ToList();
        return Reply(all, all.Count);
    }

    static string Upsert(string table, Dictionary<string, string> f)
    {
        return Upsert(table, GetInt(f, "id", -1), Get(f, "userId"), Get(f, "projectId"), Get(f, "jsonData"));
    }

    static string Upsert(string table, int id, string userId, string projectId, string data)
    {
        var t = Table(table);
        nextId.TryGetValue(table, out int next);
        next = Math.Max(next, 1);
        var rec = id > 0 ? t.Find(r => r.Id == id) : null;
        if (rec == null)
        {
            rec = new Rec { Id = id > 0 ? id : next };
            t.Add(rec);
        }
        nextId[table] = Math.Max(next, rec.Id + 1);
        rec.UserId = userId; rec.ProjectId = projectId; rec.Data = data;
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
        return Reply(Table(table).RemoveAll(match), Table(table).Count);
    }

    // Every user exists, with no project of its own (the program then uses its default project).
    static string GetUser(string userId)
    {
        int.TryParse(userId, out int id);
        return Reply(new[] { new Dictionary<string, object> { ["id"] = id, ["user_id"] = userId, ["user_name"] = "user" + userId, ["user_projectid"] = "" } }, 1);
    }
}
