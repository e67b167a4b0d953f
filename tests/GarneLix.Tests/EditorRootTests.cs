using GarneLix.Data;
using GarneLix.Root;
using garneLix.DataAvg;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Xunit;

namespace GarneLix.Tests
{
    /// <summary>The editor's Root helpers: the script file for the player, the binary reader's end-of-data rule and the show-parts lists.</summary>
    /// <remarks>RV holds the editor's global state; tests that set it share the "RV" collection so they do not run at once.</remarks>
    [Collection("RV")]
    public class EditorRootTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "gl-root-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        public void Dispose()
        {
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        [Fact]
        public void GroupScript_WritesScriptsInThePlayersLayout()
        {
            RV.WorkPath = dir;
            RV.NowScript = new DScript();
            RV.NowScript.list.Add(new DScript.DScriptItem() { name = "Main", script = "var a = 1;" });
            RV.NowScript.list.Add(new DScript.DScriptItem() { name = "对话", script = "msg(\"你好\");" });

            RF.GroupScript();

            // The player reads: Int32 count, then for each script a name and a code string,
            // each an Int32 byte length followed by UTF-8.
            using (BinaryReader br = new BinaryReader(File.OpenRead(dir + "Scripts.rvdata2")))
            {
                Func<string> str = () => Encoding.UTF8.GetString(br.ReadBytes(br.ReadInt32()));
                Assert.Equal(2, br.ReadInt32());
                Assert.Equal("Main", str());
                Assert.Equal("var a = 1;", str());
                Assert.Equal("对话", str());
                Assert.Equal("msg(\"你好\");", str());
                Assert.Equal(br.BaseStream.Length, br.BaseStream.Position);
            }
        }

        [Fact]
        public void SettingsCutShortInTheMessageBlock_KeepTheRestAndDefaultTheMessage()
        {
            // DSetAVG reads the message block last and falls back to defaults when that read
            // fails, which needs the reader to throw at the end of the data.
            DSetAVG set = new DSetAVG();
            set.setCG.Add(new DSetCG(7));
            set.setMessage.cursorPath = "cursor.png";
            set.setMessage.spacingV = 1.15;   // stored in hundredths; 1.15 * 100 lies just below 115
            byte[] bytes = set.write();
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(dir + "Config.tmp", bytes);
            Assert.Equal("cursor.png", new DSetAVG(dir + "Config.tmp").setMessage.cursorPath);
            Assert.Equal(1.15, new DSetAVG(dir + "Config.tmp").setMessage.spacingV);

            Array.Resize(ref bytes, bytes.Length - 1);
            File.WriteAllBytes(dir + "Config.tmp", bytes);
            DSetAVG read = new DSetAVG(dir + "Config.tmp");

            Assert.Single(read.setCG);
            Assert.Equal(7, read.setCG[0].id);
            Assert.Null(read.setMessage.cursorPath);
        }

        [Fact]
        public void ShowPartsListReadInDebug_ComesFromItsCsvFile()
        {
            // RP.infoLoad passes "RShow/Atk.csv" (the embedded resource's name) to readShow2; in
            // DEBUG it reads that file beside the editor instead.
            Directory.CreateDirectory(dir + "RShow");
            File.WriteAllText(dir + "RShow/Atk.csv", "name,file\nsword,a.png\n");
            List<DShowElement> info = new List<DShowElement>();
            bool debug = RV.DEBUG;
            RV.DEBUG = true;
            try
            {
                typeof(RP).GetMethod("readShow2", BindingFlags.NonPublic | BindingFlags.Static)
                    .Invoke(null, new object[] { info, dir, "RShow/Atk.csv", "Atk" });
            }
            finally
            {
                RV.DEBUG = debug;
            }
            Assert.Equal(new List<string> { "sword", "a.png" }, Assert.Single(info).data);
        }
    }
}
