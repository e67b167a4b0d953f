/*
 * Edits a OneDPack record's name, intro and quanzi text plus two images, a cover and an intro
 * picture, inside the OneWPackMain host. On load it copies the record's text into the boxes. If
 * either image reference is set, worker w2 downloads the existing images while the host's enbaleND
 * is switched off. Clicking an image border picks a file, stores it in the shared upFile fields
 * and the nowCtrl targets, and starts worker w1. That worker fetches upload credentials, uploads
 * through OneCloud and writes the returned read key into the record. doPage returns true while
 * work is running or any field or image is empty; otherwise it saves the text and returns false.
 */
using GarneLix.Data;
using GarneLix.Root;
using Newtonsoft.Json.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace garneLix._selviza
{
    /// <summary>
    /// OneCPack1.xaml 的交互逻辑
    /// </summary>
    public partial class OneCPack1 : System.Windows.Controls.UserControl
    {
        public OneCPack1(OneWPackMain main, OneDPack data)
        {
            upStatus = -1;
            this.InitializeComponent();
            win = main;
            this.data = data;
        }

		private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.name.Text = data.name;
            this.msg.Text = data.intro;
            this.quanzi.Text = data.circleIntro;
            // The workers are created here rather than in the constructor, so doPage and the
            // border handlers depend on Loaded having run before they read IsBusy.
            this.w1 = new System.ComponentModel.BackgroundWorker();
            w1.RunWorkerCompleted  += new System.ComponentModel.RunWorkerCompletedEventHandler(this.W1_RunWorkerCompleted);
            w1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.W1_DoWork);
            w2 = new System.ComponentModel.BackgroundWorker();
            w2.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.W2_RunWorkerCompleted);
            w2.DoWork += new System.ComponentModel.DoWorkEventHandler(this.W2_DoWork);
            // cover and introMedias must be non-null strings here. When either has a value, the
            // host stays disabled until W2_RunWorkerCompleted re-enables it.
            if(data.cover.Length>0 || data.introMedias.Length > 0)
            {
                w2.RunWorkerAsync();
                win.enbaleND(false);
            }
        }

        /// <summary>
        /// The three rectangles show the same tip heading, each with a different bundled sample
        /// image.
        /// </summary>
        private void Rectangle_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            win.showTips(sender as UIElement, "图片要求：", "", GarneLix.Root.RF.loadBitmapFormApp("Images/selviza/d10.jpg"), 2.5);
        }

        private void Rectangle_MouseDown_1(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            win.showTips(sender as UIElement, "图片要求：", "", GarneLix.Root.RF.loadBitmapFormApp("Images/selviza/d11.png"), 2.5);
        }

        private void Rectangle_MouseDown_2(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            win.showTips(sender as UIElement, "图片要求：", "", GarneLix.Root.RF.loadBitmapFormApp("Images/selviza/d12.png"), 2.5);
        }

        /// <summary>
        /// A running upload or download returns true without a message. Otherwise a message box
        /// names the first empty field, checked in the order name, intro, quanzi, cover, intro
        /// image. Only when all checks pass are the three texts copied into data and saved. The
        /// image keys need no copying, because W1_DoWork already wrote them into data.
        /// </summary>
        public bool doPage()
        {
            if (this.w1.IsBusy || this.w2.IsBusy)
                return true;
            if (!(this.name.Text.Length > 0))
            {
                System.Windows.MessageBox.Show("请输入社团名称");
                return true;
            }
            if (!(this.msg.Text.Length > 0))
            {
                System.Windows.MessageBox.Show("请输入社团简介");
                return true;
            }
            if (!(this.quanzi.Text.Length > 0))
            {
                System.Windows.MessageBox.Show("请输入侧滑菜单-轻圈语录");
                return true;
            }
            if (!(data.cover.Length > 0))
            {
                System.Windows.MessageBox.Show("请上传社团封面");
                return true;
            }
            if (!(data.introMedias.Length > 0))
            {
                System.Windows.MessageBox.Show("请上传社团简介图片");
                return true;
            }
            data.name = this.name.Text;
            data.intro = this.msg.Text;
            data.circleIntro = this.quanzi.Text;
            data.save();
            return false;
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (this.w1.IsBusy || this.w2.IsBusy)
                return;
            // The two borders differ only in the numeric arguments passed to selectFile and in
            // which image and progress grid they target. A null result means nothing was chosen.
            var r = win.selectFile("图片文件 (.jpg,.png,.gif)|*.jpg;*.png;*.gif", 600, 800, 200);
            if (r != null)
            {
                this.c1.Visibility = System.Windows.Visibility.Visible;
                this.upFileName = r.Item1;
                this.upFileMD5 = r.Item2;
                // Both borders use the .png suffix for the key request, so a second item of abc
                // gives the name abc.png.
                this.upFileEnd = ".png";
                this.nowCtrlImage = this.i1;
                this.nowCtrlGrid = this.c1;
                // nowCtrlImage and nowCtrlGrid must be set before the worker starts. W1_DoWork
                // chooses cover or introMedias from nowCtrlImage, and the completion handler hides
                // nowCtrlGrid.
                this.w1.RunWorkerAsync();
            }
            // Passing r == null keeps the host enabled when the dialog was cancelled. It disables
            // the host while an upload runs, and W1_RunWorkerCompleted turns it back on.
            win.enbaleND(r == null);
        }

        private void Border_MouseDown_1(object sender, MouseButtonEventArgs e)
        {
            if (this.w1.IsBusy || this.w2.IsBusy)
                return;
            var r = win.selectFile("图片文件 (.jpg,.png,.gif)|*.jpg;*.png;*.gif", 1125, 804, 300);
            if (r != null)
            {
                this.c2.Visibility = System.Windows.Visibility.Visible;
                this.upFileName = r.Item1;
                this.upFileMD5 = r.Item2;
                this.upFileEnd = ".png";
                this.nowCtrlImage = this.i2;
                this.nowCtrlGrid = this.c2;
                this.w1.RunWorkerAsync();
            }
            win.enbaleND(r == null);
        }

        /// <summary>
        /// OneCloud calls this on failure; the polling loop in W1_DoWork picks up the value.
        /// </summary>
        private void Cloud_onFild()
        {
            this.upStatus = 0;
        }

        private void Cloud_onSuccess()
        {
            this.upStatus = 1;
        }

        private void W1_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Runs on the worker thread. A code of 0 means the response carries the credentials,
            // the target key and readFileKey. Any other code ends with NO before an upload starts.
            DJo dJo = RN.getAvgrEscosKey(upFileMD5 + upFileEnd);
            if (dJo.code == 0)
            {
                string keyId = dJo.json.Value<string>("keyId");
                string keySecret = dJo.json.Value<string>("keySecret");
                string endpoint = dJo.json.Value<string>("endpoint");
                string uploadStsToken = dJo.json.Value<string>("uploadStsToken");
                string expireTime = dJo.json.Value<string>("expireTime");
                string bucketName = dJo.json.Value<string>("bucketName");
                string upfileKey = dJo.json.Value<string>("fileName");
                long readMaxSize = dJo.json.Value<long>("readMaxSize");
                string readFileName = dJo.json.Value<string>("readFileKey");
                OneCloud cloud = new OneCloud(keyId, keySecret, endpoint, uploadStsToken, expireTime, readMaxSize);
                cloud.bucketName = bucketName;
                cloud.onUpLoad += new OneCloud.OneCloudDelegateUpFile(this.Cloud_onUpLoad);
                cloud.onSuccess += Cloud_onSuccess;
                cloud.onFild += Cloud_onFild;
                // Resetting before the upload starts keeps a value left by an earlier upload from
                // ending the loop at once.
                upStatus = -1;
                cloud.upLoadFileAsync(upfileKey, upFileName);
                // Blocks this worker thread, checking every 10 ms, until a OneCloud callback sets
                // upStatus to 1 or 0.
                while (true)
                {
                    System.Threading.Thread.Sleep(10);
                    if (upStatus == 1)
                    {
                        // i1 as the target stores readFileKey as the cover; any other target
                        // stores it as introMedias.
                        if (this.nowCtrlImage == this.i1)
                        {
                            data.cover = readFileName;
                        }
                        else
                        {
                            data.introMedias = readFileName;
                        }
                        e.Result = "OK";
                        break;
                    }
                    else if(upStatus == 0)
                    {
                        e.Result = "NO";
                        break;
                    }
                }
            }
            else
            {
                e.Result = "NO";
            }
        }

        /// <summary>
        /// On OK the image shows the local file just uploaded instead of downloading it again. The
        /// progress grid is hidden and the host re-enabled for either result.
        /// </summary>
        private void W1_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (e.Result as string == "OK")
            {
                nowCtrlImage.Source = GarneLix.Root.RF.LoadBitmapImage(this.upFileName, 0, 0);
            }
            this.nowCtrlGrid.Visibility = System.Windows.Visibility.Hidden;
            win.enbaleND(true);
        }

        /// <summary>
        /// Runs off the UI thread and only builds the images; W2_RunWorkerCompleted assigns them to
        /// i1 and i2 on the UI thread.
        /// </summary>
        private void W2_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            if (this.data.cover.Length > 0)
            {
                this.b1 = GarneLix.Root.RF.LoadUrlImage(this.data.cover);
            }
            if (this.data.introMedias.Length > 0)
            {
                this.b2 = GarneLix.Root.RF.LoadUrlImage(this.data.introMedias);
            }
        }

        private void W2_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // An empty reference left b1 or b2 null, so that slot keeps its current source.
            if (b1 != null)
            {
                this.i1.Source = this.b1;
            }
            if (b2 != null)
            {
                this.i2.Source = this.b2;
            }
            win.enbaleND(true);
        }

        /// <summary>
        /// Caps the name at 15 characters and refreshes the counter. Pasting 18 characters cuts the
        /// text to 15, moves the caret to the end and shows 15/15. Setting Text raises this handler
        /// again, and that second pass only updates the counter. msg and quanzi follow the same
        /// pattern with limits of 200 and 20.
        /// </summary>
        private void name_TextChanged(object sender, TextChangedEventArgs e)
        {
            if(name.Text.Length > 15)
            {
                name.Text = name.Text.Substring(0, 15);
                name.SelectionStart = name.Text.Length;
            }
            this.sl1.Text = name.Text.Length.ToString() + "/15";
        }

        private void msg_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (msg.Text.Length > 200)
            {
                msg.Text = msg.Text.Substring(0, 200);
                msg.SelectionStart = msg.Text.Length;
            }
            sl2.Text = msg.Text.Length.ToString() + "/200";
        }

        private void quanzi_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (quanzi.Text.Length > 20)
            {
                quanzi.Text = quanzi.Text.Substring(0, 20);
                quanzi.SelectionStart = quanzi.Text.Length;
            }
            sl3.Text = quanzi.Text.Length.ToString() + "/20";
        }

        void Cloud_onUpLoad(long completed, long total)
        {
        }


        private System.ComponentModel.BackgroundWorker w1;
        private System.ComponentModel.BackgroundWorker w2;

        private OneWPackMain win;
        private OneDPack data;

        private string upFileName;
        private string upFileMD5;
        private string upFileEnd;
        /// <summary>
        /// -1 while an upload is pending, 0 after failure, 1 after success. The OneCloud callbacks
        /// write it, and W1_DoWork's loop reads it.
        /// </summary>
        private int upStatus;

        private BitmapImage upImage;
        /// <summary>
        /// Targets of the current upload: i1 with grid c1 for the cover, i2 with grid c2 for the
        /// intro image.
        /// </summary>
        private Image nowCtrlImage;
        private Grid nowCtrlGrid;

        /// <summary>
        /// Images that W2 downloads for the cover and intro image; each is null when its matching
        /// reference is empty.
        /// </summary>
        private BitmapImage b1;
        private BitmapImage b2;
    }
}
