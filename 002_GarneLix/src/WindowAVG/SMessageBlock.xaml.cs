/*
 * Edits one DSetMsgBlock, which is either the name block or the message block of the window's
 * message settings. It holds a type choice, two image paths, two pairs of x/y values, a width, a
 * height and a dx/dy offset. Loaded copies the values into the controls while isInit is false.
 * Each later handler writes its field, then rebuilds the matching preview part. The part is picked
 * by comparing data by reference against win.ESet.setMessage.nameBlock and msgBlock. The handler
 * then calls reDraw and win.edit. The dx/dy handlers call msg.setPoint(0, 0) instead of rebuilding
 * a block.
 */
using System.Windows;
using System.Windows.Controls;
using GarneLix.Contrl;
using GarneLix.Root;
using GarneLix.window;
using garneLix.DataAvg;
using garneLix.Game;
using garneLix.SelfUI.ctrl;
namespace garneLix.WindowAVG
{
    /// <summary>
    /// SMessageBlock.xaml 的交互逻辑
    /// </summary>
    public partial class SMessageBlock : UserControl
    {
        /// <summary>
        /// Must be the same object held in win.ESet.setMessage, because every handler identifies
        /// the block by reference equality. A copy would match neither block, so only reDraw would
        /// run.
        /// </summary>
        private DSetMessage.DSetMsgBlock data;
        private WSettingAVG win;
        private UMessage msg;
        /// <summary>
        /// Guards the value handlers so the writes in UserControl_Loaded do not copy values back or
        /// call win.edit().
        /// </summary>
        private bool isInit = false;
        public SMessageBlock(DSetMessage.DSetMsgBlock data, WSettingAVG win, UMessage msg)
        {
            InitializeComponent();
            this.data = data;
            this.win = win;
            this.msg = msg;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            isInit = false;
            // type 0 checks r1 and type 1 checks r2. Any other value leaves both unchecked.
            r1.IsChecked = (data.type == 0);
            r2.IsChecked = (data.type == 1);
            ps1.setText(data.path1);
            ps2.setText(data.path2);
            dx.Value = data.dx;
            dy.Value = data.dy;
            x1.Value = data.x1;
            x2.Value = data.x2;
            y1.Value = data.y1;
            y2.Value = data.y2;
            width.Value = data.width;
            height.Value = data.height;
            
            
            isInit = true;
        }

        private void r1_Checked(object sender, RoutedEventArgs e)
        {
            // The enable switch runs before the isInit test, so g1 and g2 follow the radio state
            // even while Loaded is setting it.
            if (r1.IsChecked == true)
            {
                g1.IsEnabled = true;
                g2.IsEnabled = false;
            }
            else
            {
                g1.IsEnabled = false;
                g2.IsEnabled = true;
            }

            if (isInit)
            {
                // Stores 0 when r1 is checked and 1 otherwise. This runs only after loading, so
                // restoring the saved type does not count as an edit.
                data.type = (short)((r1.IsChecked == true) ? 0 : 1);
                win.edit();
            }

            // The preview refresh runs even during loading, because it sits outside the isInit
            // check.
            if (data == win.ESet.setMessage.nameBlock)
            {
                msg.reNameBlock();
            }
            else if (data == win.ESet.setMessage.msgBlock)
            {
                msg.reMsgBlock();
            }
            msg.reDraw();
        }

        private void ps1_onClick(object obj)
        {
            // The second argument is true when path1 is non-empty, and the current path is passed
            // as the fourth argument.
            WResSelect _resSelect = new WResSelect(7, (data.path1 != ""), -1, data.path1);
            _resSelect.Owner = Window.GetWindow(this);
            if (_resSelect.ShowDialog() == true)
            {
                // Strips the workspace resource prefix so a relative path is stored. For example,
                // with WorkPath "C:/w", the selection "C:/w/RES/resources/ui/box.png" becomes
                // "ui/box.png". A selection without the prefix is stored unchanged.
                data.path1 = (_resSelect.SelectItem as string).Replace(RV.WorkPath + "/RES/resources/", "");
                ps1.setText(data.path1);
                win.edit();
            }
            else
            {
                // When the dialog is not confirmed, the path is cleared only if isDel is set;
                // otherwise it is kept. The preview is refreshed in every case.
                if (_resSelect.isDel)
                {
                    data.path1 = "";
                    ps1.setText(data.path1);
                    win.edit();
                }
            }


            if (data == win.ESet.setMessage.nameBlock)
            {
                msg.reNameBlock();
            }
            else if (data == win.ESet.setMessage.msgBlock)
            {
                msg.reMsgBlock();
            }
            msg.reDraw();
        }

        private void ps2_onClick(object obj)
        {
            // Same flow as ps1_onClick, applied to path2.
            WResSelect _resSelect = new WResSelect(7, (data.path2 != ""), -1, data.path2);
            _resSelect.Owner = Window.GetWindow(this);
            if (_resSelect.ShowDialog() == true)
            {
                data.path2 = (_resSelect.SelectItem as string).Replace(RV.WorkPath + "/RES/resources/", "");
                ps2.setText(data.path2);
                win.edit();
            }
            else
            {
                if (_resSelect.isDel)
                {
                    data.path2 = "";
                    ps2.setText(data.path2);
                    win.edit();
                }
            }


            if (data == win.ESet.setMessage.nameBlock)
            {
                msg.reNameBlock();
            }
            else if (data == win.ESet.setMessage.msgBlock)
            {
                msg.reMsgBlock();
            }
            msg.reDraw();
        }

        private void x1_OnValueChanged(iFNumberBox sender)
        {
            if (!isInit) return;
            data.x1 = (int)x1.Value;

            // x1, x2, y1, y2, width and height share this pattern: write the field, rebuild the
            // matching block, redraw, then mark edited.
            if (data == win.ESet.setMessage.nameBlock)
            {
                msg.reNameBlock();
            }
            else if (data == win.ESet.setMessage.msgBlock)
            {
                msg.reMsgBlock();
            }

            msg.reDraw();
            win.edit();
        }

        private void x2_OnValueChanged(iFNumberBox sender)
        {
            if (!isInit) return;
            data.x2 = (int)x2.Value;

            if (data == win.ESet.setMessage.nameBlock)
            {
                msg.reNameBlock();
            }
            else if (data == win.ESet.setMessage.msgBlock)
            {
                msg.reMsgBlock();
            }

            msg.reDraw();
            win.edit();
        }

        private void y1_OnValueChanged(iFNumberBox sender)
        {
            if (!isInit) return;
            data.y1 = (int)y1.Value;

            if (data == win.ESet.setMessage.nameBlock)
            {
                msg.reNameBlock();
            }
            else if (data == win.ESet.setMessage.msgBlock)
            {
                msg.reMsgBlock();
            }

            msg.reDraw();
            win.edit();
        }

        private void y2_OnValueChanged(iFNumberBox sender)
        {
            if (!isInit) return;
            data.y2 = (int)y2.Value;

            if (data == win.ESet.setMessage.nameBlock)
            {
                msg.reNameBlock();
            }
            else if (data == win.ESet.setMessage.msgBlock)
            {
                msg.reMsgBlock();
            }

            msg.reDraw();
            win.edit();
        }

        private void width_OnValueChanged(iFNumberBox sender)
        {
            if (!isInit) return;
            data.width = (int)width.Value;

            if (data == win.ESet.setMessage.nameBlock)
            {
                msg.reNameBlock();
            }
            else if (data == win.ESet.setMessage.msgBlock)
            {
                msg.reMsgBlock();
            }

            msg.reDraw();
            win.edit();
        }

        private void height_OnValueChanged(iFNumberBox sender)
        {
            if (!isInit) return;
            data.height = (int)height.Value;

            if (data == win.ESet.setMessage.nameBlock)
            {
                msg.reNameBlock();
            }
            else if (data == win.ESet.setMessage.msgBlock)
            {
                msg.reMsgBlock();
            }

            msg.reDraw();
            win.edit();
        }

        private void dx_OnValueChanged_1(iFNumberBox sender)
        {
            if (!isInit) return;
            data.dx = (int)dx.Value;

            // The offset handlers do not rebuild a block. They call setPoint(0, 0) and redraw the
            // preview.
            msg.setPoint(0, 0);

            msg.reDraw();
            win.edit();
        }

        private void dy_OnValueChanged(iFNumberBox sender)
        {
            if (!isInit) return;
            data.dy = (int)dy.Value;

            msg.setPoint(0, 0);

            msg.reDraw();
            win.edit();
        }

        /// <summary>
        /// Returns the preview sprite that matches this block: nameBack for the name block,
        /// talkBack for the message block. Returns null when data is neither.
        /// </summary>
        private USprite getSp()
        {
            if (data == win.ESet.setMessage.nameBlock)
            {
                return msg.nameBack;
            }
            else if (data == win.ESet.setMessage.msgBlock)
            {
                return msg.talkBack;
            }

            return null;
        }

    }
}
