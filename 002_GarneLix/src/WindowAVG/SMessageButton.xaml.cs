/*
 * Edits one message-box button's settings in a WPF panel. On load it copies the bound
 * DSetMsgButton into the controls. After that, each handler writes its value straight back into
 * that same object, rebuilds the matching button on the UMessage preview, calls msg.setPoint(0, 0)
 * and reports the change through win.edit(). The object is shared by reference with the settings
 * window, so edits land in win.ESet without a separate copy step. Which preview button gets
 * rebuilt is chosen by comparing data against buttonJump, buttonAuto and buttonMenu in
 * win.ESet.setMessage, and isInit stops events raised while Loaded fills the controls from writing
 * back.
 */
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using System.Windows.Input;

using garneLix.Game;
using garneLix.DataAvg;

namespace garneLix.WindowAVG
{
    public partial class SMessageButton : UserControl
    {
       
        /// <summary>
        /// Settings object edited in place; it is also the key used to pick which preview button to
        /// rebuild.
        /// </summary>
        DSetMessage.DSetMsgButton data;
        WSettingAVG win;
        UMessage msg;

        /// <summary>
        /// False while Loaded copies data into the controls, because setting Text and Value raises
        /// change events. The handlers that check it return early, so half-filled controls don't
        /// overwrite data or mark the window edited.
        /// </summary>
        bool isInit = false;

        public SMessageButton(DSetMessage.DSetMsgButton data, WSettingAVG win, UMessage msg)
        {
            InitializeComponent();

            this.data = data;
            this.win = win;
            this.msg = msg;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            isInit = false;

            vis.IsChecked = data.isVisible;
            ps1.setText(data.path1);
            ps2.setText(data.path2);
            buttonText.Text = data.text;
            size.Value = data.textSize;
            // DColor channels are cast to byte for FromArgb, which takes alpha first; the colour
            // picker below builds the DColor back in R, G, B, A order.
            color.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb((byte)data.textColor.A, (byte)data.textColor.R, (byte)data.textColor.G, (byte)data.textColor.B));
            dx.Value = data.tx;
            dy.Value = data.ty;
            x.Value = data.x;
            y.Value = data.y;

            isInit = true;
        }

        private void ps1_onClick(dynamic obj)
        {
            // Opens the resource picker on the current path, with the boolean telling it whether a
            // picture is already set. On OK the chosen path is stored; on cancel, only the
            // dialog's clear flag empties the path, and otherwise data is left as is.
            GarneLix.window.WResSelect select = new GarneLix.window.WResSelect(7, data.path1 != "", -1, data.path1);
            select.Owner = Window.GetWindow(this);
            if ((bool)select.ShowDialog())
            {
                // Stores the path relative to the project's picture folder: with WorkPath "P",
                // "P/Resource/Picture/ui/skip.png" becomes "ui/skip.png". A path outside that
                // folder is kept whole.
                data.path1 = (select.SelectItem as string).Replace(GarneLix.Root.RV.WorkPath + "/Resource/Picture/", "");
                ps1.setText(data.path1);
                win.edit();
            }
            else
            {
                //按下清除按钮
                if (select.isDel)
                {
                    data.path1 = "";
                    ps1.setText(data.path1);
                    win.edit();
                }
            }

            // An equality test against the three button settings in win.ESet picks the one preview
            // button to rebuild; if none match, only the point reset and redraw run. The preview
            // is refreshed even when the dialog was cancelled without clearing.
            if (data == win.ESet.setMessage.buttonJump)
                msg.reButtonJump();
            else if (data == win.ESet.setMessage.buttonAuto)
                msg.reButtonAuto();
            else if (data == win.ESet.setMessage.buttonMenu)
                msg.reButtonMenu();
            msg.setPoint(0, 0);
            msg.reDraw();
        }

        private void ps2_onClick(dynamic obj)
        {
            // Same flow as ps1_onClick, but for the second picture path.
            GarneLix.window.WResSelect select = new GarneLix.window.WResSelect(7, data.path2 != "", -1, data.path2);
            select.Owner = Window.GetWindow(this);
            if ((bool)select.ShowDialog())
            {
                data.path2 = (select.SelectItem as string).Replace(GarneLix.Root.RV.WorkPath + "/Resource/Picture/", "");
                ps2.setText(data.path2);
                win.edit();
            }
            else
            {
                //按下清除按钮
                if (select.isDel)
                {
                    data.path2 = "";
                    ps2.setText(data.path2);
                    win.edit();
                }
            }

            if (data == win.ESet.setMessage.buttonJump)
                msg.reButtonJump();
            else if (data == win.ESet.setMessage.buttonAuto)
                msg.reButtonAuto();
            else if (data == win.ESet.setMessage.buttonMenu)
                msg.reButtonMenu();
            msg.setPoint(0, 0);
            msg.reDraw();
        }

        private void vis_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is nullable, so comparing with true maps an indeterminate state to hidden.
            data.isVisible = vis.IsChecked == true;

            if (data == win.ESet.setMessage.buttonJump)
                msg.reButtonJump();
            else if (data == win.ESet.setMessage.buttonAuto)
                msg.reButtonAuto();
            else if (data == win.ESet.setMessage.buttonMenu)
                msg.reButtonMenu();
            msg.setPoint(0, 0);
            msg.reDraw();
            win.edit();
        }

        private void buttonText_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!isInit)
                return;

            // Unlike the picture and visibility handlers, no reDraw follows the rebuild here or in
            // the size, colour and offset handlers.
            data.text = buttonText.Text;

            if (data == win.ESet.setMessage.buttonJump)
                msg.reButtonJump();
            else if (data == win.ESet.setMessage.buttonAuto)
                msg.reButtonAuto();
            else if (data == win.ESet.setMessage.buttonMenu)
                msg.reButtonMenu();
            msg.setPoint(0, 0);
            win.edit();
        }

        private void size_OnValueChanged(GarneLix.Contrl.iFNumberBox sender)
        {
            if (!isInit)
                return;

            data.textSize = (short)size.Value;

            if (data == win.ESet.setMessage.buttonJump)
                msg.reButtonJump();
            else if (data == win.ESet.setMessage.buttonAuto)
                msg.reButtonAuto();
            else if (data == win.ESet.setMessage.buttonMenu)
                msg.reButtonMenu();
            msg.setPoint(0, 0);
            win.edit();
        }

        private void color_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The picker starts from the swatch's current colour, so the swatch must hold a
            // SolidColorBrush, as Loaded sets it.
            GarneLix.window.WColor inpColor = new GarneLix.window.WColor((color.Background as SolidColorBrush).Color);
            inpColor.Owner = Window.GetWindow(this);
            //显示本窗口
            if ((bool)inpColor.ShowDialog())
            {
                // Only an accepted dialog changes the swatch and data; cancelling leaves both
                // untouched and skips the preview update.
                color.Background = inpColor.sColor;
                System.Windows.Media.Color colorData = (color.Background as SolidColorBrush).Color;
                data.textColor = new DColor(colorData.R, colorData.G, colorData.B, colorData.A);

                if (data == win.ESet.setMessage.buttonJump)
                    msg.reButtonJump();
                else if (data == win.ESet.setMessage.buttonAuto)
                    msg.reButtonAuto();
                else if (data == win.ESet.setMessage.buttonMenu)
                    msg.reButtonMenu();
                msg.setPoint(0, 0);
                win.edit();
            }
        }

        private void dx_OnValueChanged(GarneLix.Contrl.iFNumberBox sender)
        {
            if (!isInit)
                return;

            data.tx = (int)dx.Value;

            if (data == win.ESet.setMessage.buttonJump)
                msg.reButtonJump();
            else if (data == win.ESet.setMessage.buttonAuto)
                msg.reButtonAuto();
            else if (data == win.ESet.setMessage.buttonMenu)
                msg.reButtonMenu();
            msg.setPoint(0, 0);
            win.edit();
        }

        private void dy_OnValueChanged(GarneLix.Contrl.iFNumberBox sender)
        {
            if (!isInit)
                return;

            data.ty = (int)dy.Value;

            if (data == win.ESet.setMessage.buttonJump)
                msg.reButtonJump();
            else if (data == win.ESet.setMessage.buttonAuto)
                msg.reButtonAuto();
            else if (data == win.ESet.setMessage.buttonMenu)
                msg.reButtonMenu();
            msg.setPoint(0, 0);
            win.edit();
        }

        private void x_OnValueChanged(GarneLix.Contrl.iFNumberBox sender)
        {
            if (!isInit)
                return;

            // Position changes skip the button rebuild and only reset the preview point before
            // marking the window edited.
            data.x = (int)x.Value;
            msg.setPoint(0, 0);
            win.edit();
        }

        private void y_OnValueChanged(GarneLix.Contrl.iFNumberBox sender)
        {
            if (!isInit)
                return;

            data.y = (int)y.Value;
            msg.setPoint(0, 0);
            win.edit();
        }
    }
}
