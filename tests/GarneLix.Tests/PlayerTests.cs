using garneLixGame;
using garneLixGame.mod;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace GarneLix.Tests
{
    /// <summary>The game player started as Program.Main starts it, on a game folder made here (needs a display: xvfb-run).</summary>
    [Collection("RV")] // the player's statics (IVal, IInput) are shared with EditorTemplateTests
    public class PlayerTests : IDisposable
    {
        private readonly string game = Path.Combine(Path.GetTempPath(), "gl-game-" + Guid.NewGuid().ToString("N"));

        private class Player : GameForm
        {
            public void Key(Keys key, bool down)
            {
                if (down) OnKeyDown(new KeyEventArgs(key)); else OnKeyUp(new KeyEventArgs(key));
            }
            public void MouseUpAt(int x, int y) => OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
        }

        public PlayerTests()
        {
            Directory.CreateDirectory(game);
        }

        public void Dispose()
        {
            try { Directory.Delete(game, true); } catch (IOException) { }
        }

        private static byte[] Str(string s)
        {
            byte[] b = Encoding.UTF8.GetBytes(s);
            return BitConverter.GetBytes(b.Length).Concat(b).ToArray();
        }

        // Int32 count, then name and code of each script: the layout of Scripts.rvdata2 and of a mod's script list
        private static byte[] ScriptList(params string[] codes)
        {
            return BitConverter.GetBytes(codes.Length).Concat(codes.SelectMany((c, i) => Str("s" + i).Concat(Str(c)))).ToArray();
        }

        private Player Start(string js)
        {
            File.WriteAllBytes(Path.Combine(game, "Scripts.rvdata2"), ScriptList(js));
            IVal.DEBUG = true;
            Program.load(new[] { game, "320", "240", "2" });
            return new Player();
        }

        // Runs frames (none when p is null) until the script has written file and done(text) holds, or 10 s pass.
        // The file is read letting the script write it meanwhile, so a read never makes the script's write fail.
        private string Until(Player p, string file, Func<string, bool> done)
        {
            string path = Path.Combine(game, file), text = null;
            for (int i = 0; i < 500; i++)
            {
                p?.step();
                try
                {
                    using (var r = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)))
                        text = r.ReadToEnd();
                    if (done(text)) return text;
                }
                catch (IOException) { }
                Thread.Sleep(20);
            }
            return text;
        }

        [Fact]
        public void ScriptsDrawASpriteInsideAViewportIntoTheFrame()
        {
            Player p = Start(@"
function FINI() {
  var v = JViewport.creatView(10, 10, 60, 50, -1);
  var s = JSprite.creatISpriteBitmap(JBitmap.creatBitmap(80, 40), v);
  JSprite.drawRect(s, 0, 0, 80, 20, 255, 0, 0, 255);
  JSprite.drawTextQ(s, 'WW', 0, 22, 0, 255, 0, 255, 16);
  JSprite.setX(s, 5);
  JSprite.setY(s, 5);
}");
            p.step();
            Bitmap f = p.frame;
            Assert.Equal(Color.FromArgb(255, 255, 0, 0), f.GetPixel(20, 20));
            Assert.Equal(Color.FromArgb(255, 255, 0, 0), f.GetPixel(65, 34));
            Assert.Equal(Color.FromArgb(255, 0, 0, 0), f.GetPixel(75, 20));   // past the viewport's right edge
            Assert.Equal(Color.FromArgb(255, 0, 0, 0), f.GetPixel(12, 12));   // inside the viewport, before the sprite
            int green = 0;
            for (int x = 15; x < 70; x++)
                for (int y = 36; y < 56; y++)
                    if (f.GetPixel(x, y).G > 150 && f.GetPixel(x, y).R < 100) green++;
            Assert.True(green > 10, "text pixels: " + green);
        }

        [Fact]
        public void KeyboardAndMouseReachTheScripts()
        {
            Player p = Start(@"
function UPDate() {
  if (IInput.isKeyDown(65) && IInput.onMouseUp) {
    IInput.onMouseUp = false;
    IRWFile.WriteFile('input.txt', IInput.mouseX + ',' + IInput.mouseY);
  }
}");
            p.step();
            Assert.False(File.Exists(Path.Combine(game, "input.txt")));
            p.Key(Keys.A, true);
            p.MouseUpAt(30, 20);
            p.step();
            p.Key(Keys.A, false);
            Assert.Equal("30,20", File.ReadAllText(Path.Combine(game, "input.txt")));
            Assert.False(IInput.onMouseUp);
            Assert.False(IInput.isKeyDown(65));
        }

        [Fact]
        public void UPLOGICRunsOnTheLogicThread()
        {
            Player p = Start("var n = 0; function UPLOGIC() { n++; if (n == 3) IRWFile.WriteFile('logic.txt', 'ran'); }");
            Assert.Equal("ran", Until(p, "logic.txt", t => t == "ran"));
        }

        // The player started as the README starts it: a script error ends only its thread, not the game; a thread that
        // stops itself in a long loop is interrupted there, and the thread it started before the loop runs next.
        [Fact]
        public void JThreadRunsAScript()
        {
            File.WriteAllBytes(Path.Combine(game, "Scripts.rvdata2"), ScriptList(@"
var looper, after;
function FINI() {
  after = JThread.creatThread(""IRWFile.WriteFile('thread.txt', 'ran')"");
  looper = JThread.creatThread(""JThread.start(after); var t = Date.now(); while (Date.now() - t < 5000) { if (Date.now() - t > 100) JThread.stop(looper); } IRWFile.WriteFile('loop.txt', 'not stopped')"");
  JThread.start(JThread.creatThread('JThread.start(looper); noSuchName()'));
}"));
            string exe = typeof(GameForm).Assembly.Location;
            using (Process player = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" \"" + game + "\" 320 240 2") { UseShellExecute = false }))
            {
                try
                {
                    Assert.Equal("ran", Until(null, "thread.txt", t => t == "ran"));
                    Assert.False(player.HasExited);
                }
                finally
                {
                    if (!player.HasExited) player.Kill();
                }
            }
            Assert.False(File.Exists(Path.Combine(game, "loop.txt")));
        }

        // The client sends two messages back to back, the second longer than the receive buffer (8 KB), and both
        // reach the server and come back through the scripts' callback; then the server drops the client (which must
        // not end the game) and closes (status 0).
        [Fact]
        public void ServerAndClientExchangeAMessageThenDisconnectAndClose()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Player p = Start(@"
var log = [], srv, cli, key = null, sent = false, dropped = false;
function onMsg(type, from, a, b) {
  log.push(type + ',' + from + ',' + a + ',' + (b.length > 100 ? b.length : b));
  if (a == 'connect') key = b;
  IRWFile.WriteFile('log.txt', log.join('\n'));
}
function FINI() {
  srv = JSocket.creatISocket();
  cli = JSocket.creatISocket();
  JSocket.CallMessage(srv, 'onMsg');
  JSocket.CallMessage(cli, 'onMsg');
  JSocket.StartServerSocket(srv, '127.0.0.1', PORT);
  JSocket.StartClientSocket(cli, '127.0.0.1', PORT);
}
function UPDate() {
  if (key != null && !sent) { sent = true; JSocket.SendToServer(cli, 0, '', 'hi', 'there'); JSocket.SendToServer(cli, 0, '', 'long', new Array(20001).join('x')); }
  if (!dropped && log.filter(function (l) { return l == '0,' + key + ',long,20000'; }).length == 2) {
    dropped = true;
    JSocket.Disconnect(srv, key);
  }
  if (dropped && log.join('\n').indexOf('byebye') >= 0 && JSocket.GetStatus(srv) == 1) {
    JSocket.CloseSocket(srv);
    IRWFile.WriteFile('status.txt', 'status ' + JSocket.GetStatus(srv));
  }
}".Replace("PORT", port.ToString()));
            string log = Until(p, "log.txt", t => t.Contains("byebye"));
            string[] lines = log.Split('\n');
            string key = lines.First(l => l.StartsWith("0,system,connect,")).Substring(17);
            Assert.Contains("0,system,hello," + key, lines);
            Assert.Equal(2, lines.Count(l => l == "0," + key + ",hi,there"));   // the server's and the broadcast to the client
            Assert.Equal(2, lines.Count(l => l == "0," + key + ",long,20000"));
            Assert.Single(lines, "0,system,byebye," + key);
            Assert.Equal("status 0", Until(p, "status.txt", t => t.Length > 0));
        }

        [Fact]
        public void AHostSurvivesAConnectAndCloseProbeAndStillRelays()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Player p = Start(@"
var srv, c1, c2, keys = 0, got = 0, sent = false;
function onMsg(type, from, a, b) {   // one callback for both clients: the last CallMessage names it
  if (a == 'connect') keys++;
  if (a == 'hi') IRWFile.WriteFile('got.txt', 'got ' + (++got));
}
function FINI() {
  srv = JSocket.creatISocket();
  JSocket.StartServerSocket(srv, '127.0.0.1', PORT);
}
function UPDate() {
  if (c1 == null) {
    c1 = JSocket.creatISocket(); c2 = JSocket.creatISocket();
    JSocket.CallMessage(c1, 'onMsg'); JSocket.CallMessage(c2, 'onMsg');
    JSocket.StartClientSocket(c1, '127.0.0.1', PORT); JSocket.StartClientSocket(c2, '127.0.0.1', PORT);
  }
  if (keys == 2 && !sent) { sent = true; JSocket.SendToServer(c1, 0, '', 'hi', 'there'); }
}".Replace("PORT", port.ToString()));
            using (var scan = new TcpClient()) scan.Connect(IPAddress.Loopback, port);
            Thread.Sleep(1500);   // the host greets the probe, waits a second and starts its receiver
            Assert.Equal("got 2", Until(p, "got.txt", t => t == "got 2"));   // the sender and the other client
        }

        [Fact]
        public void AModInDataModsIsLoadedAndItsInitScriptRuns()
        {
            byte[] none = BitConverter.GetBytes(0);
            byte[] ui = Str("").Concat(none).Concat(none).ToArray();                      // an empty DUI
            byte[] mod = BitConverter.GetBytes(1)                                          // one mod
                .Concat(Encoding.ASCII.GetBytes("iFmp5")).Concat(BitConverter.GetBytes(101)) // DModProject block
                .Concat(Str("")).Concat(Str("Demo")).Concat(Str("1.0")).Concat(BitConverter.GetBytes(-1)).Concat(Str("demo"))
                .Concat(none).Concat(new byte[5]).Concat(Str("")).Concat(new byte[1])      // no DLL items, platforms, msg, isSelfWin
                .Concat(BitConverter.GetBytes(-1)).Concat(Str("")).Concat(none).Concat(none) // dllIndex, dllNameSpace, no data, no triggers
                .Concat(none)                                                              // js: no items
                .Concat(Str("IRWFile.WriteFile('mod.txt', modHello() + ',' + finimod)"))  // initJs
                .Concat(none).Concat(Str("")).Concat(new byte[2]).Concat(ui)              // res, the project's UIs
                .Concat(ScriptList("function modHello() { return 'Demo mod'; }"))          // the mod's scripts
                .Concat(ui)                                                                // the mod's UIs
                .ToArray();
            File.WriteAllBytes(Path.Combine(game, "data.mods"), mod);
            Start("var finimod = 0; function FINIMOD() { finimod++; }");
            Assert.Equal("Demo", IVal.Mod.mods[0].project.name);
            Assert.Equal("Demo mod,1", File.ReadAllText(Path.Combine(game, "mod.txt")));
        }

        // A record with a table ("dataMap", as the editor writes it) and one without ("notMap") read in step.
        [Fact]
        public void DModDataReadsTheEditorsTableMarker()
        {
            byte[] data = Str("table").Concat(Str("dataMap")).Concat(BitConverter.GetBytes(2)).Concat(BitConverter.GetBytes(2))
                .Concat(Str("a")).Concat(Str("b")).Concat(Str("1")).Concat(Str("2")).Concat(new byte[] { 1 })
                .Concat(Str("plain")).Concat(Str("notMap")).Concat(new byte[] { 0 }).ToArray();
            IRWFile rd = new IRWFile(data);
            DModData first = new DModData(rd);
            DModData second = new DModData(rd);
            Assert.Equal("2", first.data.Rows[0]["b"]);
            Assert.True(first.isNewLine);
            Assert.Equal("plain", second.name);
            Assert.Null(second.data);
        }
    }
}
