/*
 * Edits one role of a pack: the name and intro boxes write straight into a shared OneDPackActor,
 * and two image slots show its avatar and picture. When the control loads, w2 fetches any existing
 * image URLs. Clicking a slot picks a jpg, and w1 gets upload credentials from RN, uploads through
 * OneCloud, waits for a callback and stores the returned URL in data. A delete click is passed to
 * the owner through onDel.
 */
using GarneLix.Data;
using GarneLix.Root;
using Newtonsoft.Json.Linq;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace garneLix._selviza
{
    /// <summary>
    /// OneCtrlPack2.xaml 的交互逻辑
    /// </summary>
    public partial class OneCtrlPack2 : UserControl
    {
        /// <summary>
        /// Raised with this control when the delete border is clicked.
        /// </summary>
        public delegate void ifDel(OneCtrlPack2 ctrl);
        public event ifDel onDel;

        int index;

        /// <summary>
        /// True while nothing is loading; false from the start of a w2 fetch or w1 upload until its
        /// completion handler runs.
        /// </summary>
        public bool loadOver;

        OneCPack3 win;

        /// <summary>
        /// Shared with the owner: text edits and upload URLs are written into this object directly.
        /// </summary>
        public OneDPackActor data;

        System.ComponentModel.BackgroundWorker w1;
        System.ComponentModel.BackgroundWorker w2;

        string upFileName;
        string upFileMD5;
        string upFileEnd;

        /// <summary>
        /// Upload outcome set by the OneCloud callbacks: -1 waiting, 0 failed, 1 done; W1_DoWork
        /// polls it.
        /// </summary>
        int upStatus;

        BitmapImage upImage;

        /// <summary>
        /// The slot the running upload belongs to, set before w1 starts.
        /// </summary>
        Image nowCtrlImage;
        Grid nowCtrlGrid;

        public OneCtrlPack2(int index, OneCPack3 main, OneDPackActor data)
        {
            loadOver = true;
            upStatus = -1;
            InitializeComponent();
            this.index = index;
            actorName.Text = "角色" + index + "信息";
            win = main;
            this.data = data;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            name.Text = data.name;
            msg.Text = data.intro;
            w1 = new System.ComponentModel.BackgroundWorker();
            w1.RunWorkerCompleted += W1_RunWorkerCompleted;
            w1.DoWork += W1_DoWork;
            w2 = new System.ComponentModel.BackgroundWorker();
            w2.RunWorkerCompleted += W2_RunWorkerCompleted;
            w2.DoWork += W2_DoWork;

            // Fetch only when a URL exists. Setting loadOver after RunWorkerAsync works because
            // the completion handler is posted to the UI thread and runs after this handler.
            if (data.avatar.Length>0||data.pic.Length>0)
            {
                w2.RunWorkerAsync();
                loadOver = false;
            }
        }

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

        private void W1_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Credentials are requested for the MD5 plus extension; a nonzero code ends the job as
            // "err".
            DJo reply = RN.getAvgrEscosKey(upFileMD5 + upFileEnd);
            if (reply.code==0)
            {
                string ak = reply.json["keyid"].Value<string>();
                string sk = reply.json["secret"].Value<string>();
                string domain = reply.json["host"].Value<string>();
                string token = reply.json["token"].Value<string>();
                string fileKey = reply.json["fileKey"].Value<string>();
                string bucketName = reply.json["bucket"].Value<string>();
                string url = reply.json["url"].Value<string>();
                long expiredTime = reply.json["expiredTime"].Value<long>();
                string fileUrl = reply.json["fileUrl"].Value<string>();

                OneCloud cloud = new OneCloud(ak, sk, domain, token, fileKey, expiredTime);
                cloud.bucketName = bucketName;
                cloud.onUpLoad += Cloud_onUpLoad;
                cloud.onSuccess += Cloud_onSuccess;
                cloud.onFild += Cloud_onFild;
                // Reset just before the upload so an earlier result cannot end the wait below.
                upStatus = -1;
                cloud.upLoadFileAsync(url, upFileName);


                // Blocks this worker, checking every 10 ms, until a callback sets upStatus;
                // comparing the slot with i1 decides whether the URL goes to avatar or pic.
                while (true)
                {
                    System.Threading.Thread.Sleep(10);
                    if (upStatus==1)
                    {
                        if(nowCtrlImage == i1)
                        {
                            data.avatar = fileUrl;
                        }
                        else
                        {
                            data.pic = fileUrl;
                        }
                        e.Result = "yes";
                        break;
                    }
                    else if(upStatus==0)
                    {
                        e.Result = "err";
                        break;
                    }
                }
            }
            else
            {
                e.Result = "err";
            }
           
        }

        private void W1_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // Only "yes" shows the local file in the slot; either way the overlay hides and
            // loadOver returns to true.
            if(e.Error == null && e.Result as string == "yes")
            {
                nowCtrlImage.Source = RF.LoadBitmapImage(upFileName,0,0);     
            }

            nowCtrlGrid.Visibility = Visibility.Hidden;

            loadOver = true;
        }

        private void W2_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Runs off the UI thread, so the bitmaps wait in b1 and b2 for the completion handler
            // to assign them.
            if(data.avatar.Length>0)
            {
                b1 = RF.LoadUrlImage(data.avatar);
            }
            if(data.pic.Length>0)
            {
                b2 = RF.LoadUrlImage(data.pic);
            }
        }

        private void W2_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (b1!=null)
            {
                i1.Source = b1;
            }
            if (b2!=null)
            {
                i2.Source = b2;
            }

            loadOver = true;
        }


        public void setIndex(int index)
        {
            this.index = index;
            actorName.Text = "角色" + index + "信息";
        }


        BitmapImage b1;
        BitmapImage b2;

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            onDel?.Invoke(this);
        }

        private void Border_MouseDown_1(object sender, MouseButtonEventArgs e)
        {
            // Both slots share w1 and the upload fields, so a pick while either worker runs is
            // ignored.
            if (w1.IsBusy||w2.IsBusy)
            {
                return;
            }
            // Returns the path and its MD5, or null if nothing was picked.
            Tuple<string, string> picked = win.win.selectFile("图片文件(*.jpg)|*.jpg", 174, 186, 200);
            if (picked!=null)
            {
                c1.Visibility = Visibility.Visible;
                upFileName = picked.Item1;
                upFileMD5 = picked.Item2;
                upFileEnd = ".jpg";
                nowCtrlImage = i1;
                nowCtrlGrid = c1;
                w1.RunWorkerAsync();
            }

            // False only when an upload just started; a cancelled pick leaves it true.
            loadOver = picked == null;

        }

        private void Border_MouseDown_2(object sender, MouseButtonEventArgs e)
        {
            if (w1.IsBusy || w2.IsBusy)
            {
                return;
            }
            // Targets i2 and c2, so the uploaded URL goes to data.pic.
            Tuple<string, string> picked = win.win.selectFile("图片文件(*.jpg)|*.jpg", 840, 1269, 2000);
            if (picked != null)
            {
                c2.Visibility = Visibility.Visible;
                upFileName = picked.Item1;
                upFileMD5 = picked.Item2;
                upFileEnd = ".jpg";
                nowCtrlImage = i2;
                nowCtrlGrid = c2;
                w1.RunWorkerAsync();
            }

            loadOver = picked == null;
        }

        private void name_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Setting Text re-enters this handler, but the second pass finds 10 characters and
            // stops; pasting 12 keeps the first 10, moves the caret to the end and shows "10/10".
            if (name.Text.Length>10)
            {
                name.Text = name.Text.Substring(0, 10);
                name.SelectionStart = name.Text.Length;
            }
            data.name = name.Text;
            sl1.Text = name.Text.Length + "/10";
        }

        private void msg_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Same cap at 18 for the intro; typing 7 characters shows "7/18".
            if (msg.Text.Length > 18)
            {
                msg.Text = msg.Text.Substring(0, 18);
                msg.SelectionStart = msg.Text.Length;
            }
            data.intro = msg.Text;
            sl2.Text = msg.Text.Length + "/18";
        }

        private void Rectangle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            win.win.showTips(sender as UIElement, "为这个主角命名", "男女主角，不同的背景和性格将决定游戏的主线剧情和人物关系：作为起始角色以及最主要的玩家角色可以设置两个；最少1最多8,、首位为男，二位为女。",RF.loadBitmapFormApp("Static/1005/m13.png"),2.5);
        }

        private void Rectangle_MouseDown_1(object sender, MouseButtonEventArgs e)
        {
            win.win.showTips(sender as UIElement, "为这个主角编写简介", "简短的文案用于描述人物性格和经历，使玩家能够更快速简单的识别和代入角色 (18字以内)", RF.loadBitmapFormApp("Static/1005/m14.png"), 2.5);
        }
    }
}
