/*
 * Hosts the story editor: a map list, a canvas and the MainEvent control. Choosing a map stores
 * its id in RV.PInfo, makes it nowMap, clears RV.MapCut and passes it to eventList.init.
 * RevokeSave records a snapshot of a story through RF.RevokeSave, and RevokeStory loads one back
 * into nowMap. While RevokeStory runs, the static RevokeStoryIng flag makes any RevokeSave call
 * return without recording. zoomCanvas sizes the canvas from zoomIndex, and index 0 fits it to the
 * scroll view.
 */
using System.Windows;
using System.Windows.Controls;
using garneLix.DataAvg;
using GarneLix.Root;
using GarneLix.Data;

namespace garneLix.ContrlAVG
{
    /// <summary>
    /// MainPlane.xaml 的交互逻辑
    /// </summary>
    public partial class MainPlane : UserControl
    {
        /// <summary>
        /// 0 fits the view, 1 is full size, 2 is half, 3 is a quarter and 4 is double. Any other
        /// value leaves the scale as it was.
        /// </summary>
        public int zoomIndex;
        public DStory nowMap;

        /// <summary>
        /// Static, so it is shared by every MainPlane instance.
        /// </summary>
        public static bool RevokeStoryIng = false;
        public MainPlane()
        {
            InitializeComponent();
        }
        public void init()
        {
            mapList.onSelectMap += new iFMapTreeViewAVG.iFDelegate(MapList_onSelectMap);
            mapList.init();
            canvas.init();
            zoomCanvas();
        }
        /// <summary>
        /// MapList_onSelectMap ignores null, so nowMap and the editor keep their current story.
        /// </summary>
        public void close()
        {
            mapList.close();
            MapList_onSelectMap(null);
        }

        /// <summary>
        /// The flag is set before loading and cleared on both exits, so the list rebuild below
        /// cannot record a new snapshot.
        /// </summary>
        public void RevokeStory()
        {
            if (nowMap == null) return;
            RevokeStoryIng = true;
            // A null result means there is nothing to restore.
            ReadData snapshot = RF.RevokeLoad(nowMap);
            if (snapshot == null)
            {
                RevokeStoryIng = false;
                return;
            }
            DStory data = new DStory(snapshot);
            if (data != null)
            {
                nowMap.Revoke(data);
                eventList.updateListBig(nowMap);
            }
            RevokeStoryIng = false;
        }
        /// <summary>
        /// Marks the project unsaved through RV.isSave and snapshots the given story, or nowMap
        /// when none is passed.
        /// </summary>
        public void RevokeSave(DStory story=null)
        {
            if (RevokeStoryIng) return;
            RV.isSave = false;
            if (story == null)
            {
                story = nowMap;
            }
            RF.RevokeSave(story);
        }
        private void MapList_onSelectMap(DStory map)
        {
            if (map != null)
            {
                RV.PInfo.LAST_MAP_ID = map.id;
                RV.PInfo.Save();
                nowMap = map;
                RV.MapCut.Clear();
                eventList.init(map, true);
            }
        }

        /// <summary>
        /// The fixed levels set zoomGrid to the game size times the scale. For example, level 2
        /// with a 1280-wide game gives a 640-wide grid. Scroll bars are hidden only in fit mode.
        /// </summary>
        public void zoomCanvas()
        {
            canvas.Width = RV.NowProject.gameWidth;
            canvas.Height = RV.NowProject.gameHeight;
            if (zoomIndex == 0)
            {
                scroll.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
                scroll.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
                updateZoomSize();
            }
            else if (zoomIndex == 1)
            {
                scroll.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
                scroll.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                canvas.Scale = 1;
                zoomGrid.Width = RV.NowProject.gameWidth;
                zoomGrid.Height = RV.NowProject.gameHeight;
            }
            else if (zoomIndex == 2)
            {
                scroll.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
                scroll.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                canvas.Scale = 0.5;
                zoomGrid.Width = RV.NowProject.gameWidth / 2;
                zoomGrid.Height = RV.NowProject.gameHeight / 2;
            }
            else if (zoomIndex == 3)
            {
                scroll.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
                scroll.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                canvas.Scale = 0.25;
                zoomGrid.Width = RV.NowProject.gameWidth / 4;
                zoomGrid.Height = RV.NowProject.gameHeight / 4;
            }
            else if (zoomIndex == 4)
            {
                scroll.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
                scroll.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                canvas.Scale = 2;
                zoomGrid.Width = RV.NowProject.gameWidth * 2;
                zoomGrid.Height = RV.NowProject.gameHeight * 2;
            }
        }
        public void updateZoomSize()
        {
            // Returns only when both sizes are zero or less, as before layout. One positive
            // dimension is enough to go on.
            if (scroll.ActualWidth <= 0 && scroll.ActualHeight <= 0) return;
            double viewWidth = scroll.ActualWidth;
            double viewHeight = scroll.ActualHeight;
            double scale = 1;
            double widthScale = viewWidth / RV.NowProject.gameWidth;
            double heightScale = viewHeight / RV.NowProject.gameHeight;
            // Side margin if fitted to height. With a 1000 by 500 view and a 1280 by 720 game, heightScale
            // is about 0.694, the fitted width about 889, the margin about 55, so height decides;
            // a negative margin means width must decide instead.
            double margin = (viewWidth - RV.NowProject.gameWidth * 1d * heightScale) / 2;
            if (margin < 0)
            {
                scale = widthScale;
            }
            else
            {
                scale = heightScale;
            }
            // Keeps the scale positive when the view collapses. With zero width and a positive
            // height, the margin is negative, widthScale is 0, and the scale becomes 0.01.
            if (scale <= 0) scale = 0.01;

            canvas.Scale = scale;
            zoomGrid.Width = RV.NowProject.gameWidth * scale;
            zoomGrid.Height = RV.NowProject.gameHeight * scale;
        }

        /// <summary>
        /// Refits only in fit mode. Fixed zoom levels keep their size when the control is resized.
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (zoomIndex != 0) return;
            updateZoomSize();
        }
    }
}
