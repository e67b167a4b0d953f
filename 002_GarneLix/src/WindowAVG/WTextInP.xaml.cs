/*
 * Previews a message of newSection squares on a canvas sized to the game, using the AVG message
 * settings and a fixed speaker name.
 */
using GarneLix.window;
using garneLix.Game;
using System.Windows;

namespace garneLix.WindowAVG
{
    using Root = GarneLix.Root;
    /// <summary>
    /// WTextInP.xaml 的交互逻辑
    /// </summary>
    public partial class WTextInP : WToolsBase
    {
        int newLine;
        int newSection;
        /// <summary>
        /// Created in WToolsBase_Loaded, so it is null before the window loads.
        /// </summary>
        public garneLix.Game.UMessage message;
        public WTextInP(int nL, int nS)
        {
            InitializeComponent();
            newLine = nL;
            newSection = nS;
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            canvas.Width = Root.RV.NowProject.gameWidth;
            canvas.Height = Root.RV.NowProject.gameHeight;

            string text = "";
            for (int i = 0; i < newSection; i++)
            {
                // A break goes before every newLine-th square: newLine 3 and newSection 7 give
                // "■■■\n■■■\n■", and newLine 0 gives a single line.
                if (newLine>0&&i!=0&&(i%newLine==0))
                {
                    text += "\n";
                }
                text += "■";
            }

            message = new UMessage(canvas, Root.RV.NowSettingAVG.setMessage);
            message.setPoint(0, 0);
            message.talk("三上悠亚", text);
        }
    }
}
