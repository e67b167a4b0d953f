/*
 * Wraps a COS XML SDK client for uploading local files to a bucket. The constructor builds an
 * HTTPS client for one region, with a session credential provider holding a temporary secret id,
 * key and token that are valid for one hour from the time passed in. On each request the provider
 * signs its "start;end" key time with HMAC-SHA1 using the secret key. upLoadFileAsync sends a file
 * to bucketName through a TransferManager and reports progress, success and failure through the
 * three events.
 */
using COSXML;
using COSXML.Auth;
using COSXML.CosException;
using COSXML.Log;
using COSXML.Model.Object;
using COSXML.Transfer;
using System;
using System.Text;
using System.Threading.Tasks;

namespace garneLix._selviza
{
    public partial class OneCloud
    {
        /// <summary>
        /// Starts with null values in the base class, so the first GetQCloudCredentials call finds
        /// them missing and calls Refresh, which stores the values kept here.
        /// </summary>
        public class CustomQCloudCredentialProvider : DefaultSessionQCloudCredentialProvider
        {
            private string secretId = "";

            private string secretKey = "";

            private string secretToken = "";

            private long time = 0;

            public CustomQCloudCredentialProvider(string secretId, string secretKey, string secretToken, long time) : base(null, null, 0, 0, null)
            {
                this.secretId = secretId;
                this.secretKey = secretKey;
                this.secretToken = secretToken;
                this.time = time;
            }

            override public void Refresh()
            {
                string secretId = this.secretId;
                string secretKey = this.secretKey;
                string token = this.secretToken;
                long time = this.time;
                // The window runs one hour from time; with time 1000 the key time becomes
                // "1000;4600".
                long time2 = this.time + 3600;
                this.SetQCloudCredential(secretId, secretKey, String.Format("{0};{1}", time, time2), token);
            }
        }

        public partial class DefaultSessionQCloudCredentialProvider : QCloudCredentialProvider
        {
            private string tmpSecretId;
            private string tmpSecretKey;
            /// <summary>
            /// Holds "start;end" in seconds; IsNeedUpdateNow reads the part after the semicolon.
            /// </summary>
            private string keyTime;
            private string token;

            public DefaultSessionQCloudCredentialProvider(string tmpSecretId, string tmpSecretKey, long keyStartTimeSecond, long tmpExpiredTime, string sessionToken)
            {
                this.tmpSecretId = tmpSecretId;
                this.tmpSecretKey = tmpSecretKey;
                this.keyTime = String.Format("{0};{1}", keyStartTimeSecond, tmpExpiredTime);
                this.token = sessionToken;
            }

            /// <summary>
            /// Checks for a refresh first, then requires id, key and key time, and derives the sign
            /// key from the key time and secret key on every call.
            /// </summary>
            override public QCloudCredentials GetQCloudCredentials()
            {
                if (IsNeedUpdateNow())
                {
                    Refresh();
                }

                if (tmpSecretId == null)
                {
                    throw new CosClientException(10001,
                            "please check sessionQCloudCredentials.tmpSecretId is null, missing setQCloudCredential?");
                }
                if (tmpSecretKey == null)
                {
                    throw new CosClientException(10001,
                            "please check sessionQCloudCredentials.tmpSecretKey is null, missing setQCloudCredential?");
                }
                if (keyTime == null)
                {
                    throw new CosClientException(10001,
                            "please check sessionQCloudCredentials.keyTime is null, missing setQCloudCredential?");
                }

                string signKey = COSXML.Utils.DigestUtils.GetHamcSha1ToHexString(this.keyTime, Encoding.UTF8, this.tmpSecretKey, Encoding.UTF8);
                QCloudCredentials qCloudCredentials = new SessionQCloudCredentials(this.tmpSecretId, signKey, this.token, this.keyTime);
                return qCloudCredentials;
            }



            /// <summary>
            /// Only logs, so the base provider keeps and signs with its current values even after
            /// they have expired.
            /// </summary>
            override public void Refresh()
            {
                QLog.Debug("QCloud-Credential", "QCloud-Credential base Refresh...");
            }

            /// <summary>
            /// True when any value is empty or the end time is at or before now; with "1000;4600"
            /// it turns true once the clock reaches 4600. A string that fails to parse gives 0 and
            /// so always needs an update.
            /// </summary>
            public bool IsNeedUpdateNow()
            {
                if (string.IsNullOrEmpty(this.keyTime)) return true;
                if (string.IsNullOrEmpty(tmpSecretId)) return true;
                if (string.IsNullOrEmpty(tmpSecretKey)) return true;
                if (string.IsNullOrEmpty(token)) return true;

                //获取凭证有效期到期时间
                int time_line = this.keyTime.IndexOf(';');
                long keyTime = -1;
                long.TryParse(this.keyTime.Substring(time_line + 1), out keyTime);

                long currentTime = COSXML.Utils.TimeUtils.GetCurrentTime(COSXML.Utils.TimeUnit.SECONDS);
                if (keyTime > currentTime)
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// tmpkeyTime must use the "start;end" form, since IsNeedUpdateNow parses the text
            /// after the semicolon.
            /// </summary>
            public void SetQCloudCredential(string tmpSecretId, string tmpSecretKey, string tmpkeyTime, string sessionToken)
            {
                this.tmpSecretId = tmpSecretId;
                this.tmpSecretKey = tmpSecretKey;
                this.token = sessionToken;
                this.keyTime = tmpkeyTime;
            }

        }

        /// <summary>
        /// Must be set before upLoadFileAsync, which reads it as the target bucket.
        /// </summary>
        public string bucketName;

        private string appid = "";

        private CosXml cosXml = null;

        public event OneCloudDelegateOver onSuccess;

        public event OneCloudDelegateUpFile onUpLoad;

        /// <summary>
        /// Raised both by the SDK's fail callback and when the upload call throws.
        /// </summary>
        public event OneCloudDelegateOver onFild;

        /// <summary>
        /// Requests use HTTPS against the region given. The credential window runs for an hour from
        /// the time passed in.
        /// </summary>
        public OneCloud(string appid, string region, string secretId, string secretKey, string secretToken, long time)
        {
            this.appid = appid;
            CosXmlConfig config = new CosXmlConfig.Builder()
            .IsHttps(true)  //设置默认 HTTPS 请求
            .SetRegion(region)  //设置一个默认的存储桶地域
            .SetDebugLog(true)  //显示日志
            .Build();  //创建 CosXmlConfig 对象

            // Uses the same one-hour window as CustomQCloudCredentialProvider, from time to time +
            // 3600.
            QCloudCredentialProvider cosCredentialProvider = new DefaultSessionQCloudCredentialProvider(secretId, secretKey, time, time + 3600, secretToken);

            //初始化 CosXmlServer
            cosXml = new CosXmlServer(config, cosCredentialProvider);

        }


        /// <summary>
        /// A new TransferManager is built for each upload. The key names the object inside the
        /// bucket and must be unique there.
        /// </summary>
        public async Task upLoadFileAsync(string objectName, string filePath)
        {
            TransferConfig transferConfig = new TransferConfig();
            TransferManager transferManager = new TransferManager(this.cosXml, transferConfig);

            string bucket = this.bucketName;     //对象所在的存储桶
            string key = objectName;  //文件唯一性标识 objectKey 在存储桶中唯一
            string srcPath = filePath;
            COSXMLUploadTask uploadTask = new COSXMLUploadTask(bucket, key);

            uploadTask.SetSrcPath(srcPath);

            uploadTask.progressCallback = (completed, total) =>
            {
                onUpLoad(completed, total);
                // onSuccess comes from the progress report rather than from the awaited result;
                // for example, 500 of 500 bytes triggers it.
                if (completed >= total)
                {
                    onSuccess();
                }
            };

            uploadTask.failCallback = (clientExcepion, serviceException) =>
            {
                onFild();
            };

            try
            {
                COSXMLUploadTask.UploadTaskResult result =
                    await transferManager.UploadAsync(uploadTask);
                // The result info and any exception are written only to the console, and the task
                // itself completes normally in both cases.
                Console.WriteLine(result.GetResultInfo());
            }
            catch (Exception exception)
            {
                onFild();
                Console.WriteLine("CosException: " + exception.ToString());
            }
        }

        public delegate void OneCloudDelegateOver();

        public delegate void OneCloudDelegateUpFile(long completed, long total);
    }
}
