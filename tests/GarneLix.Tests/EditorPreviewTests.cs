using garneLix.SelfUI.ctrl;
using Xunit;

namespace GarneLix.Tests
{
    /// <summary>
    /// Text layout of the editor's message preview (Game/UMessage.cs): IFont splits a message into the groups
    /// that wrap as a whole and measures glyph widths and line heights, which move UMessage's pen.
    /// </summary>
    public class EditorPreviewTests
    {
        [Fact]
        public void ToGroups_KeepsWordsAndMarkupTogetherAndSplitsWideCharacters()
        {
            string[] groups = IFont.toGroups("Hi there，你好#cFF0000e红<br>ok");

            Assert.Equal(new[] { "Hi", " ", "there", "，", "你", "好", "#cFF0000e", "红", "<br>ok" }, groups);
            // UMessage draws nothing for an empty message: no group, not one empty group.
            Assert.Empty(IFont.toGroups(""));
        }

        [Fact]
        public void GetWidth_AddsUpPerGlyphAndGrowsWithTheSize()
        {
            double w = IFont.getWidth("W", 20);
            double i = IFont.getWidth("i", 20);

            Assert.True(w > i && i > 0);
            // UMessage sums single glyphs; the sum must match the word it wraps as a whole (within a pixel).
            Assert.InRange(IFont.getWidth("Wi", 20), w + i - 1, w + i + 1);
            Assert.InRange(IFont.getWidth("W", 40), 2 * w - 1, 2 * w + 1);
            // Spaces advance the pen too; an empty string does not.
            Assert.True(IFont.getWidth(" ", 20) > 0);
            Assert.Equal(0, IFont.getWidth("", 20));
        }

        [Fact]
        public void GetHeight_IsTheLineHeightOfTheSizeForAnyText()
        {
            double h = IFont.getHeight("", 20);

            // UMessage measures an empty string when it wraps before a group.
            Assert.True(h >= 20);
            Assert.Equal(h, IFont.getHeight("W", 20));
            Assert.True(IFont.getHeight("", 40) > h);
        }
    }
}
