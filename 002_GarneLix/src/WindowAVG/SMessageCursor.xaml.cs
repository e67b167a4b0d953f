/*
 * Edits the cursor settings of the shared DSetMessage: image, x and y offset, direction and speed.
 * UserControl_Loaded copies the stored values into the controls with isInit false so the handlers
 * skip them, then sets it true so later changes write back into data and call win.edit. Image and
 * position changes also act on the shared preview.
 */
using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.Root;
using garneLix.DataAvg;
using GarneLix.window;
using System;
using System.Windows;
using System.Windows.Controls;

namespace garneLix.WindowAVG
{
    /// <summary>
    /// SMessageCursor.xaml 的交互逻辑
    /// </summary>
    public partial class SMessageCursor : UserControl
    {
        private DSetMessage data;
        private WSettingAVG win;
        /// <summary>
        /// Preview shared with SMessage; image and position changes here are applied to it.
        /// </summary>
        private Game.UMessage msg;
        private bool isInit;

        public SMessageCursor(DSetMessage data, WSettingAVG win, Game.UMessage msg)
        {
            isInit = false;
            InitializeComponent();
            this.data = data;
            this.win = win;
            this.msg = msg;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            isInit = false;
            ps1.setText(data.cursorPath);
            x.Value = data.cursorX;
            y.Value = data.cursorY;
            dir.SelectedIndex = data.cursorDir;
            speed.Value = data.cursorSpeed;
            // True means ready here: from now on each control change is written into data.
            isInit = true;
        }

        private void ps1_onClick(object obj)
        {
            WResSelect win = new WResSelect(7, data.cursorPath != "", -1, data.cursorPath);
            win.Owner = Window.GetWindow(this);
            if (win.ShowDialog() == true)
            {
                // Stored relative to the res folder by stripping the WorkPath + "res/" prefix.
                data.cursorPath = (win.SelectItem as string).Replace(RV.WorkPath + "res/", "");
                ps1.setText(data.cursorPath);
                this.win.edit();
            }
            else
            {
                if (win.isDel)
                {
                    data.cursorPath = "";
                    ps1.setText(data.cursorPath);
                    this.win.edit();
                }
            }
            // Runs after either dialog outcome, including a plain cancel.
            msg.rePos();
        }

        private void x_OnValueChanged(iFNumberBox sender)
        {
            if (!isInit)
                return;
            data.cursorX = (int)x.Value;
            // The preview is set to the origin again after the offset changes; direction and speed
            // changes below do not touch the preview.
            msg.setPoint(0, 0);
            win.edit();
        }

        private void y_OnValueChanged(iFNumberBox sender)
        {
            if (!isInit)
                return;
            data.cursorY = (int)y.Value;
            msg.setPoint(0, 0);
            win.edit();
        }

        private void dir_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isInit)
                return;
            // The combo box index is stored as the direction value, cast to short.
            data.cursorDir = (short)dir.SelectedIndex;
            win.edit();
        }

        private void speed_OnValueChanged(iFNumberBox sender)
        {
            if (!isInit)
                return;
            // The box's value is truncated to an int.
            data.cursorSpeed = (int)speed.Value;
            win.edit();
        }
    }
}
