/*
 * Hosts the message-box settings page: a list of parts, a sub-editor in setMain for the chosen
 * part, and a live Game.UMessage preview drawn on canvas. init binds to the project's DSetMessage,
 * replaces the preview with a fresh one and restores the last chosen page. Each selection swaps
 * setMain's child for a new sub-editor built over the relevant slice of data and the shared
 * preview. The zoom box picks between fitting the preview to the view and fixed scales, which
 * zoomCanvas applies to canvas and zoomGrid.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using GarneLix.Contrl;
using GarneLix.Root;
using GarneLix.Data;
using GarneLix.window;
using garneLix.DataAvg;
using System.Drawing.Drawing2D;

namespace garneLix.WindowAVG
{
    /// <summary>
    /// SMessage.xaml 的交互逻辑
    /// </summary>
    public partial class SMessage : UserControl
    {
        private WSettingAVG win;
        private DSetMessage data;
        private DSetCG now;
        private bool isInit;
        /// <summary>
        /// Live preview drawn on canvas; init replaces it, and every sub-editor is handed this same
        /// object so its edits can act on the preview.
        /// </summary>
        public Game.UMessage message;
        /// <summary>
        /// 0 fits the preview to the view; 1 to 4 are fixed scales of 1, 0.5, 0.25 and 2, as set in
        /// zoomCanvas.
        /// </summary>
        public int zoomIndex;

        public SMessage()
        {
            InitializeComponent();
            // In this mode the eighth list entry, which opens the buttonMenu editor, is given a
            // different label.
            if (RV.Is1001)
            {
                ListBoxItem item = new ListBoxItem();
                item.Content = "功能按钮";
                list.Items[7] = item;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        #region 数据

        private void EventList_onChange()
        {
            editor();
        }

        private void editor()
        {
            win.edit();
        }

        #endregion

        #region 标签列表

        private int makeID()
        {
            return win.ESet.MakerCGId();
        }

        public void init(WSettingAVG win)
        {
            this.win = win;
            data = win.ESet.setMessage;
            // Here isInit is false until setup ends, the reverse of its use in SCG, so
            // zoom_SelectionChanged ignores changes made while the preview is being rebuilt.
            isInit = false;
            if (message != null)
            {
                // The earlier preview is disposed before a new one is made on the same canvas.
                message.dispose();
                message = null;
            }
            message = new Game.UMessage(canvas, data);
            // Places the preview at the canvas origin and gives it sample name and message text to
            // show.
            message.setPoint(0, 0);
            message.talk(RF.T("消息框预览"), RF.T("这是一段{c=FF0000}消息横向框{/c}预览"));
            // Restores the page chosen last time; oldIndex is static, so the choice is kept across
            // instances of this control. An unchanged index raises no SelectionChanged, so the
            // sub-editor is then rebuilt here on the new preview.
            if (list.SelectedIndex == oldIndex)
                list_SelectionChanged(list, null);
            list.SelectedIndex = oldIndex;
            isInit = true;
            // With isInit now true, this applies the fit layout through zoom_SelectionChanged, but
            // only if the index actually changes from another value.
            zoom.SelectedIndex = 0;
        }

        private void initItem(DSetCG data)
        {
            isInit = true;
            now = data;
            isInit = false;
        }

        static int oldIndex = 0;
        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only one sub-editor is shown at a time, each built fresh over the part of data it
            // edits plus the shared preview.
            setMain.Children.Clear();
            if (list.SelectedIndex == 0)
            {
                setMain.Children.Add(new SMessageAll(data, win, message));
            }
            else if (list.SelectedIndex == 1)
            {
                setMain.Children.Add(new SMessageBlock(data.nameBlock, win, message));
            }
            else if (list.SelectedIndex == 2)
            {
                // The bool is true for the name text and false for the message text below.
                setMain.Children.Add(new SMessageText(data.nameText, win, true, message));
            }
            else if (list.SelectedIndex == 3)
            {
                setMain.Children.Add(new SMessageBlock(data.msgBlock, win, message));
            }
            else if (list.SelectedIndex == 4)
            {
                setMain.Children.Add(new SMessageText(data.msgText, win, false, message));
            }
            else if (list.SelectedIndex == 5)
            {
                setMain.Children.Add(new SMessageButton(data.buttonJump, win, message));
            }
            else if (list.SelectedIndex == 6)
            {
                setMain.Children.Add(new SMessageButton(data.buttonAuto, win, message));
            }
            else if (list.SelectedIndex == 7)
            {
                setMain.Children.Add(new SMessageButton(data.buttonMenu, win, message));
            }
            else if (list.SelectedIndex == 8)
            {
                setMain.Children.Add(new SMessageCursor(data, win, message));
            }
            // Remembered for the next init.
            oldIndex = list.SelectedIndex;
            // The header shows the chosen entry's label.
            name.Text = (list.SelectedItem as ListBoxItem).Content as string;
        }

        private void canvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void canvas_MouseMove(object sender, MouseEventArgs e)
        {

        }

        private void canvas_MouseUp(object sender, MouseButtonEventArgs e)
        {

        }

        private void canvas_KeyDown(object sender, KeyEventArgs e)
        {
        }

        #endregion

        #region 底层方法

        private void zoom_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isInit)
                return;
            zoomIndex = this.zoom.SelectedIndex;
            zoomCanvas();
        }

        public void zoomCanvas()
        {
            // Canvas covers the game width and half its height, e.g. 1280x720 gives 1280x360.
            canvas.Width = RV.NowProject.gameWidth;
            canvas.Height = RV.NowProject.gameHeight / 2;
            if (zoomIndex == 0)
            {
                // Fit mode hides the scroll bars, since updateZoomSize sizes the preview to the
                // view.
                scroll.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
                scroll.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
                updateZoomSize();
            }
            else if (zoomIndex == 1)
            {
                // Fixed scales set zoomGrid to the canvas size times canvas.Scale, e.g. at 0.5 a
                // 1280x720 game gives 640x180, with scroll bars for any overflow.
                scroll.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
                scroll.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                canvas.Scale = 1;
                zoomGrid.Width = RV.NowProject.gameWidth;
                zoomGrid.Height = RV.NowProject.gameHeight / 2;
            }
            else if (zoomIndex == 2)
            {
                scroll.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
                scroll.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                canvas.Scale = 0.5;
                zoomGrid.Width = RV.NowProject.gameWidth / 2;
                zoomGrid.Height = RV.NowProject.gameHeight / 4;
            }
            else if (zoomIndex == 3)
            {
                scroll.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
                scroll.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                canvas.Scale = 0.25;
                zoomGrid.Width = RV.NowProject.gameWidth / 4;
                zoomGrid.Height = RV.NowProject.gameHeight / 8;
            }
            else if (zoomIndex == 4)
            {
                scroll.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
                scroll.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                canvas.Scale = 2;
                zoomGrid.Width = RV.NowProject.gameWidth * 2;
                zoomGrid.Height = RV.NowProject.gameHeight;
            }
        }

        /// <summary>
        /// Fits the preview into the 680x200 scroll area set in XAML. For a game 1280 wide, the
        /// width ratio is 680/1280, about 0.53, so zoomGrid becomes about 680x191 for a 720-high
        /// game; a landscape game whose half height would not fit (4:3, say) takes the ratio of the
        /// height instead.
        /// </summary>
        public void updateZoomSize()
        {
            double W = 680;
            double H = 200;
            double oldScale = 1;
            double scaleW = W / RV.NowProject.gameWidth;
            // scaleH fits the message box height plus 60 into the view height; it is used only for
            // portrait games below.
            double scaleH = H / (message.Height + 60);
            double borderW = W - RV.NowProject.gameWidth * 1 * scaleH;
            borderW /= 2;
            oldScale = System.Math.Min(scaleW, H / (RV.NowProject.gameHeight / 2));
            if (RV.NowProject.gameHeight > RV.NowProject.gameWidth)
            {
                // Portrait games, taller than wide, scale by the message box's height rather than
                // by the canvas half height.
                oldScale = scaleH;
            }
            canvas.Scale = oldScale;
            zoomGrid.Width = RV.NowProject.gameWidth * oldScale;
            zoomGrid.Height = RV.NowProject.gameHeight / 2 * oldScale;
        }

        #endregion
    }
}
