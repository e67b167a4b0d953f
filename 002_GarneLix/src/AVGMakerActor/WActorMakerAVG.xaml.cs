/*
 * Window for building a character picture from parts. The user adds png files from the work folder
 * to an ordered parts list, moves them up or removes them. data.make turns the list into one
 * bitmap, used for the preview and, on OK, saved under Precut with the typed name. Each change to
 * the list goes through update, which rebuilds the list box and the preview together.
 */
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using GarneLix.Root;
using GarneLix.window;
using garneLix.AVGMakerActor.data;

namespace garneLix.AVGMakerActor
{
    /// <summary>
    /// 角色制作：把工程里的图片作为部件一层层叠起来，确定后存为立绘（Precut 目录下的 png），加入工程资源
    /// </summary>
    public partial class WActorMakerAVG : WToolsBase
    {
        DActorMaker data = new DActorMaker();

        public WActorMakerAVG()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Title = RF.T("角色");
            // Only png files are listed, by path relative to RV.WorkPath, skipping any whose
            // relative path starts with Backup.
            foreach (string f in RP.DirEach(RV.WorkPath))
            {
                string name = f.Substring(RV.WorkPath.Length);
                if (RP.FileExtensionName(f) == "png" && !name.StartsWith("Backup"))
                {
                    files.Items.Add(name);
                }
            }
            files.SelectedIndex = 0;
            nameBox.Text = "Actor";
        }

        private void update(int index)
        {
            parts.Items.Clear();
            foreach (string p in data.parts)
            {
                parts.Items.Add(p);
            }
            // The requested index is clamped: deleting the last of three parts asks for index 2
            // and selects 1; with no parts left it becomes −1, meaning no selection.
            parts.SelectedIndex = index < parts.Items.Count ? index : parts.Items.Count - 1;
            using (System.Drawing.Bitmap b = data.make())
            {
                // BitmapImage with OnLoad reads the whole stream in EndInit, so the PNG round trip
                // turns the GDI+ bitmap into a WPF image source.
                MemoryStream ms = new MemoryStream();
                b.Save(ms, ImageFormat.Png);
                BitmapImage bi = new BitmapImage();
                bi.BeginInit();
                bi.CacheOption = BitmapCacheOption.OnLoad;
                bi.StreamSource = ms;
                bi.EndInit();
                view.Source = bi;
            }
        }

        private void addBtn_Click(object sender, RoutedEventArgs e)
        {
            if (files.SelectedItem == null) return;
            data.parts.Add(files.SelectedItem as string);
            update(data.parts.Count - 1);
        }

        private void upBtn_Click(object sender, RoutedEventArgs e)
        {
            int i = parts.SelectedIndex;
            // The first part, or no selection (−1), cannot move up.
            if (i < 1) return;
            string p = data.parts[i];
            data.parts.RemoveAt(i);
            data.parts.Insert(i - 1, p);
            // The moved part stays selected at its new position.
            update(i - 1);
        }

        private void delBtn_Click(object sender, RoutedEventArgs e)
        {
            if (parts.SelectedIndex < 0) return;
            int i = parts.SelectedIndex;
            data.parts.RemoveAt(i);
            update(i);
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // Without at least one part and a name nothing is saved, and the window stays open.
            if (data.parts.Count == 0 || nameBox.Text.Length == 0) return;
            Directory.CreateDirectory(RV.WorkPath + "Precut/");
            using (System.Drawing.Bitmap b = data.make())
            {
                // The text box content is used directly as the file name.
                b.Save(RV.WorkPath + "Precut/" + nameBox.Text + ".png", ImageFormat.Png);
            }
            // Setting DialogResult closes the dialog and reports true to the code that opened it.
            DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
