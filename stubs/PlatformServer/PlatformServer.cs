// Stand-in for the vendor's platform server (RN.baseUrl, RN.baseUrlRes1001, RN.Get1001BaseUrl and the
// QQ sign-in service that OneQQUser asks through RN.GetUrl), which cannot be had here.
// A loopback HTTP server started with a folder:
//   shop/index.json    the market: {"trees": [...], "items": [{id, name, type, sort1, sort2, price, file, ...}]}
//   shop/files/        the items' files and previews (sizes and MD5s are taken from them)
//   tags.json          the story tags the publishing window offers (a JSON array)
//   music.json         the music library's categories and packages
//   books/<key>.json   what the publishing windows submit (book, chapters, products, packages), written here
//   cos/               the COS stand-in's folder (COSXML_LOCAL_DIR), served back at /cos/
// Sign-in takes the account it is given and answers a user that is not activated, has no coins and owns nothing;
// a market item is bought when its price is within the account's coins (so only a free one), kept per token;
// activation codes, priced purchases and paid downloads are always refused.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace PlatformServer
{
    public class PlatformServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string folder;
        private readonly HashSet<string> tokens = new HashSet<string>();
        /// <summary>The market items each token has bought.</summary>
        private readonly Dictionary<string, List<string>> bought = new Dictionary<string, List<string>>();
        /// <summary>The coins (fb) of every account: none.</summary>
        private const int Coins = 0;
        private readonly object sync = new object();
        private static readonly string[] Pages1001 = { "getbookuploadschedule", "getavggameinfo", "postavgproject", "postprojectkey", "postchapter",
            "postproducts", "getcoswkey", "submitbook", "getavgtags", "getassetcoskey", "getmusictypelist", "label", "purchase" };

        public string BaseUrl { get; }

        public PlatformServer(string folder, int port)
        {
            this.folder = Path.GetFullPath(folder);
            BaseUrl = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(BaseUrl);
        }

        public static string MD5Of(byte[] bytes)
        {
            using (MD5 md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(bytes)).Replace("-", "").ToLowerInvariant();
            }
        }

        private static JObject Reply(int code, string msg, JObject data = null)
        {
            return new JObject { ["code"] = code, ["msg"] = msg, ["data"] = data };
        }

        /// <summary>Query string or form body, values as sent; a JSON body keeps its values as JSON.</summary>
        private static Dictionary<string, JToken> Args(HttpListenerRequest req)
        {
            var args = new Dictionary<string, JToken>();
            string body = "";
            if (req.HasEntityBody)
            {
                using (var r = new StreamReader(req.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
            }
            if ((req.ContentType ?? "").StartsWith("application/json"))
            {
                foreach (var p in JObject.Parse(body)) args[p.Key] = p.Value;
                body = "";
            }
            // RN encodes query and form values alike.
            foreach (string part in (req.Url.Query.TrimStart('?') + "&" + body).Split('&'))
            {
                int i = part.IndexOf('=');
                if (i > 0) args[part.Substring(0, i)] = Uri.UnescapeDataString(part.Substring(i + 1).Replace('+', ' '));
            }
            return args;
        }

        private static string Arg(Dictionary<string, JToken> args, string key)
        {
            return args.TryGetValue(key, out JToken v) && v.Type != JTokenType.Null ? v.ToString() : "";
        }

        private JObject User(string username)
        {
            long uid = BitConverter.ToUInt32(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(username)), 0) & 0x7fffffff;
            string token = "token_" + Guid.NewGuid().ToString("N") + "_" + uid;
            lock (sync) tokens.Add(token);
            return new JObject
            {
                ["uid"] = uid, ["token"] = token, ["username"] = username,
                ["fb"] = Coins, ["buyTime"] = -1, ["isActivity"] = 0, ["buy"] = "",
            };
        }

        private bool SignedIn(Dictionary<string, JToken> args)
        {
            lock (sync) return tokens.Contains(Arg(args, "token"));
        }

        // ---- market ----

        private JObject ShopIndexFile()
        {
            string file = Path.Combine(folder, "shop", "index.json");
            return File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : new JObject { ["trees"] = new JArray(), ["items"] = new JArray() };
        }

        private string FileUrl(string name)
        {
            return BaseUrl + "shop/files/" + Uri.EscapeDataString(name);
        }

        /// <summary>An item as the market lists it, with its file's real size, suffix and MD5 and absolute preview URLs.</summary>
        private JObject Item(JObject item)
        {
            JObject o = (JObject)item.DeepClone();
            string file = Path.Combine(folder, "shop", "files", item.Value<string>("file") ?? "");
            if (File.Exists(file))
            {
                byte[] bytes = File.ReadAllBytes(file);
                o["file_size"] = bytes.LongLength;
                o["md5"] = MD5Of(bytes);
                if (o["suffix"] == null) o["suffix"] = Path.GetExtension(file);
            }
            string[] previews = (item.Value<string>("preview_file") ?? "").Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            o["preview_file"] = string.Join("|", previews.Select(FileUrl));
            o.Remove("file");
            return o;
        }

        private JObject FindItem(string id)
        {
            return ShopIndexFile()["items"].OfType<JObject>().FirstOrDefault(i => i.Value<string>("id") == id);
        }

        // ---- publishing ----

        private string BookFile(string key)
        {
            return Path.Combine(folder, "books", string.Concat(key.Split(Path.GetInvalidFileNameChars())) + ".json");
        }

        private JObject Book(string key)
        {
            string file = BookFile(key);
            return File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : null;
        }

        private void SaveBook(string key, string part, JToken value)
        {
            lock (sync)
            {
                JObject book = Book(key) ?? new JObject();
                book[part] = value;
                Directory.CreateDirectory(Path.Combine(folder, "books"));
                File.WriteAllText(BookFile(key), book.ToString());
            }
        }

        /// <summary>music.json: the music categories, [{id, name, items: [packages as OneMusicItem reads them]}].</summary>
        private JObject[] Music()
        {
            string file = Path.Combine(folder, "music.json");
            return File.Exists(file) ? JArray.Parse(File.ReadAllText(file)).OfType<JObject>().ToArray() : new JObject[0];
        }

        private static JToken Json(string text)
        {
            try { return JToken.Parse(text); }
            catch (JsonException) { return text; }
        }

        private JObject Answer1001(string page, Dictionary<string, JToken> args)
        {
            string key = Arg(args, "key");
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            switch (page)
            {
                case "getbookuploadschedule":
                    // An upload is under way while its package is not submitted; a part is 1 once it was sent.
                    JObject schedule = Book(key) ?? new JObject();
                    return Reply(0, "ok", new JObject
                    {
                        ["isUp"] = schedule["upload"] != null && schedule["submit"]?.Value<string>("package") != schedule.Value<string>("upload"),
                        ["contentUpdateStatus"] = schedule["info"] == null ? 0 : 1,
                        ["chapterUpdateStatus"] = schedule["chapters"] == null ? 0 : 1,
                        ["commodityUpdateStatus"] = schedule["products"] == null ? 0 : 1,
                    });
                case "getavggameinfo":
                    JObject info = Book(key)?["info"] as JObject;
                    return info == null ? Reply(-1, "no such book") : Reply(0, "ok", new JObject { ["data"] = info });
                case "postavgproject":
                    JObject post = JObject.Parse(Arg(args, "postJson"));
                    if (post.Value<int>("bookId") == 0)
                    {
                        lock (sync) post["bookId"] = Directory.Exists(Path.Combine(folder, "books")) ? Directory.GetFiles(Path.Combine(folder, "books")).Length + 1 : 1;
                    }
                    SaveBook(post.Value<string>("bookId"), "info", post);
                    return Reply(0, "ok", new JObject { ["data"] = post });
                case "postprojectkey":
                    string newKey = "book" + now;
                    SaveBook(newKey, "project", new JObject { ["name"] = Arg(args, "name"), ["size"] = Arg(args, "size") });
                    return Reply(0, "ok", new JObject { ["key"] = newKey, ["bookid"] = newKey });
                case "postchapter":
                    SaveBook(key, "chapters", Json(Arg(args, "chapterJson")));
                    return Reply(0, "ok");
                case "postproducts":
                    SaveBook(key, "products", Json(Arg(args, "postJson")));
                    return Reply(0, "ok");
                case "getcoswkey":
                    string pack = key + "/" + now + ".zip";
                    SaveBook(key, "upload", pack);
                    return Reply(0, "ok", new JObject
                    {
                        ["SecretId"] = "standin", ["SecretKey"] = Guid.NewGuid().ToString("N"), ["Region"] = "local",
                        ["BucketName"] = "books", ["AppId"] = "standin", ["OssBucket"] = "books", ["OssKN"] = pack, ["TimeOut"] = now,
                    });
                case "submitbook":
                    // The package must be the one uploaded through the COS stand-in, with the MD5 sent.
                    string uploaded = Book(key)?.Value<string>("upload");
                    string zip = uploaded == null ? null : Path.Combine(folder, "cos", "books", uploaded);
                    if (zip == null || !File.Exists(zip) || MD5Of(File.ReadAllBytes(zip)) != Arg(args, "md5"))
                    {
                        return Reply(-1, "package not found or MD5 differs");
                    }
                    SaveBook(key, "submit", new JObject { ["package"] = uploaded, ["md5"] = Arg(args, "md5"), ["log"] = Arg(args, "log"), ["time"] = now });
                    return Reply(0, "ok", new JObject { ["url"] = BaseUrl + "cos/books/" + uploaded });
                case "getavgtags":
                    string tags = Path.Combine(folder, "tags.json");
                    return Reply(0, "ok", new JObject { ["data"] = File.Exists(tags) ? JArray.Parse(File.ReadAllText(tags)) : new JArray() });
                case "getassetcoskey":
                    // One answer in the forms the cover, icon and role pages read; the upload key is
                    // also served back at the read URL.
                    string asset = "res/" + now + "_" + Path.GetFileName(Arg(args, "file_name"));
                    string read = BaseUrl + "cos/assets/" + asset;
                    string secret = Guid.NewGuid().ToString("N");
                    return Reply(0, "ok", new JObject
                    {
                        ["keyId"] = "standin", ["keySecret"] = secret, ["endpoint"] = "local", ["uploadStsToken"] = "standin",
                        ["expireTime"] = (now + 3600).ToString(), ["bucketName"] = "assets", ["fileName"] = asset,
                        ["readMaxSize"] = now, ["readFileKey"] = read,
                        ["apiid"] = "standin", ["key"] = asset, ["secret"] = secret, ["bucket"] = "assets", ["regin"] = "local",
                        ["domain"] = "assets", ["delta"] = now, ["url"] = asset,
                        ["keyid"] = "standin", ["host"] = "local", ["token"] = "standin", ["fileKey"] = asset,
                        ["expiredTime"] = now, ["fileUrl"] = read,
                    });
                case "getmusictypelist":
                    return Reply(0, "ok", new JObject { ["list"] = new JArray(Music().Select(t => new JObject { ["id"] = t["id"], ["name"] = t["name"] })) });
                case "label":
                    // One category's packages, a page of `length` from `offset`.
                    JObject type = Music().FirstOrDefault(t => t.Value<string>("id") == Arg(args, "label"));
                    int.TryParse(Arg(args, "offset"), out int offset);
                    int.TryParse(Arg(args, "length"), out int length);
                    JToken[] packages = (type?["items"] ?? new JArray()).Skip(offset).Take(length).ToArray();
                    return Reply(0, "ok", new JObject { ["packageList"] = new JArray(packages) });
                case "purchase":
                    return Reply(-1, "unpaid");
            }
            return null;
        }

        private JObject Answer(string page, Dictionary<string, JToken> args)
        {
            switch (page)
            {
                case "login":
                    string name = Arg(args, "username");
                    return name.Length == 0 ? Reply(-1, "no account") : Reply(1, "ok", User(name));
                case "loginsteam":
                    string steamID = Arg(args, "steamID");
                    return steamID.Length == 0 || steamID == "0" ? Reply(-1, "no Steam account") : Reply(1, "ok", User("steam_" + steamID));
                case "register":
                    string user = Arg(args, "username");
                    return user.Length == 0 ? Reply(-1, "no account") : Reply(1, "ok", User(user));
                case "nexttoken":
                    if (!SignedIn(args)) return Reply(-1, "token expired");
                    return Reply(1, "ok", new JObject { ["token"] = Arg(args, "token") });
                case "codeactivity":
                    return Reply(-1, "activation code refused");
                case "buyitem":
                    if (!SignedIn(args)) return Reply(-1, "not signed in");
                    string buyer = Arg(args, "token"), buyId = Arg(args, "id");
                    JObject buy = FindItem(buyId);
                    if (buy == null) return Reply(-3, "no such item");
                    int price = buy.Value<int>("price");
                    if (price > Coins) return Reply(-2, "unpaid");
                    lock (sync)
                    {
                        if (!bought.TryGetValue(buyer, out List<string> ids)) bought[buyer] = ids = new List<string>();
                        if (!ids.Contains(buyId)) ids.Add(buyId);
                        return Reply(1, "ok", new JObject { ["fb"] = Coins - price, ["buy"] = string.Join(",", ids) });
                    }
                case "dowitem":
                    JObject item = FindItem(Arg(args, "id"));
                    if (item == null) return Reply(-2, "no such item");
                    if (!SignedIn(args)) return Reply(-1, "not signed in");
                    if (item.Value<int>("price") > 0) return Reply(-3, "not bought");
                    // OneDownTask puts "http://" in front itself.
                    return Reply(1, "ok", new JObject { ["url"] = FileUrl(item.Value<string>("file")).Substring("http://".Length), ["md5"] = Item(item)["md5"] });
                case "shopdetails":
                    JObject details = FindItem(Arg(args, "id"));
                    return details == null ? Reply(-2, "no such item") : Reply(1, "ok", Item(details));
                case "shopindex":
                case "shopindex1":
                case "shopindex2":
                case "shopindex3":
                case "shopindex4":
                    JObject index = ShopIndexFile();
                    return Reply(1, "ok", new JObject { ["trees"] = index["trees"], ["list"] = new JArray(index["items"].OfType<JObject>().Select(Item)) });
                case "geturlparams":
                    return Reply(0, "ok", new JObject { ["siteUrl"] = BaseUrl + "oauth2.0/authorize" });
            }
            // The publishing API takes the QQ sign-in's openId and token with every request.
            if (!Pages1001.Contains(page)) return null;
            return Arg(args, "token").Length == 0 ? Reply(-1, "not signed in") : Answer1001(page, args);
        }

        /// <summary>The QQ graph pages OneQQUser reads: the openid wrapped in a callback, and the profile.</summary>
        private string AnswerQQ(string path, Dictionary<string, JToken> args)
        {
            string token = Arg(args, "access_token");
            if (token.Length == 0) return null;
            if (path.EndsWith("/oauth2.0/me"))
            {
                // Here client_id is fixed and the openid is the MD5 of the access token, so one
                // token always maps to one openid. The QQ Connect service instead returns the app
                // id and the openid of the user the token was issued to.
                return "callback( {\"client_id\":\"standin\",\"openid\":\"" + MD5Of(Encoding.UTF8.GetBytes(token)) + "\"} );";
            }
            if (path.EndsWith("/user/get_user_info"))
            {
                // The nickname is built from the first six characters of the openid sent, and
                // every avatar URL is empty. Neither oauth_consumer_key nor the openid is checked
                // against the token. The QQ Connect service returns the user's own nickname and
                // avatar URLs.
                return new JObject { ["ret"] = 0, ["nickname"] = "QQ " + Arg(args, "openid").Substring(0, Math.Min(6, Arg(args, "openid").Length)), ["figureurl"] = "", ["figureurl_2"] = "", ["figureurl_qq_2"] = "" }.ToString();
            }
            return null;
        }

        private byte[] Handle(HttpListenerRequest req)
        {
            string path = Uri.UnescapeDataString(req.Url.AbsolutePath);
            foreach (string root in new[] { "/shop/files/", "/cos/" })
            {
                if (path.StartsWith(root))
                {
                    string file = Path.GetFullPath(Path.Combine(folder, root.Trim('/'), path.Substring(root.Length)));
                    return file.StartsWith(folder) && File.Exists(file) ? File.ReadAllBytes(file) : null;
                }
            }
            var args = Args(req);
            string qq = AnswerQQ(path, args);
            if (qq != null) return Encoding.UTF8.GetBytes(qq);
            string page = path.TrimEnd('/');
            page = page.Substring(page.LastIndexOf('/') + 1).ToLowerInvariant();
            JObject answer = Answer(page, args);
            return answer == null ? null : Encoding.UTF8.GetBytes(answer.ToString());
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); }
                    catch (HttpListenerException) { return; }
                    catch (ObjectDisposedException) { return; }
                    byte[] body;
                    try { body = Handle(ctx.Request); }
                    catch (Exception e) { body = Encoding.UTF8.GetBytes(Reply(-4, e.Message).ToString()); }
                    ctx.Response.StatusCode = body == null ? 404 : 200;
                    body = body ?? new byte[0];
                    ctx.Response.ContentLength64 = body.Length;
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                    ctx.Response.Close();
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        /// <summary>PlatformServer.exe folder [port]</summary>
        public static void Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: PlatformServer.exe <folder> [port=8081]");
                return;
            }
            var server = new PlatformServer(args[0], args.Length > 1 ? int.Parse(args[1]) : 8081);
            server.Start();
            Console.WriteLine("serving " + args[0] + " at " + server.BaseUrl + "; set COSXML_LOCAL_DIR to " + Path.Combine(Path.GetFullPath(args[0]), "cos"));
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
