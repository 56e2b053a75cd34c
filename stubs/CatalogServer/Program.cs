// Stand-in for the catalogue server: logs users in and serves their designs' files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace CatalogServer
{
    public class Server
    {
        HttpListener listener;
        string data;
        public int Port { get; private set; }

        public static Server Start(int port, string dataFolder = null)
        {
            Server s = new Server { Port = port, data = Path.GetFullPath(dataFolder ?? Path.Combine(AppContext.BaseDirectory, "Data")) };
            s.listener = new HttpListener();
            s.listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            s.listener.Start();
            new Thread(s.Accept) { IsBackground = true }.Start();
            return s;
        }

        public void Stop()
        {
            try { listener.Close(); } catch (ObjectDisposedException) { }
        }

        void Accept()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); } catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            HttpListenerResponse res = ctx.Response;
            try
            {
                string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath);
                byte[] body = null;
                string type = "application/json";
                if (path == "/api/login")
                    body = Encoding.UTF8.GetBytes(Login(ctx.Request.QueryString["user"], ctx.Request.QueryString["pass"]).ToJsonString());
                else if (path.StartsWith("/files/"))
                {
                    string file = Path.GetFullPath(Path.Combine(data, path.Substring(7)));
                    if (file.StartsWith(data + Path.DirectorySeparatorChar) && File.Exists(file))
                    {
                        body = File.ReadAllBytes(file);
                        string ext = Path.GetExtension(file).ToLowerInvariant();
                        type = ext == ".png" ? "image/png" : ext == ".jpg" ? "image/jpeg" : ext == ".json" ? type : "application/octet-stream";
                    }
                }
                if (body == null)
                {
                    res.StatusCode = 404;
                    body = Encoding.UTF8.GetBytes("not found");
                    type = "text/plain";
                }
                res.ContentType = type;
                res.ContentLength64 = body.Length;
                res.OutputStream.Write(body, 0, body.Length);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                try { res.StatusCode = 500; } catch (Exception) { }
            }
            finally
            {
                try { res.Close(); } catch (Exception) { }
            }
        }

        JsonNode Read(string name)
        {
            return JsonNode.Parse(File.ReadAllText(Path.Combine(data, name)));
        }

        JsonObject Login(string user, string pass)
        {
            JsonObject answer = new JsonObject { ["OperationResult"] = true, ["AuthenticatedUser"] = false };
            JsonNode found = null;
            foreach (JsonNode u in Read("users.json").AsArray())
                if (string.Equals((string)u["User"], user, StringComparison.OrdinalIgnoreCase)) found = u;
            if (found == null || (string)found["Password"] != pass) return answer;

            string root = "http://127.0.0.1:" + Port + "/";
            Dictionary<string, JsonNode> all = new Dictionary<string, JsonNode>();
            foreach (JsonNode d in Read("designs.json").AsArray()) all[(string)d["Id"]] = d;

            JsonArray categories = new JsonArray(), designs = new JsonArray();
            List<string> seen = new List<string>();
            foreach (JsonNode id in found["Designs"].AsArray())
            {
                JsonNode d;
                if (!all.TryGetValue((string)id, out d)) continue;
                d = d.DeepClone();
                ToUrls(d, root + "files/");
                string cat = (string)d["Category"];
                if (!seen.Contains(cat)) { seen.Add(cat); categories.Add(cat); }
                designs.Add(d);
            }

            answer["AuthenticatedUser"] = true;
            answer["SiteUrl"] = root;
            answer["Messages"] = new JsonObject { ["MessagesList"] = (found["Messages"] ?? new JsonArray()).DeepClone() };
            answer["Categories"] = categories;
            answer["Designs"] = designs;
            return answer;
        }

        static void ToUrls(JsonNode node, string files)
        {
            if (node is JsonArray a)
                foreach (JsonNode n in a) ToUrls(n, files);
            else if (node is JsonObject o)
                foreach (KeyValuePair<string, JsonNode> p in new List<KeyValuePair<string, JsonNode>>(o))
                {
                    if ((p.Key.StartsWith("Uri2") || p.Key.StartsWith("HandlerFor")) && p.Value is JsonValue v
                        && v.TryGetValue(out string s) && s != "" && !s.Contains("://"))
                        o[p.Key] = files + s;
                    else
                        ToUrls(p.Value, files);
                }
        }

        static void Main(string[] args)
        {
            Server s = Start(args.Length > 0 ? int.Parse(args[0]) : 8765, args.Length > 1 ? args[1] : null);
            Console.WriteLine("listening on http://127.0.0.1:" + s.Port);
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit") { }
            s.Stop();
        }
    }
}
