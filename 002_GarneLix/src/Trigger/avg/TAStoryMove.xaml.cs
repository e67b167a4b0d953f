/*
 * Edits a story-move event (code 222) whose target is given either directly or through a variable.
 * args[0] is "false" for a direct story id and "true" for a value id, and args[1] holds that id.
 * init sets the radio button and the story or value picker from these. The r1 and r2 handlers
 * enable one picker group. OK encodes the choice back, and Cancel sets data to null.
 */
using GarneLix;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.Trigger.avg;
using GarneLix.window;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Trigger.avg
{
    /// <summary>
    /// TAStoryMove.xaml 的交互逻辑
    /// </summary>
    public partial class TAStoryMove : WToolsBase
    {
        public DEvent data;
        DMapBase map;
        public TAStoryMove(DMapBase map, DEvent data = null)
        {
            InitializeComponent();
            this.map = map;
            if (data == null)
            {
                // The default event takes the id of the project's first story, so
                // RV.NowProject.storys must hold at least one entry when no event is passed.
                this.data = new DEvent();
                this.data.code = 222;
                //0-false 直接值 true通过变量;1-保存的值 / 值id
                this.data.args = new string[] { "false", RV.NowProject.storys[0].id + "", "", };
            }
            else
            {
                this.data = data.copy();
            }
            v1.listType = 1;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            init();
        }

        void init()
        {
            // An args[0] other than "false" or "true" leaves both pickers and radio buttons as the
            // XAML defines them.
            if (data.args[0] == "false")
            {
                l1.init(new DMapSelect(int.Parse(data.args[1]), 0, 0));
                r1.IsChecked = true;
            }
            else if (data.args[0] == "true")
            {
                l1.init(new DMapSelect());
                r2.IsChecked = true;
                v1.init(RF.FindValue(int.Parse(data.args[1])));
            }
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        //触发器保存
        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // args[0] is written before validation. If variable mode has no value, it already
            // reads "true" while the dialog stays open.
            data.args[0] = r1.IsChecked == true ? "false" : "true";
            if (data.args[0] == "false")
            {
                var story = l1.tag as DMapSelect;
                data.args[1] = story.id + "";
            }
            else if (data.args[0] == "true")
            {
                if (v1.tag == null)
                {
                    RF.ShowTalks(RF.T("请选择值"));
                    return;
                }
                data.args[1] = (v1.tag as DValue).id + "";
            }
            DialogResult = true;
        }

        private void r1_Checked(object sender, RoutedEventArgs e)
        {
            // The null checks cover a Checked event raised before l1 and g1 are assigned, as can
            // happen while InitializeComponent is still building the controls.
            if (l1 != null && g1 != null)
            {
                l1.IsEnabled = true;
                g1.IsEnabled = false;
            }
        }

        private void r2_Checked(object sender, RoutedEventArgs e)
        {
            // This is the same guard as r1_Checked, with the enabled states swapped so only the
            // value group g1 is usable.
            if (l1 != null && g1 != null)
            {
                l1.IsEnabled = false;
                g1.IsEnabled = true;
            }
        }
    }
}
