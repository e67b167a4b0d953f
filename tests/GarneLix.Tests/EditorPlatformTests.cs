using GarneLix.Data;
using GarneLix.Root;
using garneLix._selviza;
using garneLix.shop;
using garneLix.shop.data;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace GarneLix.Tests
{
    /// <summary>
    /// The editor's market download and cloud upload against the platform and COS stand-ins.
    /// RN's requests (sign-in, activation, market list) name MessageBox, so they cannot run under
    /// Mono; the tests ask the stand-in what RN would and hand the answers to the editor's code.
    /// </summary>
    [Collection("RV")]
    public class EditorPlatformTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "gl-platform-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        private readonly PlatformServer.PlatformServer server;
        private readonly string cosDir;

        public EditorPlatformTests()
        {
            Directory.CreateDirectory(dir + "shop/files");
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server = new PlatformServer.PlatformServer(dir, port);
            server.Start();
            cosDir = Environment.GetEnvironmentVariable("COSXML_LOCAL_DIR");
            Environment.SetEnvironmentVariable("COSXML_LOCAL_DIR", dir + "cos");
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("COSXML_LOCAL_DIR", cosDir);
            server.Dispose();
            Directory.Delete(dir, true);
        }

        private JObject Get(string page)
        {
            using (var web = new WebClient())
            {
                return JObject.Parse(web.DownloadString(server.BaseUrl + page));
            }
        }

        [Fact]
        public void MarketItem_DownloadsThroughOneDownTask_AsTheFolderHoldsIt()
        {
            byte[] bytes = Enumerable.Range(0, 5000).Select(i => (byte)(i * 7)).ToArray();
            File.WriteAllBytes(dir + "shop/files/bg.png", bytes);
            File.WriteAllText(dir + "shop/index.json", "{\"trees\":[],\"items\":[{\"id\":12,\"name\":\"bg\",\"price\":0,\"file\":\"bg.png\",\"preview_file\":\"bg.png|song.mp3\"},{\"id\":13,\"name\":\"paid\",\"price\":5,\"file\":\"bg.png\"}]}");
            string token = Get("Login?username=alice&password=pw")["data"].Value<string>("token");

            SDItem item = new SDItem();
            SWIndex.DefShopItem(item, (JObject)Get("ShopDetails/?id=12")["data"]);
            Assert.Equal(bytes.Length, item.file_size);
            Assert.Equal(1, item.previewPics.Count);
            Assert.Equal(1, item.previewMusic.Count);

            // SWDetails buys an item before it downloads it: a free one is bought, a priced one is not.
            JObject bought = Get("BuyItem?token=" + token + "&id=12");
            Assert.Equal(1, bought.Value<int>("code"));
            Assert.Equal("12", bought["data"].Value<string>("buy"));
            Assert.Equal(0, bought["data"].Value<int>("fb"));
            Assert.Equal(-2, Get("BuyItem?token=" + token + "&id=13").Value<int>("code"));

            RV.TInfo = new DTools();
            string path = dir + "down/bg.png";
            Directory.CreateDirectory(dir + "down");
            string url = Get("DowItem/?token=" + token + "&id=12")["data"].Value<string>("url");
            OneDownTask.DoDownTask(item.id, path, url);
            for (int i = 0; i < 500 && OneDownTask.FindDownTask(item.id) != null; i++) Thread.Sleep(20);

            Assert.Equal(bytes, File.ReadAllBytes(path));
            Assert.Equal(path, RV.TInfo.downPack[12]);

            // Items are asked for while the download thread copies the task list; the ones whose
            // folder is gone fail, and polling lets each go as SWDetails' timer does.
            int asked = 0;
            for (DateTime end = DateTime.Now.AddMilliseconds(500); DateTime.Now < end; asked++, Thread.SpinWait(1000))
                OneDownTask.DoDownTask(1000 + asked, dir + "gone/" + asked + ".png", url);
            for (int i = 0; i < 500 && Enumerable.Range(1000, asked).Any(id => OneDownTask.FindDownTask(id) != null); i++) Thread.Sleep(20);
            Assert.Equal(0, Enumerable.Range(1000, asked).Count(id => OneDownTask.FindDownTask(id) != null));

            // A re-download writes the file afresh instead of after the copy already there.
            OneDownTask.DoDownTask(item.id, path, url);
            for (int i = 0; i < 500 && OneDownTask.FindDownTask(item.id) != null; i++) Thread.Sleep(20);
            Assert.Equal(bytes, File.ReadAllBytes(path));

            // A download that fails can be asked for again.
            OneDownTask.DoDownTask(item.id, path, url.Replace("bg.png", "gone.png"));
            for (int i = 0; i < 500 && OneDownTask.FindDownTask(item.id) != null; i++) Thread.Sleep(20);
            OneDownTask.DoDownTask(item.id, path, url);
            for (int i = 0; i < 500 && OneDownTask.FindDownTask(item.id) != null; i++) Thread.Sleep(20);
            Assert.Equal(bytes, File.ReadAllBytes(path));
        }

        [Fact]
        public void Upload_ThroughOneCloud_StoresTheFileInItsBucket()
        {
            File.WriteAllBytes(dir + "game.zip", Enumerable.Range(0, 200000).Select(i => (byte)i).ToArray());
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            OneCloud cloud = new OneCloud("app", "local", "id", "key", "token", now);
            cloud.bucketName = "books";
            long done = 0;
            bool success = false, failed = false;
            cloud.onUpLoad += (completed, total) => done = completed;
            cloud.onSuccess += () => success = true;
            cloud.onFild += () => failed = true;

            cloud.upLoadFileAsync("7/pack.zip", dir + "game.zip").Wait();

            Assert.True(success && !failed);
            Assert.Equal(200000, done);
            Assert.Equal(File.ReadAllBytes(dir + "game.zip"), File.ReadAllBytes(dir + "cos/books/7/pack.zip"));
        }

        [Fact]
        public void Upload_WithoutCredentials_FailsAndStoresNothing()
        {
            // OneCloud's provider refreshes empty credentials, then refuses to sign without a secret id.
            File.WriteAllText(dir + "a.png", "png");
            OneCloud cloud = new OneCloud("app", "local", null, "key", "token", 0);
            cloud.bucketName = "assets";
            bool success = false, failed = false;
            cloud.onUpLoad += (completed, total) => { };
            cloud.onSuccess += () => success = true;
            cloud.onFild += () => failed = true;

            cloud.upLoadFileAsync("res/a.png", dir + "a.png").Wait();

            Assert.True(failed && !success);
            Assert.False(File.Exists(dir + "cos/assets/res/a.png"));
        }
    }
}
