// Stand-in for the vendor's update server (RN.baseUrl + scof*.php), which cannot be had here.
// A loopback HTTP server that serves a folder of update files: it packs the folder into
// update/fmap.b (the CDLIST file list that DFileList reads) and update/resdata.r (each file's
// bytes at its point), and answers every scof request with the versions it was started with,
// URLs to itself and the MD5s of what it serves.
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace UpdateServer
{
    public class UpdateServer : IDisposable
    {
        private static readonly string[] ScofPages = { "/scof_avg.php", "/scof.php", "/scof_debug.php", "/scof_steam.php" };
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
        private readonly int verMain;
        private readonly string verRes;
        private readonly string updateMsg;

        public string BaseUrl { get; }

        public UpdateServer(string folder, int port, int verMain, string verRes, string updateMsg)
        {
            this.verMain = verMain;
            this.verRes = verRes;
            this.updateMsg = updateMsg;
            BaseUrl = "http://127.0.0.1:" + port + "/";
            Pack(folder);
            listener.Prefixes.Add(BaseUrl);
        }

        /// <summary>
        /// fmap.b: "CDLIST", Int32 var, Int32 size, then per file Int32 from, Int32 point, Int32 length and
        /// the name (Int32 byte length + UTF-8, relative to the launcher's folder); resdata.r: the bytes.
        /// </summary>
        private void Pack(string folder)
        {
            string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string[] paths = Directory.GetFiles(root, "*", SearchOption.AllDirectories);
            Array.Sort(paths, StringComparer.Ordinal);
            var list = new MemoryStream();
            var data = new MemoryStream();
            var w = new BinaryWriter(list);
            w.Write(Encoding.ASCII.GetBytes("CDLIST"));
            w.Write(1);
            w.Write(paths.Length);
            foreach (string path in paths)
            {
                byte[] bytes = File.ReadAllBytes(path);
                byte[] name = Encoding.UTF8.GetBytes(path.Substring(root.Length).Replace('/', '\\'));
                w.Write(0);
                w.Write((int)data.Length);
                w.Write(bytes.Length);
                w.Write(name.Length);
                w.Write(name);
                data.Write(bytes, 0, bytes.Length);
            }
            files["/update/fmap.b"] = list.ToArray();
            files["/update/resdata.r"] = data.ToArray();
            files["/"] = Encoding.UTF8.GetBytes("garneLix " + verMain + " " + verRes);
        }

        public static string MD5Of(byte[] bytes)
        {
            using (MD5 md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(bytes)).Replace("-", "").ToLowerInvariant();
            }
        }

        private byte[] Answer(string path)
        {
            if (files.TryGetValue(path, out byte[] file))
            {
                return file;
            }
            if (Array.IndexOf(ScofPages, path) < 0)
            {
                return null;
            }
            var json = new JObject
            {
                ["code"] = 1,
                ["msg"] = "ok",
                ["time"] = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                ["data"] = new JObject
                {
                    ["ver_main"] = verMain,
                    ["ver_res"] = verRes,
                    ["mainURL"] = BaseUrl,
                    ["mainMD5"] = MD5Of(files["/"]),
                    ["fileListURL"] = BaseUrl + "update/fmap.b",
                    ["fileListMD5"] = MD5Of(files["/update/fmap.b"]),
                    ["updateURL"] = BaseUrl + "update/resdata.r",
                    ["updateMD5"] = MD5Of(files["/update/resdata.r"]),
                    ["updateMsg"] = updateMsg,
                },
            };
            return Encoding.UTF8.GetBytes(json.ToString());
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
                    byte[] body = Answer(ctx.Request.Url.AbsolutePath);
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

        /// <summary>UpdateServer.exe folder [port] [ver_main] [ver_res] [message]</summary>
        public static void Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: UpdateServer.exe <folder> [port=8080] [ver_main=120] [ver_res=1.2.1] [message]");
                return;
            }
            var server = new UpdateServer(args[0], args.Length > 1 ? int.Parse(args[1]) : 8080,
                args.Length > 2 ? int.Parse(args[2]) : 120, args.Length > 3 ? args[3] : "1.2.1",
                args.Length > 4 ? args[4] : "");
            server.Start();
            Console.WriteLine("serving " + args[0] + " at " + server.BaseUrl);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
