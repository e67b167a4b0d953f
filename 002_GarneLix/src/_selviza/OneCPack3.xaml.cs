/*
 * Edits a pack's role list and its colour-block app icon on one page of the window `win`. On load
 * it builds a numbered `OneCtrlPack2` row for each stored role, placing each just before the "+"
 * border in `actor`. It also loads the existing icon on worker `w2` while `win.enbaleND(false)`
 * keeps navigation disabled. Choosing a new icon fetches upload settings from
 * `RN.getAvgrEscosKey`, uploads through `OneCloud` on worker `w1`, and waits on `upStatus`, which
 * the cloud callbacks set. The `upFile*` and `nowCtrl*` fields carry state from the click handler
 * to that worker and its completion handler, and `doPage` writes the rows back to `data.roles` and
 * saves.
 */
using GarneLix.Data;
using GarneLix.Root;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace garneLix._selviza
{
    /// <summary>
    /// OneCPack3.xaml 的交互逻辑
    /// </summary>
    public partial class OneCPack3 : UserControl
    {
        /// <summary>
        /// Number given to the next new row. It starts at 1 and, after a delete, is reset to the
        /// row count plus one.
        /// </summary>
        private int addIndex = 1;
        /// <summary>
        /// Rows in the same order as they appear in `actor.Children`. `doPage` reads each role's
        /// data from here.
        /// </summary>
        private List<OneCtrlPack2> actorRows;
        public OneWPackMain win;

        /// <summary>
        /// Pack data shared with the window. `roles` and `appIcon` are read on load, `appIcon` is
        /// set after a successful upload, and `roles` is replaced in `doPage`.
        /// </summary>
        private OneDPack data;

        public OneCPack3(OneWPackMain main, OneDPack data)
        {
            InitializeComponent();

            actorRows = new List<OneCtrlPack2>();
            win = main;
            this.data = data;
        }

        private BackgroundWorker w1;
        private BackgroundWorker w2;

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            //加载色块按钮
            w1 = new BackgroundWorker();
            w1.RunWorkerCompleted += W1_RunWorkerCompleted;
            w1.DoWork += W1_DoWork;

            //加载图标
            w2 = new BackgroundWorker();
            w2.RunWorkerCompleted += W2_RunWorkerCompleted;
            w2.DoWork += W2_DoWork;


            // Rows are built in stored order and numbered 1, 2, 3 and so on. Inserting at `Count -
            // 1` keeps the "+" border last: with only the border present (`Count` is 1), the first
            // row goes in at index 0.
            for (int i = 0; i < data.roles.Count; i++)
            {
                OneCtrlPack2 ctrl = new OneCtrlPack2(addIndex, this, data.roles[i]);
                ctrl.onDel += Ctrl_onDel;
                actor.Children.Insert(actor.Children.Count - 1, ctrl);
                actorRows.Add(ctrl);
                addIndex++;
            }

            if (data.appIcon.Length > 0 || data.roles.Count > 0)
            {
                w2.RunWorkerAsync();
                // Navigation stays disabled until `W2_RunWorkerCompleted` calls `enbaleND(true)`.
                win.enbaleND(false);
            }
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Adds an empty role with the next number. For example, after rows 1 and 2 the new row
            // is 3.
            OneCtrlPack2 ctrl = new OneCtrlPack2(addIndex, this, new OneDPackActor());
            ctrl.onDel += Ctrl_onDel;
            actor.Children.Insert(actor.Children.Count - 1, ctrl);
            actorRows.Add(ctrl);
            addIndex++;
        }

        /// <summary>
        /// Example: with rows 1, 2 and 3, deleting row 2 leaves two rows, renumbered 1 and 2, and
        /// `addIndex` becomes 3.
        /// </summary>
        private void Ctrl_onDel(OneCtrlPack2 ctrl)
        {
            actor.Children.Remove(ctrl);
            actorRows.Remove(ctrl);

            int index = 1;
            for (int i = 0; i < actorRows.Count; i++)
            {
                // Renumbers by position in actor.Children, which holds the rows in the same order
                // as actorRows, with the "+" border after them; the loop runs actorRows.Count times so it
                // never reaches that border.
                OneCtrlPack2 row = actor.Children[i] as OneCtrlPack2;
                row.setIndex(index);
                index++;
            }
            addIndex = index;
        }

        private void Rectangle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            win.showTips(sender as UIElement, "建议上传500像素*500像素的色块 PNG图片", "", RF.loadBitmapFormApp("应用.色块"), 2.5f);
        }

        private void Border_MouseDown_1(object sender, MouseButtonEventArgs e)
        {
            // `RunWorkerAsync` throws on a busy `BackgroundWorker`, and a running upload still
            // reads the `upFile` fields, so clicks are ignored until both workers finish.
            if (w1.IsBusy || w2.IsBusy)
                return;

            // `Item1` is kept as the local file used for both upload and preview. `Item2` is
            // stored as `upFileMD5`, which, with ".png" appended, is the key sent to
            // `RN.getAvgrEscosKey`.
            var ret = win.selectFile("选择色块图标", 120, 120, 200);
            if (ret != null)
            {
                // Overlay shown over the icon during the upload; `W1_RunWorkerCompleted` hides it.
                this.c1.Visibility = Visibility.Visible;
                upFileName = ret.Item1;
                upFileMD5 = ret.Item2;
                upFileEnd = ".png";

                // These fields tell the completion handler which image to fill and which overlay
                // to hide.
                nowCtrlImage = this.i1;
                nowCtrlGrid = this.c1;

                w1.RunWorkerAsync();
            }
            // When no file was chosen no worker will complete to enable the buttons again, so
            // they stay enabled.
            win.enbaleND(ret == null);
        }

        private string upFileName;
        private string upFileMD5;
        private string upFileEnd;
        /// <summary>
        /// -1 means pending, 0 means failed and 1 means succeeded. The cloud callbacks set it, and
        /// `W1_DoWork` polls it.
        /// </summary>
        private int upStatus = -1;
        private BitmapImage upImage;
        private Image nowCtrlImage;
        private Grid nowCtrlGrid;

        private void Cloud_onFild()
        {
            upStatus = 0;
        }

        private void Cloud_onSuccess()
        {
            upStatus = 1;
        }

        private void Cloud_onUpLoad(long completed, long total)
        {
        }

        private void W1_DoWork(object sender, DoWorkEventArgs e)
        {
            // A `code` of 0 means `json` holds the credentials, bucket, region, domain, time
            // offset and final URL for this upload.
            DJo djo = RN.getAvgrEscosKey(upFileMD5 + upFileEnd);
            if (djo.code == 0)
            {
                string xId = djo.json.Value<string>("apiid");
                string xKey = djo.json.Value<string>("key");
                string xSceret = djo.json.Value<string>("secret");
                string xBucket = djo.json.Value<string>("bucket");
                string xRegion = djo.json.Value<string>("regin");
                string xUpKey = djo.json.Value<string>("key");
                string xUrl = djo.json.Value<string>("domain");
                long xDelta = djo.json.Value<long>("delta");
                string outUrl = djo.json.Value<string>("url");

                //上传---------------------------------------------------------
                OneCloud cloud = new OneCloud(xId, xKey, xSceret, xBucket, xRegion, xDelta);
                // After construction, `bucketName` is replaced with the "domain" value.
                cloud.bucketName = xUrl;
                cloud.onUpLoad += Cloud_onUpLoad;
                cloud.onSuccess += Cloud_onSuccess;
                cloud.onFild += Cloud_onFild;
                // Cleared before starting, so a result left from an earlier upload cannot end the
                // wait below at once.
                upStatus = -1;
                cloud.upLoadFileAsync(xUpKey, this.upFileName);
                // Checks every 10 ms on the worker thread until one of the callbacks sets
                // `upStatus` to 1 or 0.
                while (true)
                {
                    System.Threading.Thread.Sleep(10);
                    if (upStatus == 1)
                    {
                        // `appIcon` takes the server-given URL only on success; on failure it
                        // keeps its old value.
                        data.appIcon = outUrl;
                        e.Result = "yes";
                        break;
                    }
                    else if (upStatus == 0)
                    {
                        e.Result = "no";
                        break;
                    }
                }
                //-------------------------------------------------------------------
            }
            else
            {
                e.Result = "no";
            }
        }

        private void W1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // On success the preview shows the local file, not the uploaded URL. Either way the
            // overlay is hidden and navigation is enabled again.
            if (e.Result as string == "yes")
            {
                nowCtrlImage.Source = RF.LoadBitmapImage(upFileName, 0, 0);
            }
            nowCtrlGrid.Visibility = Visibility.Hidden;
            win.enbaleND(true);
        }

        private BitmapImage b1;
        private BitmapImage b2;

        private void W2_DoWork(object sender, DoWorkEventArgs e)
        {
            // When `appIcon` is empty, `b1` stays null and the completion handler leaves `i1`
            // unchanged.
            if (data.appIcon.Length > 0)
            {
                b1 = RF.LoadUrlImage(data.appIcon);
            }
        }

        private void W2_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (b1 != null)
            {
                i1.Source = b1;
            }
            win.enbaleND(true);
        }

        /// <summary>
        /// Stops at the first role missing a name, intro, avatar or colour block, shows that
        /// role's id and returns true to stay on the page. Saves and returns false only when all
        /// pass.
        /// </summary>
        public bool doPage()
        {
            // `data.roles` is replaced only after every row passes, so a failed check leaves the
            // saved roles untouched.
            List<OneDPackActor> actors = new List<OneDPackActor>();
            for (int i = 0; i < actorRows.Count; i++)
            {
                // Checks run in the order name, intro, avatar, colour block. The message uses the
                // role's own `id`, not its position in the list.
                if (actorRows[i].data.name.Length <= 0)
                {
                    MessageBox.Show("第" + actorRows[i].data.id + "个角色中名称不能为空");
                    return true;
                }
                else if (actorRows[i].data.intro.Length <= 0)
                {
                    MessageBox.Show("第" + actorRows[i].data.id + "个角色中简介不能为空");
                    return true;
                }
                else if (actorRows[i].data.avatar.Length <= 0)
                {
                    MessageBox.Show("第" + actorRows[i].data.id + "个角色中头像不能为空");
                    return true;
                }
                else if (actorRows[i].data.pic.Length <= 0)
                {
                    MessageBox.Show("第" + actorRows[i].data.id + "个角色中色块不能为空");
                    return true;
                }
                actors.Add(actorRows[i].data);
            }
            data.roles = actors;
            data.save();
            return false;
        }
    }
}
