/*
 * Finds matching brace pairs in editor text with a stack and turns each pair that spans more than
 * one line into a folding region, sorted by start offset. The TextDocument override, called
 * through AbstractFoldingStrategy.UpdateFoldings, delegates to the ITextSource overload and
 * reports no error offset.
 */
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Folding;
using System;
using System.Collections.Generic;
using System.Windows.Documents;
using System.Runtime.CompilerServices;

namespace GarneLix
{
    public class BraceFoldingStrategy : AbstractFoldingStrategy
    {
        public char OpeningBrace { get; set; }
        public char ClosingBrace { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BraceFoldingStrategy()
        {
            OpeningBrace = '{';
            ClosingBrace = '}';
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override IEnumerable<NewFolding> CreateNewFoldings(TextDocument document, out int firstErrorOffset)
        {
            firstErrorOffset = -1;
            return CreateNewFoldings(document);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<NewFolding> CreateNewFoldings(ITextSource document)
        {
            List<NewFolding> newFoldings = new List<NewFolding>();

            Stack<int> startOffsets = new Stack<int>();
            int lastNewLineOffset = 0;
            char openingBrace = this.OpeningBrace;
            char closingBrace = this.ClosingBrace;
            for (int i = 0; i < document.TextLength; i++)
            {
                char c = document.GetCharAt(i);
                // Each closing brace pops the nearest open one. An unmatched closing brace is
                // ignored, and unmatched openings never fold.
                if (c == openingBrace)
                {
                    startOffsets.Push(i);
                }
                else if (c == closingBrace && startOffsets.Count > 0)
                {
                    int startOffset = startOffsets.Pop();
                    // don't fold if opening and closing brace are on the same line
                    if (startOffset < lastNewLineOffset)
                    {
                        newFoldings.Add(new NewFolding(startOffset, i + 1));
                    }
                }
                else if (c == '\n' || c == '\r')
                {
                    lastNewLineOffset = i + 1;
                }
            }
            // Pairs are added in closing order, inner before outer, so sorting puts outer regions
            // first.
            newFoldings.Sort((a, b) => a.StartOffset.CompareTo(b.StartOffset));
            return newFoldings;
        }
    }
}
