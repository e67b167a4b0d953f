/*
 * Checks DMap's cell painting and undo. SetBlocks fills a rectangle on one layer with a block id,
 * RevokeSave marks an undo point, and Revoke rolls back to the last mark, returning false when
 * none is left. The at helper reads a cell as a nullable id, so an empty cell reads as null.
 */
using GarneLix.Data;
using Xunit;

namespace GarneLix.Tests
{
    /// <summary>The map the RPG/ARPG map plane edits (GarneLix.Data.DMap): painting cells and undoing.</summary>
    public class EditorMapTests
    {
        private static short? at(DMap map, int level, int x, int y)
        {
            DBlock b = map.blocks[level, x, y];
            return b == null ? (short?)null : b.id;
        }

        [Fact]
        public void PaintedCellsAndRectanglesUndoOneStrokeAtATime()
        {
            // As iFMapPlane does it: RevokeSave on mouse down, then the cells, RevokeMap undoes.
            DMap map = new DMap(4, 3);
            map.RevokeSave();
            map.SetBlocks(1, 0, 0, 0, 0, 5);
            map.SetBlocks(1, 1, 0, 1, 0, 5);
            // The second mark starts a new stroke, so the first Revoke takes away only the 7s and
            // keeps both cells of 5.
            map.RevokeSave();
            map.SetBlocks(1, 3, 2, 2, 1, 7);   // corners given bottom-right first
            Assert.Equal((short)7, at(map, 1, 2, 1));
            Assert.Equal((short)7, at(map, 1, 3, 2));
            Assert.Null(at(map, 0, 3, 2));

            Assert.True(map.Revoke());
            Assert.Null(at(map, 1, 2, 1));
            Assert.Equal((short)5, at(map, 1, 1, 0));
            Assert.True(map.Revoke());
            Assert.Null(at(map, 1, 0, 0));
            Assert.False(map.Revoke());
        }

        [Fact]
        public void EraserClearsOnlyItsLayerAndCellsOutsideTheMapAreLeftOut()
        {
            DMap map = new DMap(3, 2);
            // The rectangle from (-2,-1) to (5,5) reaches past a 3x2 map; it paints the cells
            // inside without throwing.
            map.SetBlocks(0, -2, -1, 5, 5, 3);
            map.SetBlocks(2, 0, 0, 2, 1, 4);
            // Id -1 erases: on layer 2, cells (1,0) and (1,1) become null, while (2,1) keeps 4 and
            // layer 0 is untouched.
            map.SetBlocks(2, 1, 0, 1, 1, -1);
            Assert.Equal((short)3, at(map, 0, 2, 1));
            Assert.Equal((short)3, at(map, 0, 1, 0));
            Assert.Null(at(map, 2, 1, 1));
            Assert.Equal((short)4, at(map, 2, 2, 1));
        }
    }
}
