/*
 * Base for folding strategies: UpdateFoldings asks the subclass for new foldings and the first
 * error offset, then passes both to the FoldingManager to refresh the editor's folds.
 */
using System.Collections.Generic;
using ICSharpCode.AvalonEdit.Document;
using System.Runtime.CompilerServices;

namespace ICSharpCode.AvalonEdit.Folding
{
	public abstract class AbstractFoldingStrategy
	{
		public abstract IEnumerable<NewFolding> CreateNewFoldings(TextDocument document, out int firstErrorOffset);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateFoldings(FoldingManager manager, TextDocument document)
		{
			int firstErrorOffset;
			IEnumerable<NewFolding> newFoldings = CreateNewFoldings(document, out firstErrorOffset);
			manager.UpdateFoldings(newFoldings, firstErrorOffset);
		}
	}
}
