/*
 * Checks the templates copied into the build output and a new project's first run. The first test
 * opens every template for each resolution and language with its reader, and for UI and settings
 * files requires write() to give back the file's exact bytes. The second writes a project with two
 * stories, groups the template script with RF.GroupScript, loads the project into the player with
 * Program.load, then watches the console as a Player steps and is clicked. F fails with the file's
 * name before any reader opens a missing file.
 */
using GarneLix.Data;
using GarneLix.Root;
using garneLix.DataAvg;
using garneLix.SelfUI.Data;
using garneLixGame;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace GarneLix.Tests
{
    /// <summary>The templates the editor ships (ThxGal\Template, Format\AVGSets…; copied into the build output) and the story script they give the player.</summary>
    [Collection("RV")] // sets RV.WorkPath and the player's statics
    public class EditorTemplateTests : IDisposable
    {
        /// <summary>
        /// The folder of the test assembly, where the templates are copied, ending in a forward
        /// slash.
        /// </summary>
        private readonly string bs = Path.GetDirectoryName(typeof(EditorTemplateTests).Assembly.Location) + "/";
        private readonly string game = Path.Combine(Path.GetTempPath(), "gl-tpl-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        private class Player : GameForm
        {
            /// <summary>
            /// Exposes the form's protected OnMouseUp so the test can send a left click at a point.
            /// </summary>
            public void MouseUpAt(int x, int y) => OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
        }

        public void Dispose()
        {
            if (Directory.Exists(game)) Directory.Delete(game, true);
        }

        private string F(string file)
        {
            Assert.True(File.Exists(bs + file), file);
            return bs + file;
        }

        private static DEvent Ev(short code, params string[] args)
        {
            DEvent e = new DEvent();
            e.code = code;
            e.args = args;
            return e;
        }

        // The names WNewProject.copyAVG/copyRes and RP.openProject build, for each resolution and language.
        [Fact]
        public void EveryTemplateTheEditorCopiesIsReadByItsReader()
        {
            foreach (string pix in new[] { "960x540", "1280x720", "1920x1080", "540x960", "1725x750", "720x1280" })
            {
                foreach (string en in new[] { "", "En" })
                {
                    // For "1280x720" with "En" this gives "Format/AVGSets1280_720_EN"; with "" the
                    // _EN suffix is left off.
                    string sets = "Format/AVGSets" + pix.Replace('x', '_') + (en == "" ? "" : "_EN");
                    foreach (string ui in new[] { "ThxGal/Template/MainAVG/UI" + pix + en + "/GameSystem.pdat", sets + "/Font.bin" })
                        Assert.Equal(File.ReadAllBytes(F(ui)), new DUI(new ReadData(F(ui))).write());
                    foreach (string set in new[] { "ThxGal/Template/MainAVG/Main" + pix + en + "/GameSystem_SET.pdat", sets + "/Config.tmp" })
                        Assert.Equal(File.ReadAllBytes(F(set)), new DSetAVG(F(set)).write());
                }
            }
            foreach (string l in new[] { "En", "Jap" })
            {
                // Each English and Japanese script template holds exactly one script.
                Assert.Single(new DScript(F("ThxGal/Template/MainAVG/GameSystem" + l + ".pdat")).list);
                foreach (string dir in new[] { "ThxGal/Template/Main/", "ThxGal/Template/MainARPG/" })
                {
                    Assert.Empty(new DRes(F(dir + "GameSystem_RES" + l + ".pdat")).actors);
                    Assert.Single(new DScript(F(dir + "GameSystem" + l + ".pdat")).list);
                    Assert.Empty(new DSet(F(dir + "GameSystem_SET" + l + ".pdat")).events);
                    // The UI template in both the Main and MainARPG folders carries the key "AVG".
                    Assert.Equal("AVG", new DUI(new ReadData(F(dir + "GameSystem_UI" + l + ".pdat"))).key);
                }
            }
            foreach (string script in new[] { "Format/AVGSets_EN/Data.ifVad", "Format/AVGSets_EN_EN/Data.ifVad", "Format/AVGSets_EN_2_1/RCommon.ifMux" })
                Assert.Single(new DScript(F(script)).list);
        }

        // A new project's test run: its script set (the template's Story_1.json) as RF.GroupScript writes it,
        // run by the player on the project's Game.ifproj.
        [Fact]
        public void TheTemplateStoryShowsTheStartStorysMessagesOneAClick()
        {
            RV.WorkPath = game;
            Directory.CreateDirectory(game);
            DProject pj = new DProject(null, 2);
            // This message is in the first story, which is not the start story, so it must never
            // be printed.
            pj.storys[0].events.Add(Ev(110, "X", "not the start story"));
            pj.storys.Add(new DStory(2, "start"));
            // The start is the story with id 2, added just above.
            pj.startId = 2;
            // The first region holds a background and the first message. The second message sits
            // in a child of the title region, so it is reached only after a click.
            DRegion block = new DRegion(null, false);
            block.events.Add(Ev(101, "bg.png"));
            block.events.Add(Ev(110, "甲", "第一句"));
            DRegion title = new DRegion(null, false);
            title.type = 1;
            title.regions = new List<DRegion>();
            // The child region is attached to title through the constructor and is not referenced
            // again.
            new DRegion(title, true).events.Add(Ev(110, "乙", "second"));
            pj.storys[1].regions.Add(block);
            pj.storys[1].regions.Add(title);
            pj.write();
            // The script set is the template's English script, which RF.GroupScript then writes
            // for the player.
            RV.NowScript = new DScript(F("ThxGal/Template/MainAVG/GameSystemEn.pdat"));
            RF.GroupScript();

            // The player's messages are checked in console output, so Console.Out is swapped for a
            // StringWriter and restored in finally for the tests that follow.
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                IVal.DEBUG = true;
                // The game path is passed with forward slashes.
                Program.load(new[] { game.Replace('\\', '/'), "640", "480", "1" });
                Player p = new Player();
                // The first step shows only the first message; "second" is still absent.
                p.step();
                Assert.Contains("甲: 第一句", output.ToString());
                Assert.DoesNotContain("second", output.ToString());
                // A click followed by a step moves on to the title region's message.
                p.MouseUpAt(10, 10);
                p.step();
                Assert.Contains("乙: second", output.ToString());
                Assert.DoesNotContain("not the start story", output.ToString());
            }
            finally
            {
                Console.SetOut(console);
            }
        }
    }
}
