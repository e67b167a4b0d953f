/*
 * Checks the mod list round trip between the editor and the player. MakeMod builds a packaged mod
 * from uninitialized objects, DMods.addMod installs it under RV.WorkPath, and save writes the
 * list, which the player's garneLixGame.mod.DMods then reads from the same bytes. A second test
 * rebuilds the older v3 project layout by cutting the current write output, and a third checks
 * that a mod whose files cannot be written is refused. Each test works in its own temp folder,
 * which Dispose deletes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using GarneLix.Data;
using GarneLix.Root;
using garneLix.Data;
using garneLix.mod;
using garneLix.SelfUI.Data;
using Xunit;

namespace GarneLix.Tests
{
    /// <summary>The mod list: DMods writes data.mods, the player's mod reader (001 mod/) reads it.</summary>
    /// <remarks>DModProject's and DModOut's constructors look a text up through WPF (RF.T), which Mono lacks,
    /// so the mods are built without them, as DModOut(path) leaves them after reading a package.</remarks>
    [Collection("RV")]
    public class EditorModTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "gl-mod-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        public void Dispose()
        {
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        /// <summary>
        /// GetUninitializedObject runs no constructor, so every field starts at its default; that
        /// is why each list and object the code under test touches is assigned by hand below.
        /// </summary>
        static T New<T>() => (T)FormatterServices.GetUninitializedObject(typeof(T));

        static DEvent Evt(short code, params string[] args) => new DEvent { code = code, args = args };

        static DUIEvent Events(params DEvent[] events) { DUIEvent e = New<DUIEvent>(); e.eventEvents = new List<DEvent>(events); return e; }

        // A mod as MWMake packs it (DModOut.write) and DModOut(path) reads it back: project, scripts, UIs, packed files.
        static DModOut MakeMod(string name, string key, string initJs, string script, byte[] file)
        {
            DModProject p = New<DModProject>();
            p.projectKey = "game"; p.name = name; p.ver = "1.0.0.0"; p.type = -1; p.key = key;
            p.msg = ""; p.dllIndex = -1; p.dllNameSpace = "";
            p.fromDll = new List<DModDllItem> { new DModDllItem { Name = "C:\\m\\a.js", index = 0, IsCheck = true } };
            DModData d = new DModData(); d.name = "表"; p.data = new List<DModData> { d };
            DModTrigger t = New<DModTrigger>();
            t.key = "t1"; t.name = "加血"; t.text = "{0} ({1})";
            t.color = new List<int> { 255, 0, 0 };
            t.args = new List<DModTrigger.DModTriggerArg> { new DModTrigger.DModTriggerArg { type = 0 }, new DModTrigger.DModTriggerArg { type = 3 } };
            p.triggers = new List<DModTrigger> { t };
            p.js = new DModJs(); p.js.initJs = initJs; p.js.js.Add(new DModDllItem { Name = "main", index = 0 });
            p.res = new DModRes(); p.res.outFile.Add("C:\\g\\res\\a.png");
            DUIMain ui = New<DUIMain>();
            ui.id = 3; ui.name = "HUD";
            DEvent branch = Evt(203, "0", "True");
            branch.events = new List<DEvent> { Evt(102, "嵌套") };
            ui.initEvent = Events(branch); ui.initAfterEvent = Events(); ui.updateEvent = Events(Evt(201, "1")); ui.closeEvent = Events();
            DUICheckMin check = New<DUICheckMin>(); check.changeEvent = Events(Evt(703)); check.doEvent = Events();
            DUICheck checks = New<DUICheck>(); checks.checks = new List<DUICheckMin> { check };
            ui.ctrls = new List<DUICtrlBase> { new DUICtrlBase(), checks };
            p.uis = new DModUI(); p.uis.ui.uis.Add(ui);

            DModOut mod = New<DModOut>();
            mod.project = p;
            mod.script = new DScript();
            mod.script.list.Add(new DScript.DScriptItem { name = "main", script = script });
            mod.uis = new DUI(""); p.uis.addUI(mod.uis);
            mod.files = new DFileList();
            // The pack starts with one spare byte, and the entry points at offset 1 for
            // file.Length bytes; for { 7, 8 } the data sits at pack[1] and pack[2].
            mod.files.list.Add(new DFileList.DFile { name = Path.DirectorySeparatorChar + "a.png", point = 1, length = file.Length });
            mod.pack = new byte[file.Length + 1];
            Array.Copy(file, 0, mod.pack, 1, file.Length);
            return mod;
        }

        [Fact]
        public void ModsAddedAndSaved_AreReadByThePlayer()
        {
            RV.WorkPath = dir;
            RV.UIs = new DUI("");
            DMods mods = new DMods();
            // Only Mod A passes true for overrideUI, so RV.UIs ends up with a single HUD even
            // though both mods carry one.
            Assert.True(mods.addMod(MakeMod("Mod A", "k1", "initA();", "var a = 1;\n", new byte[] { 7, 8 }), "a" + RM.modEX, true));
            Assert.True(mods.addMod(MakeMod("Mod B", "k2", "initB();", "var b = 2;\n", new byte[] { 9 }), "b" + RM.modEX, false));
            mods.save(dir + RV.ProMods);

            // addMod unpacks the mod's files into the project's res folder and, with overrideUI, adds its UIs to the project's.
            Assert.Equal(new byte[] { 9 }, File.ReadAllBytes(dir + "res" + Path.DirectorySeparatorChar + "a.png"));
            Assert.Equal("HUD", Assert.Single(RV.UIs.uis).name);
            Assert.Same(mods.mods[1], mods.findMod("k2"));

            // The player's own reader reads the saved file through IRWFile, not the editor's
            // ReadData.
            garneLixGame.mod.DMods read = new garneLixGame.mod.DMods(new garneLixGame.IRWFile(File.ReadAllBytes(dir + RV.ProMods)));
            Assert.Equal(2, read.mods.Count);
            Assert.Equal(new[] { "Mod A", "Mod B" }, new[] { read.mods[0].project.name, read.mods[1].project.name });
            Assert.Equal("initB();", read.mods[1].project.js.initJs);
            Assert.Equal("var b = 2;\n", Assert.Single(read.mods[1].script.list).script);
        }

        [Fact]
        public void AProjectInTheV3Format_IsRead()
        {
            // The v3 layout: the marker "iFmpv3" and no version number, then the fields of the current
            // one up to the scripts and files, with no UI block.
            DModProject made = MakeMod("Mod A", "k1", "initA();", "", new byte[] { 1 }).project;
            byte[] now = made.write(false);
            // The v3 bytes drop the first 5 + 4 bytes of the current output and its trailing UI
            // block. The length of that block is measured by writing made.uis alone.
            int body = 5 + 4, uis = made.uis.write().Length;
            byte[] v3 = System.Text.Encoding.ASCII.GetBytes("iFmpv3");
            // The buffer grows to the 6 marker bytes plus the kept middle, which is copied in
            // right after the marker.
            Array.Resize(ref v3, 6 + now.Length - body - uis);
            Array.Copy(now, body, v3, 6, now.Length - body - uis);

            DModProject read = New<DModProject>();
            // load is called on an uninitialized object, so the lists it adds to are created
            // first.
            read.fromDll = new List<DModDllItem>(); read.data = new List<DModData>(); read.triggers = new List<DModTrigger>();
            read.load(new ReadData(v3));
            Assert.Equal(100, read.codeNow);
            Assert.Equal("Mod A", read.name);
            Assert.Equal("k1", read.key);
            Assert.Equal("加血", Assert.Single(read.triggers).name);
            Assert.Equal("initA();", read.js.initJs);
            Assert.Empty(read.uis.ui.uis);
        }

        [Fact]
        public void AModWhoseFilesCannotBeWritten_IsNotAdded()
        {
            RV.WorkPath = dir;
            Directory.CreateDirectory(dir);
            // With a plain file named res, the res folder cannot be created, so unpacking fails
            // and addMod returns false without adding the mod.
            File.WriteAllText(dir + "res", "");   // a file where the res folder should be
            DMods mods = new DMods();
            Assert.False(mods.addMod(MakeMod("Mod A", "k1", "", "", new byte[] { 1 }), "a" + RM.modEX, false));
            Assert.Empty(mods.mods);
        }
    }
}
