using GarneLix.Data;
using GarneLix.Root;
using System.Windows.Controls;

namespace GarneLix.Contrl
{
    /// <summary>
    /// The editing plane of a turn-based (RPG) project: the project's blocks on the left, the
    /// map plane beside them. The map lives in memory only, one screen of the game in size.
    /// </summary>
    public class iFMainPlane : UserControl
    {
        public iFMapPlane mapPlane = new iFMapPlane();
        private ListBox blockList = new ListBox { Width = 160 };

        public iFMainPlane()
        {
            // The chosen block is the one the pen paints.
            blockList.SelectionChanged += (s, e) =>
            {
                if (blockList.SelectedIndex >= 0) mapPlane.PenBlock = RV.NowRes.blocks[blockList.SelectedIndex].id;
            };
            DockPanel.SetDock(blockList, Dock.Left);
            DockPanel dock = new DockPanel();
            dock.Children.Add(blockList);
            dock.Children.Add(mapPlane);
            Content = dock;
        }

        public void init()
        {
            foreach (DResBaseBlock b in RV.NowRes.blocks)
            {
                blockList.Items.Add(b.name);
            }
            blockList.SelectedIndex = 0;
            mapPlane.init(new DMap(RV.NowProject.gameWidth / DBlock.Size, RV.NowProject.gameHeight / DBlock.Size));
        }

        public void close()
        {
            blockList.Items.Clear();
            mapPlane.close();
        }
    }
}
