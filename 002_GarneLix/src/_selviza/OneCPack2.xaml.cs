/*
 * A WPF control that lets the user pick tags for a package, using the tag groups held in the
 * shared win.tag list. On load, if that list is empty, a background worker fetches the groups
 * first and the UI is built when it finishes; otherwise the UI is built at once. Building marks
 * the package's existing tags as selected, adds one radio button per group and shows the selection
 * as removable chips. Checkbox clicks and chip closes both edit selectedTags and then redraw the
 * chips, and doPage checks the selection before writing it back to the package and saving.
 */
using GarneLix;
using GarneLix.Data;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace garneLix._selviza
{
    using Root = GarneLix.Root;
    /// <summary>
    /// OneCPack2.xaml 的交互逻辑
    /// </summary>
    public partial class OneCPack2 : UserControl
    {
        /// <summary>
        /// Holds the same tag instances as win.tag, so lookups, Remove and equality checks here
        /// work by reference.
        /// </summary>
        private List<OneDTag.OneDTagMin> selectedTags;

        private OneWPackMain win;
        private OneDPack data;
        /// <summary>
        /// Set by initTags to the id of the first group; stays -1 until then, and doPage needs at
        /// least one selected tag whose fid equals it.
        /// </summary>
        private int baseID = -1;

        public OneCPack2(OneWPackMain main, OneDPack data)
        {
            InitializeComponent();
            selectedTags = new List<OneDTag.OneDTagMin>();
            win = main;
            this.data = data;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // win.tag belongs to the owning window, so the groups are fetched only while it is
            // still empty.
            if (win.tag.Count <= 0)
            {
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += Work_DoWork;
                worker.RunWorkerCompleted += Work_RunWorkerCompleted;
                worker.RunWorkerAsync();
                load.Visibility = Visibility.Visible;
            }
            else
            {
                main.Visibility = Visibility.Visible;
                checkTagData();
                initTags();
                updateSelectCheck();
            }
        }
        /// <summary>
        /// Adds the win.tag instance rather than the data.tags entry, matching on both id and name,
        /// so that later reference comparisons find it; a data.tags list holding the same tag twice
        /// adds it twice.
        /// </summary>
        private void checkTagData()
        {
            for (int i = 0; i < win.tag.Count; i++)
            {
                for (int j = 0; j < win.tag[i].tags.Count; j++)
                {
                    OneDTag.OneDTagMin tag = win.tag[i].tags[j];
                    for (int x = 0; x < data.tags.Count; x++)
                    {
                        if (data.tags[x].id == tag.id && data.tags[x].name == tag.name)
                        {
                            selectedTags.Add(tag);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread with the string result set by Work_DoWork; on "false" the loading
        /// text stays visible with the failure message.
        /// </summary>
        private void Work_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if ((string)e.Result == "true")
            {
                load.Visibility = Visibility.Collapsed;
                main.Visibility = Visibility.Visible;
                checkTagData();
                initTags();
                updateSelectCheck();
            }
            else
            {
                load.Text = "数据加载失败";
            }
        }

        /// <summary>
        /// Runs off the UI thread and appends each element of the reply's "data" array to win.tag
        /// as a group; only reply code 0 counts as success.
        /// </summary>
        private void Work_DoWork(object sender, DoWorkEventArgs e)
        {
            DJo reply = Root.RN.getAvgTags();
            if (reply.code == 0)
            {
                JArray groups = reply.json.Value<JArray>("data");
                for (int i = 0; i < groups.Count; i++)
                {
                    win.tag.Add(new OneDTag(groups[i]));
                }
                e.Result = "true";
            }
            else
            {
                e.Result = "false";
            }
        }

        /// <summary>
        /// Adds the radio buttons to fClass in list order, with an orange dot before the first
        /// group, whose id becomes baseID.
        /// </summary>
        public void initTags()
        {
            for (int i = 0; i < win.tag.Count; i++)
            {
                OneDTag group = win.tag[i];
                if (i == 0)
                {
                    TextBlock dot = new TextBlock();
                    dot.Text = "●";
                    dot.VerticalAlignment = VerticalAlignment.Center;
                    dot.Foreground = new SolidColorBrush(Color.FromRgb(255, 144, 45));
                    dot.FontSize = 18;
                    dot.Width = 10;
                    dot.Height = 15;
                    baseID = group.id;
                    fClass.Children.Add(dot);
                }
                RadioButton radio = new RadioButton();
                radio.Content = group.name;
                radio.Template = this.FindResource("OneRadio1") as ControlTemplate;
                radio.Margin = new Thickness(0, 0, 40, 0);
                radio.Tag = group;
                radio.Checked += Radio_Checked;
                fClass.Children.Add(radio);
                // The handler is attached before IsChecked is set, so checking the first group
                // fires Radio_Checked and fills mClass straight away.
                if (i == 0) radio.IsChecked = true;
            }
        }


        /// <summary>
        /// Rebuilds mClass with one checkbox per tag of the chosen group and pre-checks the ones
        /// already in selectedTags, so a selection survives switching groups.
        /// </summary>
        private void Radio_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton radio = sender as RadioButton;
            if (radio.IsChecked == true)
            {
                mClass.Children.Clear();
                OneDTag group = radio.Tag as OneDTag;
                for (int i = 0; i < group.tags.Count; i++)
                {
                    OneDTag.OneDTagMin tag = group.tags[i];
                    CheckBox check = new CheckBox();
                    check.Content = tag.name;
                    check.Template = this.FindResource("OneCheck1") as ControlTemplate;
                    check.Margin = new Thickness(0, 0, 15, 15);
                    check.Click += Check_Click;
                    check.Tag = tag;
                    mClass.Children.Add(check);
                    for (int j = 0; j < selectedTags.Count; j++)
                    {
                        // Compares references only. This matches because selectedTags holds the same
                        // instances as win.tag, which checkTagData makes sure of.
                        if (tag == selectedTags[j])
                        {
                            check.IsChecked = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Click fires after the box has toggled, so IsChecked is the new state; with 10 already
        /// selected, checking an 11th shows the tip, unchecks it again and leaves the count at
        /// 10/10.
        /// </summary>
        private void Check_Click(object sender, RoutedEventArgs e)
        {
            CheckBox check = sender as CheckBox;
            if (check.IsChecked == true)
            {
                if (selectedTags.Count >= 10)
                {
                    Root.RF.ShowTips("最多允许选择10个类型");
                    check.IsChecked = false;
                }
                else
                {
                    selectedTags.Add(check.Tag as OneDTag.OneDTagMin);
                }
            }
            else
            {
                selectedTags.Remove(check.Tag as OneDTag.OneDTagMin);
            }
            cNum.Text = selectedTags.Count.ToString() + "/10";
            updateSelectCheck();
        }

        /// <summary>
        /// Redraws every chip from scratch in selection order; each chip carries its tag so a close
        /// can find the matching checkbox.
        /// </summary>
        public void updateSelectCheck()
        {
            xClass.Children.Clear();
            for (int i = 0; i < selectedTags.Count; i++)
            {
                OneDTag.OneDTagMin tag = selectedTags[i];
                OneCtrlPack1 item = new OneCtrlPack1(tag.name, tag);
                item.Margin = new Thickness(0, 0, 10, 5);
                item.onClose += Ctrl_onClose;
                xClass.Children.Add(item);
            }
        }

        /// <summary>
        /// obj is the tag handed to the chip; if its checkbox is in the currently shown group it is
        /// unchecked as well, otherwise only the list entry is removed, and both paths refresh the
        /// counter and chips.
        /// </summary>
        private void Ctrl_onClose(object obj)
        {
            for (int i = 0; i < mClass.Children.Count; i++)
            {
                UIElement child = mClass.Children[i];
                if (child is CheckBox)
                {
                    CheckBox check = child as CheckBox;
                    if (check.Tag == obj)
                    {
                        check.IsChecked = false;
                        selectedTags.Remove(obj as OneDTag.OneDTagMin);
                        cNum.Text = selectedTags.Count.ToString() + "/10";
                        updateSelectCheck();
                        return;
                    }
                }
            }
            selectedTags.Remove(obj as OneDTag.OneDTagMin);
            cNum.Text = selectedTags.Count.ToString() + "/10";
            updateSelectCheck();
        }

        public bool doPage()
        {
            // Returns true when nothing is selected or no basic tag is. The package data is then
            // left unsaved.
            if (selectedTags.Count <= 0)
            {
                MessageBox.Show("请选择信息类型");
                return true;
            }
            // A basic tag is one whose fid is the first group's id; with baseID 3 and selected
            // fids 5 and 7 the message is shown and true returned.
            bool hasBasic = false;
            for (int i = 0; i < selectedTags.Count; i++)
            {
                if (selectedTags[i].fid == baseID)
                {
                    hasBasic = true;
                }
            }
            if (hasBasic==false)
            {
                MessageBox.Show("至少需要选择一个 基本信息 标签");
                return true;
            }
            // The list itself is assigned, so data.tags and selectedTags are the same object after
            // this.
            data.tags = selectedTags;
            data.save();
            return false;
        }
    }
}
