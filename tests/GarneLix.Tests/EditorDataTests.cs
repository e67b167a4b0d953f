/*
 * xUnit tests that put the editor's data classes through the paths the editor uses, then read the
 * results back and assert on them. The project test creates a project file, reopens it from
 * another working path, changes it, saves it and reloads it, checking plain values, nested events
 * and regions, and their parent links. The other tests turn a region tree into a hard story's
 * event list, save and reload the tool settings, and read a colour back from its text tag. xUnit
 * makes a new instance for each test, so each test gets its own temp folder, created in the
 * constructor and removed in Dispose.
 */
using GarneLix.Data;
using garneLix.DataAvg;
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace GarneLix.Tests
{
    /// <summary>The editor's project files and data model (002, GarneLix.Data).</summary>
    [Collection("RV")] // sets the editor's static RV.WorkPath
    public class EditorDataTests : IDisposable
    {
        /// <summary>
        /// The trailing separator matters: the project test joins names straight onto dir, as in
        /// dir + "Game.ifproj" and dir + "elsewhere".
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "gl-data-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        public EditorDataTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // The delete is recursive, so it also removes the project file the first test writes.
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Builds a code 110 event carrying a name and a text; the tests tell events apart by
        /// args[1], the text.
        /// </summary>
        private static DEvent talk(string name, string text)
        {
            DEvent e = new DEvent();
            e.code = 110;
            e.args = new string[] { name, text };
            return e;
        }

        [Fact]
        public void ProjectOpenedChangedAndSavedKeepsItsValues()
        {
            // As WNewProject makes it (new DProject(null, 2), WorkPath, write()), then as RP.openProject
            // loads it (new DProject(file, 0)) and RP.saveProject writes it (write()).
            GarneLix.Root.RV.WorkPath = dir;
            // The second argument comes back as gameType after the reload (checked below as 2).
            DProject created = new DProject(null, 2);
            created.name = "测试工程";
            created.key = "AB12CD";
            created.gameWidth = 960;
            created.gameHeight = 540;
            created.storys[0].regions.Add(new DRegion(null, false));
            created.storys[0].regions[0].events.Add(talk("A", "first"));
            // This first write goes to RV.WorkPath: the file read just below is dir +
            // "Game.ifproj".
            created.write();
            // WorkPath now names a folder that is never created, so the later write and reload
            // pass only if the loaded project writes back to the file it was opened from.
            GarneLix.Root.RV.WorkPath = dir + "elsewhere" + Path.DirectorySeparatorChar;
            string file = dir + "Game.ifproj";
            DProject pj = new DProject(file, 0);

            pj.name = "改名";
            pj.startId = 2;
            pj.values.Add(new DValue { id = 3, name = "gold", type = 0, value = "10" });
            // Story id 2 is what startId points to and what findStory(2) looks up after the
            // reload.
            DStory hard = new DStory(2, "second");
            hard.isHard = true;
            DEvent title = talk("x", "y");
            title.code = 103;
            // The list has to exist before the branch is built: DEvent(title, true) puts the
            // branch into it, as the later path h.events[0].events[0] shows.
            title.events = new List<DEvent>();
            DEvent branch = new DEvent(title, true);
            branch.code = 1031;
            branch.events = new List<DEvent> { talk("B", "inside") };
            hard.events.Add(title);
            pj.storys.Add(hard);
            DRegion title2 = new DRegion(null, false);
            title2.type = 1;
            title2.code = 103;
            title2.args = new string[] { "go", "stay" };
            // As with title.events above, the list must be set before DRegion(title2, true) adds
            // the inner region to it.
            title2.regions = new List<DRegion>();
            DRegion inner = new DRegion(title2, true);
            inner.events.Add(talk("C", "nested"));
            pj.storys[0].regions.Add(title2);
            pj.write();

            DProject back = new DProject(file, 0);
            Assert.Equal("改名", back.name);
            Assert.Equal("AB12CD", back.key);
            Assert.Equal(2, back.gameType);
            Assert.Equal(960, back.gameWidth);
            Assert.Equal(540, back.gameHeight);
            Assert.Equal(2, back.startId);
            Assert.Equal("gold", back.values[0].name);
            Assert.Equal("10", back.values[0].getStringValue());
            Assert.Equal("first", back.storys[0].regions[0].events[0].args[1]);
            // A region that was never given sub-regions reloads with regions still null, not an
            // empty list.
            Assert.Null(back.storys[0].regions[0].regions);
            DRegion t = back.storys[0].regions[1];
            Assert.Equal(new[] { "go", "stay" }, t.args);
            // Assert.Same checks reference identity, so reading the file must relink each child to
            // its parent object.
            Assert.Same(t, t.regions[0].parent);
            Assert.Equal("nested", t.regions[0].events[0].args[1]);
            DStory h = back.findStory(2);
            Assert.True(h.isHard);
            // The path runs title, then branch, then the talk event "inside".
            Assert.Equal("inside", h.events[0].events[0].events[0].args[1]);
            Assert.Same(h.events[0], h.events[0].events[0].parent);
        }

        [Fact]
        public void RegionsTurnIntoTheEventsOfAHardStory()
        {
            // MainEvent.toHard: story.events = DRegion.regionsToEvents(story.regions, false).
            List<DRegion> regions = new List<DRegion>();
            DRegion block = new DRegion(null, false);
            block.events.Add(talk("A", "one"));
            regions.Add(block);
            DRegion title = new DRegion(null, false);
            title.type = 1;
            title.code = 103;
            title.args = new string[] { "left", "right" };
            title.regions = new List<DRegion>();
            regions.Add(title);
            DRegion branch = new DRegion(title, true);
            branch.type = 1000;
            branch.code = 1031;
            branch.args = new string[] { "left" };
            branch.regions = new List<DRegion>();
            DRegion inBranch = new DRegion(branch, true);
            inBranch.events.Add(talk("B", "two"));

            // Gives one event per top-level entry: the block yields its talk "one" and the title
            // yields a 103 event that holds the branch.
            List<DEvent> events = DRegion.regionsToEvents(regions, false);

            Assert.Equal(2, events.Count);
            Assert.Equal("one", events[0].args[1]);
            Assert.Equal(103, events[1].code);
            DEvent b = events[1].events[0];
            Assert.Equal(1031, b.code);
            Assert.Same(events[1], b.parent);
            Assert.Equal("two", b.events[0].args[1]);
            // The talk sits under the branch, which sits under the title, so its Deep is 2.
            Assert.Equal(2, b.events[0].Deep);
            // The preview path (regionsToEventsSp) runs the blocks only, not the title it stands in.
            Assert.Equal(new[] { "one", "two" }, DRegion.regionsToEventsSp(new List<DRegion> { block, title, branch, inBranch }).ConvertAll(e => e.args[1]).ToArray());
        }

        [Fact]
        public void ToolsSettingsSaveAndLoad()
        {
            // The settings file lives beside the test assembly. It is deleted here and in finally
            // so that a file left over from another run cannot change the first assert, and
            // nothing stays behind.
            string file = AppDomain.CurrentDomain.BaseDirectory + "Tools.ifset";
            File.Delete(file);
            try
            {
                // With no file present, load gives defaults, with language 0.
                Assert.Equal(0, DTools.load().language);
                DTools t = DTools.load();
                t.language = 2;
                t.isMaxWin = true;
                t.downPack[7] = @"C:\down\bg.png";
                DTools.pjmin p = new DTools.pjmin();
                p.Name = "工程1";
                p.projectKey = "K1";
                p.workPath = @"C:\work\工程1";
                p.setTime();
                // Inserting at 0 puts the new project first, where oldpj[0] is read back.
                t.oldpj.Insert(0, p);
                t.save();

                DTools back = DTools.load();
                Assert.Equal(2, back.language);
                Assert.True(back.isMaxWin);
                Assert.Equal(@"C:\down\bg.png", back.downPack[7]);
                Assert.Equal("工程1", back.oldpj[0].Name);
                Assert.Equal("K1", back.oldpj[0].projectKey);
                Assert.Equal(@"C:\work\工程1", back.oldpj[0].workPath);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ColourTagReadsBackAsTheSameColour()
        {
            // USprite.drawText takes the tag from "#c" to the first "e" and builds new DColor(hex).
            string tag = new DColor(10, 200, 254).TColor();
            // 254 yields the hex digits FE. The next assert holds only while no lowercase e
            // appears before the tag's end, since the reader stops at the first e.
            int end = tag.IndexOf('e');
            Assert.Equal(tag.Length - 1, end);
            // The start index 2 skips "#c", and the length stops just before the closing 'e'.
            DColor back = new DColor(tag.Substring(2, end - 2));
            // Alpha reads back as 255, although the colour was built from three components.
            Assert.Equal(new short[] { 10, 200, 254, 255 }, new[] { back.R, back.G, back.B, back.A });
        }
    }
}
