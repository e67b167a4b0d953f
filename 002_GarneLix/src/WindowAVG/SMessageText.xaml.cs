/*
 * Edits one text style of the message box in a WPF panel, with isName choosing which controls are
 * shown. Loaded hides the controls that don't apply and copies the DSetMsgText fields into the
 * rest. Each handler then writes its value back into that shared object, refreshes the UMessage
 * preview with reDraw and calls win.edit(). Offset and size changes also call msg.setPoint(0, 0)
 * before redrawing, and isInit blocks change events raised during the initial fill.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;

using garneLix.Game;
using garneLix.DataAvg;

namespace garneLix.WindowAVG
{
    public partial class SMessageText : UserControl
    {

        DSetMessage.DSetMsgText data;
        WSettingAVG win;
        UMessage msg;

        bool isInit = false;
        /// <summary>
        /// Set at construction: true hides the size display, false hides t1 and the text-type
        /// selector, so type is only editable when isName is true.
        /// </summary>
        bool isName = false;

        public SMessageText(DSetMessage.DSetMsgText data, WSettingAVG win,bool isName, UMessage msg)
        {
            InitializeComponent();
            this.data = data;
            this.win = win;
            this.isName = isName;
            this.msg = msg;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (isName)
            {
                showSize.Visibility = Visibility.Collapsed;
            }
            else
            {
                t1.Visibility = Visibility.Collapsed;
                textType.Visibility = Visibility.Collapsed;
            }

            // Cleared before filling because assigning Value or SelectedIndex raises the change
            // handlers. Without it they would write the same values back and mark the window
            // edited.
            isInit = false;
     
            size.Value = data.textSize;
            color.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb((byte)data.textColor.A, (byte)data.textColor.R, (byte)data.textColor.G, (byte)data.textColor.B));
            // effect and type are stored as list positions, so their values must match the order
            // of the combo box items.
            textStyle.SelectedIndex = data.effect;
            ecolor.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb((byte)data.effectColor.A, (byte)data.effectColor.R, (byte)data.effectColor.G, (byte)data.effectColor.B));
            textType.SelectedIndex = data.type;
            x.Value = data.dx;
            y.Value = data.dy;
            width.Value = data.width;
            height.Value = data.height;

            isInit = true;
        }
  
        private void size_OnValueChanged(GarneLix.Contrl.iFNumberBox sender)
        {
            if (!isInit)
                return;

            data.textSize = (short)size.Value;

            msg.reDraw();
            win.edit();
        }

        private void color_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The colour dialogs don't check isInit since they only run on a mouse press;
            // cancelling changes nothing.
            GarneLix.window.WColor inpColor = new GarneLix.window.WColor((color.Background as SolidColorBrush).Color);
            inpColor.Owner = Window.GetWindow(this);
            //显示本窗口
            if ((bool)inpColor.ShowDialog())
            {
                color.Background = inpColor.sColor;
                System.Windows.Media.Color colorData = (color.Background as SolidColorBrush).Color;
                // DColor takes R, G, B, A, the reverse of the alpha-first FromArgb order used in
                // Loaded.
                data.textColor = new DColor(colorData.R, colorData.G, colorData.B, colorData.A);
 
                msg.reDraw();
                win.edit();
            }
        }

        private void textStyle_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isInit)
                return;

            // SelectedIndex is -1 when nothing is selected, and that value is stored as is.
            data.effect = (short)textStyle.SelectedIndex;

            msg.reDraw();
            win.edit();
        }

        private void ecolor_MouseDown(object sender, MouseButtonEventArgs e)
        {
            GarneLix.window.WColor inpColor = new GarneLix.window.WColor((ecolor.Background as SolidColorBrush).Color);
            inpColor.Owner = Window.GetWindow(this);
            //显示本窗口
            if ((bool)inpColor.ShowDialog())
            {
                ecolor.Background = inpColor.sColor;
                System.Windows.Media.Color colorData = (ecolor.Background as SolidColorBrush).Color;
                data.effectColor = new DColor(colorData.R, colorData.G, colorData.B, colorData.A);
 
                msg.reDraw();
                win.edit();
            }
        }

        private void textType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isInit)
                return;

            data.type = (short)textType.SelectedIndex;

            msg.reDraw();
            win.edit();
        }

        private void x_OnValueChanged(GarneLix.Contrl.iFNumberBox sender)
        {
            if (!isInit)
                return;

            // The offset and size handlers reset the preview point before redrawing, unlike the
            // text size, colour and style handlers, which only redraw.
            data.dx = (int)x.Value;
            msg.setPoint(0, 0);
            msg.reDraw();
            win.edit();
        }

        private void y_OnValueChanged(GarneLix.Contrl.iFNumberBox sender)
        {
            if (!isInit)
                return;

            data.dy = (int)y.Value;
            msg.setPoint(0, 0);
            msg.reDraw();
            win.edit();
        }

        private void width_OnValueChanged(GarneLix.Contrl.iFNumberBox sender)
        {
            if (!isInit)
                return;

            data.width = (int)width.Value;
            msg.setPoint(0, 0);
            msg.reDraw();
            win.edit();
        }

        private void height_OnValueChanged(GarneLix.Contrl.iFNumberBox sender)
        {
            if (!isInit)
                return;

            data.height = (int)height.Value;
            msg.setPoint(0, 0);
            msg.reDraw();
            win.edit();
        }
    }
}
