/*
 * Tests serve a temporary folder through UpdateServer on a free loopback port, point RN at it, and
 * use a second temporary folder as the launcher's base path. They check three things: the update
 * check reports the configured versions, and its URLs download bytes matching the given MD5s; an
 * unknown base URL makes the check throw; and the downloaded list and data unpack every served
 * file, including one in a subfolder.
 */
using GarneLixLaunch;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace GarneLix.Tests
{
    /// <summary>The launcher's update check and unpacking, against the stand-in update server.</summary>
    public class LauncherTests : IDisposable
    {
        private readonly string served = Path.Combine(Path.GetTempPath(), "gl-served-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Ends with a separator because the tests append "update" and file names to it by plain
        /// concatenation.
        /// </summary>
        private readonly string launcher = Path.Combine(Path.GetTempPath(), "gl-launch-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        private readonly UpdateServer.UpdateServer server;

        public LauncherTests()
        {
            Directory.CreateDirectory(served);
            File.WriteAllText(Path.Combine(served, "readme.txt"), "新版本 1.2.1");
            // The byte cast wraps, so the 3000 bytes cycle through every value from 0 to 255.
            File.WriteAllBytes(Path.Combine(served, "iFVN.exe"), Enumerable.Range(0, 3000).Select(i => (byte)i).ToArray());
            Directory.CreateDirectory(Path.Combine(served, "sub"));
            File.WriteAllText(Path.Combine(served, "sub", "inner.txt"), "inner");
            // Binding port 0 makes the system pick a free port, which is then released for the
            // server to take.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // 120 and "1.2.1" are the versions the update check is expected to report.
            server = new UpdateServer.UpdateServer(served, port, 120, "1.2.1", "line1\\nline2");
            server.Start();
            RN.baseUrl = server.BaseUrl;
            // The update folder must exist before the downloads in the unpacking test are saved
            // into it.
            Directory.CreateDirectory(Path.Combine(launcher, "update"));
            IVal.BasePath = launcher;
        }

        public void Dispose()
        {
            server.Dispose();
            Directory.Delete(served, true);
            Directory.Delete(launcher, true);
        }

        [Fact]
        public void UpdateCheckGivesTheServedVersionsUrlsAndMd5s()
        {
            DJo dJo = RN.getCofAVG();
            // Code 1 marks a successful check.
            Assert.Equal(1, dJo.code);
            Assert.Equal(120, dJo.json.Value<int>("ver_main"));
            Assert.Equal("1.2.1", dJo.json.Value<string>("ver_res"));
            using (var web = new WebClient())
            {
                byte[] list = web.DownloadData(dJo.json.Value<string>("fileListURL"));
                byte[] data = web.DownloadData(dJo.json.Value<string>("updateURL"));
                Assert.Equal(dJo.json.Value<string>("fileListMD5"), Md5(list));
                Assert.Equal(dJo.json.Value<string>("updateMD5"), Md5(data));
            }
        }

        private static string Md5(byte[] bytes)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                // Lowercase hex, so equality holds only if the reported MD5s are lowercase hex
                // too.
                return string.Concat(md5.ComputeHash(bytes).Select(b => b.ToString("x2")));
            }
        }

        [Fact]
        public void FailedRequestIsNoSuccess()
        {
            // A path the server does not serve; the check lets the WebException escape instead of
            // returning a failure code.
            RN.baseUrl = server.BaseUrl + "missing/";
            Assert.Throws<WebException>(() => RN.getCofAVG());
        }

        [Fact]
        public void UnpackingPutsEveryServedFileInPlace()
        {
            DJo dJo = RN.getCofAVG();
            using (var web = new WebClient())
            {
                web.DownloadFile(dJo.json.Value<string>("fileListURL"), launcher + "update" + Path.DirectorySeparatorChar + "fmap.b");
                web.DownloadFile(dJo.json.Value<string>("updateURL"), launcher + "update" + Path.DirectorySeparatorChar + "resdata.r");
            }
            DFileList list = new DFileList(new IRWFile(@"update\fmap.b"));
            // Three entries: readme.txt, iFVN.exe and sub/inner.txt, so nested files are counted.
            Assert.Equal(3, list.size);
            // The subfolder is absent before unpacking, so the check on inner.txt below proves
            // unpacking creates it.
            Assert.False(Directory.Exists(launcher + "sub"));
            foreach (DFile file in list.ReadFile())
            {
                IRWFile.WriteFile(file.name, file.bytes);
            }
            Assert.Equal(File.ReadAllBytes(Path.Combine(served, "iFVN.exe")), File.ReadAllBytes(launcher + "iFVN.exe"));
            // Read as UTF-8 so the non-ASCII text compares exactly.
            Assert.Equal("新版本 1.2.1", File.ReadAllText(launcher + "readme.txt", Encoding.UTF8));
            Assert.Equal("inner", File.ReadAllText(Path.Combine(launcher, "sub", "inner.txt")));
        }
    }
}
