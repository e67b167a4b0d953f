// Stand-in for AvalonEdit (ICSharpCode.AvalonEdit), the WPF code editor, which no served package holds.
// Only what BraceFoldingStrategy, AbstractFoldingStrategy and WScript use: a text document, the foldings a
// strategy makes and the manager that keeps the current foldings of a document.
using System.Collections.Generic;
using System.Linq;

namespace ICSharpCode.AvalonEdit.Document
{
    public interface ITextSource
    {
        int TextLength { get; }
        char GetCharAt(int offset);
    }

    public class TextDocument : ITextSource
    {
        public string Text { get; set; } = "";
        public int TextLength { get { return Text.Length; } }

        public char GetCharAt(int offset)
        {
            return Text[offset];
        }
    }
}

namespace ICSharpCode.AvalonEdit.Editing
{
}

namespace ICSharpCode.AvalonEdit.Folding
{
    using ICSharpCode.AvalonEdit.Document;

    /// <summary>A span of the text that can be folded: from StartOffset to EndOffset (exclusive).</summary>
    public class NewFolding
    {
        public int StartOffset { get; set; }
        public int EndOffset { get; set; }

        public NewFolding(int startOffset, int endOffset)
        {
            StartOffset = startOffset;
            EndOffset = endOffset;
        }
    }

    /// <summary>The foldings of one document, ordered by start offset.</summary>
    public class FoldingManager
    {
        public TextDocument Document { get; private set; }
        private List<NewFolding> foldings = new List<NewFolding>();

        public FoldingManager(TextDocument document)
        {
            Document = document;
        }

        public IEnumerable<NewFolding> AllFoldings { get { return foldings; } }

        /// <summary>
        /// Takes the new foldings in place of the old ones. With firstErrorOffset 0 or more the text past
        /// it could not be read, so the old foldings that start there are kept and new ones there dropped.
        /// </summary>
        public void UpdateFoldings(IEnumerable<NewFolding> newFoldings, int firstErrorOffset)
        {
            List<NewFolding> list = newFoldings.Where(f => firstErrorOffset < 0 || f.StartOffset < firstErrorOffset).ToList();
            if (firstErrorOffset >= 0)
            {
                list.AddRange(foldings.Where(f => f.StartOffset >= firstErrorOffset));
            }
            foldings = list.OrderBy(f => f.StartOffset).ToList();
        }
    }
}
