/*
 * Round-trips editor event data through its binary form and compares it afterwards. A DEvent tree
 * is saved with save() and read back with read(ReadData). A DIf is written with write() and
 * rebuilt by its ReadData constructor. MakeIf supplies one fixed condition, and the two Assert
 * helpers compare conditions item by item and trees recursively, including each node's parent
 * link.
 */
using System.Collections.Generic;
using GarneLix.Data;
using GarneLix.Root;
using Xunit;

namespace GarneLix.Tests
{
    // The editor's binary reader/writer (ReadData/WriteData) through the event classes that use them.
    public class EditorEventTests
    {
        static DIf MakeIf()
        {
            DIf dif = new DIf();
            dif.type = 1;
            dif.haveElse = false;
            // The two items cover non-ASCII text with a space and a newline-free string, a
            // negative num1Index, an empty num2 and a num2Index above 65535, so the round trip is
            // checked on each of these.
            dif.items.Add(new DIfItem { type = 0, num1Index = 12, fuc = 2, type2 = 0, num2 = "开启 100", num2Index = 0 });
            dif.items.Add(new DIfItem { type = 3, num1Index = -4, fuc = 5, type2 = 1, num2 = "", num2Index = 70000 });
            return dif;
        }

        static void AssertSameIf(DIf a, DIf b)
        {
            Assert.Equal(a.type, b.type);
            Assert.Equal(a.haveElse, b.haveElse);
            Assert.Equal(a.items.Count, b.items.Count);
            for (int i = 0; i < a.items.Count; i++)
            {
                // Items are compared as their if2s strings, not field by field.
                Assert.Equal(DIfItem.if2s(a.items[i]), DIfItem.if2s(b.items[i]));
            }
        }

        static void AssertSameTree(DEvent a, DEvent b, DEvent parent)
        {
            Assert.Equal(a.code, b.code);
            Assert.Equal(a.args, b.args);
            // The parent is checked by reference against the node read back one level up (b, not
            // a), since the rebuilt tree must point into itself; the root passes null.
            Assert.Same(parent, b.parent);
            // A null child list and an empty one are told apart: wait's events stays null while
            // emptyBlock's is an empty list, and each must come back the same way.
            if (a.events == null)
            {
                Assert.Null(b.events);
                return;
            }
            Assert.NotNull(b.events);
            Assert.Equal(a.events.Count, b.events.Count);
            for (int i = 0; i < a.events.Count; i++)
            {
                AssertSameTree(a.events[i], b.events[i], b);
            }
        }

        [Fact]
        public void EventTreeWithIfBranchSavedAndReadBackIsEqual()
        {
            DEvent root = new DEvent();
            root.code = 101;
            root.args = new string[] { "对话", "false", "7", "第一行\n第二行 Φ" };
            root.events = new List<DEvent>();
            // Children are attached only through the DEvent(parent, true) constructor; nothing
            // else adds to root.events or branch.events.
            DEvent branch = new DEvent(root, true);
            branch.code = 203;
            // The condition branch in TIf.DIf2DEvent's layout (TIf is a WPF window, which Mono cannot load).
            branch.args = new string[] { "1", "False", DIfItem.if2s(MakeIf().items[0]), DIfItem.if2s(MakeIf().items[1]) };
            branch.events = new List<DEvent>();
            DEvent wait = new DEvent(branch, true);
            wait.code = 211;
            wait.args = new string[] { "3", "1" };
            DEvent emptyBlock = new DEvent(root, true);
            emptyBlock.code = 204;
            emptyBlock.args = new string[] { "" };
            emptyBlock.events = new List<DEvent>();

            DEvent back = new DEvent();
            // The bytes from save() go straight into a fresh DEvent, with nothing written to disk.
            back.read(new ReadData(root.save()));

            AssertSameTree(root, back, null);
        }

        [Fact]
        public void IfWrittenAndReadBackIsEqual()
        {
            DIf dif = MakeIf();
            AssertSameIf(dif, new DIf(new ReadData(dif.write())));
        }
    }
}
