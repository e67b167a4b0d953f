/*
 * Edits project settings. WToolsBase_Loaded stores in nowData what Root.RP.Copy returns for
 * Root.RV.PInfo and fills the offset boxes and the check box from it. alns writes the controls
 * back into nowData, makes it Root.RV.PInfo and calls Save.
 */
using GarneLix.window;
using garneLix.pinfo;
using System.Windows;

namespace garneLix.WindowAVG
{
    using Root = GarneLix.Root;
    /// <summary>
    /// WProjectSet.xaml 的交互逻辑
    /// </summary>
    public partial class WProjectSet : WToolsBase
    {
        public PMain nowData;

        /// <summary>
        /// False until WToolsBase_Loaded has filled every control, then true.
        /// </summary>
        public bool isInit;

        public WProjectSet()
        {
            InitializeComponent();
            isInit = false;
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            nowData = Root.RP.Copy(Root.RV.PInfo);
            isInit = false;
            helf1_dx.Value = nowData.leftHalf.dx;
            helf1_dy.Value = nowData.leftHalf.dy;
            helf2_dx.Value = nowData.centerHalf.dx;
            helf2_dy.Value = nowData.centerHalf.dy;
            helf3_dx.Value = nowData.rightHalf.dx;
            helf3_dy.Value = nowData.rightHalf.dy;
            isupdate.IsChecked = nowData.isUpdateScript;
            isInit = true;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Applies and saves before closing; the other close button leaves any unapplied
            // control edits unsaved.
            alns();
            Close();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void aln_Click(object sender, RoutedEventArgs e)
        {
            alns();
            // Disabled after applying; edit() turns it back on.
            aln.IsEnabled = false;
        }

        public void alns()
        {
            // The int casts drop any fraction in the box values.
            nowData.leftHalf.dx = (int)helf1_dx.Value;
            nowData.leftHalf.dy = (int)helf1_dy.Value;
            nowData.centerHalf.dx = (int)helf2_dx.Value;
            nowData.centerHalf.dy = (int)helf2_dy.Value;
            nowData.rightHalf.dx = (int)helf3_dx.Value;
            nowData.rightHalf.dy = (int)helf3_dy.Value;
            nowData.isUpdateScript = isupdate.IsChecked == true;
            Root.RV.PInfo = nowData;
            Root.RV.PInfo.Save();
        }

        public void edit()
        {
            aln.IsEnabled = true;
        }
    }
}
