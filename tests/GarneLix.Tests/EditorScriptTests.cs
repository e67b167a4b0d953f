/*
 * Checks two editor helpers. One is the brace foldings that BraceFoldingStrategy gives
 * AvalonEdit's FoldingManager. The other is the DOutRes resource package, written to a file, read
 * back and opened with unpack into a DPack. The package test runs in its own temp folder set as
 * RV.WorkPath and deletes it in finally.
 */
using GarneLix.Data;
using GarneLix.Root;
using garneLix.pack;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Folding;
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace GarneLix.Tests
{
    /// <summary>The script editor's foldings and the resource packages of WOutResAVG / WInResAVG (002).</summary>
    [Collection("RV")] // sets the editor's static RV.WorkPath
    public class EditorScriptTests
    {
        [Fact]
        public void BraceFoldingsCoverBlocksSpanningLines()
        {
            // As WScript updates its foldings: BraceFoldingStrategy.UpdateFoldings(manager, document).
            TextDocument doc = new TextDocument();
            // The text mixes braces on one line, which must not fold, with blocks spanning lines,
            // a \r\n line break and an unmatched closing brace at the end.
            doc.Text = "function a() {\n  if (x) { y(); }\n  { z(); }\n}\nvar o = {\r\n};\n}";
            FoldingManager manager = new FoldingManager(doc);
            new BraceFoldingStrategy().UpdateFoldings(manager, doc);
            // Each folding is turned into the text it covers, so the expected list reads as
            // source.
            var f = manager.AllFoldings.Select(n => doc.Text.Substring(n.StartOffset, n.EndOffset - n.StartOffset)).ToList();
            // Only the function body and the object spanning a \r\n give folds; the one-line
            // braces and the stray closing brace give none.
            Assert.Equal(new[] { "{\n  if (x) { y(); }\n  { z(); }\n}", "{\r\n}" }, f);
        }

        [Fact]
        public void ResourcePackWrittenAndReadBackHoldsTheFiles()
        {
            string dir = Path.Combine(Path.GetTempPath(), "gl-res-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir + "Background");
            try
            {
                RV.WorkPath = dir;
                File.WriteAllBytes(dir + "Background" + Path.DirectorySeparatorChar + "a.png", new byte[] { 1, 2, 3 });
                File.WriteAllBytes(dir + "b.ogg", new byte[] { 9 });
                DOutRes r = new DOutRes();
                r.picDir.children.Add(new DTreeBase("Background"));
                // Files are given as full paths under dir.
                r.packFiles(new[] { dir + "Background" + Path.DirectorySeparatorChar + "a.png", dir + "b.ogg" });
                File.WriteAllBytes(dir + "out.ifp", r.write());

                DOutRes back = new DOutRes(dir + "out.ifp");
                DPack p = back.unpack();
                Assert.Equal("Background", back.picDir.children[0].name);
                // The names come back relative to RV.WorkPath, in the order they were packed.
                Assert.Equal(new[] { "Background" + Path.DirectorySeparatorChar + "a.png", "b.ogg" }, p.fileList.list.Select(x => x.name));
                // getFile takes a list entry and returns that file's bytes from the package.
                Assert.Equal(new byte[] { 1, 2, 3 }, p.getFile(p.fileList.list[0]));
                Assert.Equal(new byte[] { 9 }, p.getFile(p.fileList.list[1]));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
