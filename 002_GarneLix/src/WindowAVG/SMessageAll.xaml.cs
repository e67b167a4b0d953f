/*
 * Edits the shared message-window settings in a DSetMessage: the dx offset, the three Y positions
 * and the two spacing values. On load the number boxes are filled from data while isInit is false,
 * so their change handlers ignore these programmatic writes. After that, each handler writes one
 * box back into its field and calls win.edit(). Only the two spacing handlers also copy the value
 * into the msg preview and redraw it; the position handlers leave the preview alone.
 */
using System.Windows;
using System.Windows.Controls;
using GarneLix.Contrl;
using garneLix.DataAvg;
using garneLix.Game;
using garneLix.SelfUI.ctrl;
namespace garneLix.WindowAVG
{
    /// <summary>
    /// SMessageAll.xaml 的交互逻辑
    /// </summary>
    public partial class SMessageAll : UserControl
    {
        private DSetMessage data;
        private WSettingAVG win;
        private UMessage msg;
        /// <summary>
        /// Stays false while UserControl_Loaded fills the boxes, so setting Value there does not
        /// write back into data or mark the settings as edited.
        /// </summary>
        private bool isInit = false;
        public SMessageAll(DSetMessage data, WSettingAVG win, UMessage msg)
        {
            InitializeComponent();
            this.data = data;
            this.win = win;
            this.msg = msg;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Reset before filling, because Loaded can fire again when the control is re-attached.
            isInit = false;
            dx.Value = data.dx;
            dty.Value = data.topY;
            dcy.Value = data.centerY;
            dby.Value = data.bottomY;
            // The spacing fields are double and the boxes hold decimal, so values are cast each
            // way; the position fields are ints cast the same way.
            sH.Value = (decimal)data.spacingH;
            sV.Value = (decimal)data.spacingV;
            isInit = true;
        }

        private void dx_OnValueChanged(iFNumberBox sender)
        {
            if (!isInit) return;
            data.dx = (int)dx.Value;

            win.edit();
        }

        private void dby_OnValueChanged(iFNumberBox sender)
        {
            if (!isInit) return;
            data.bottomY = (int)dby.Value;

            win.edit();
        }

        private void dcy_OnValueChanged(iFNumberBox sender)
        {
            if (!isInit) return;
            data.centerY = (int)dcy.Value;

            win.edit();
        }

        private void dty_OnValueChanged(iFNumberBox sender)
        {
            if (!isInit) return;
            data.topY = (int)dty.Value;

            win.edit();
        }

        private void sH_OnValueChanged(iFNumberBox sender)
        {
            if (!isInit) return;
            data.spacingH = (double)sH.Value;
            // The preview keeps its own copy of the spacing, so it must be assigned before reDraw
            // for the change to show.
            msg.spacingH = data.spacingH;
            msg.reDraw();
            win.edit();
        }

        private void sV_OnValueChanged(iFNumberBox sender)
        {
            if (!isInit) return;
            data.spacingV = (double)sV.Value;
            msg.spacingV = data.spacingV;
            msg.reDraw();
            win.edit();
        }

    }
}
