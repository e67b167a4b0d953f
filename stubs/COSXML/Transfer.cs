// Stand-in for the Tencent COS .NET SDK (COSXML): the transfer manager's upload task. The
// client signs with its provider's credentials as the SDK does, then copies the source file into
// its bucket folder (CosXmlServer.LocalDir), reporting progress and failure through the task's
// callbacks; a failed upload also faults the returned Task.
using COSXML.Callback;
using COSXML.CosException;
using COSXML.Model.Object;
using System;
using System.IO;
using System.Threading.Tasks;

namespace COSXML.Model.Object
{
    public class PutObjectRequest
    {
        public string Bucket { get; }
        public string Key { get; }
        public string SrcPath { get; }

        public PutObjectRequest(string bucket, string key, string srcPath)
        {
            Bucket = bucket;
            Key = key;
            SrcPath = srcPath;
        }

        /// <summary>Writes the object into the bucket folder and returns its ETag (the MD5).</summary>
        public string Put(string localDir, OnProgressCallback progress)
        {
            if (string.IsNullOrEmpty(Bucket) || string.IsNullOrEmpty(Key))
            {
                throw new CosClientException(10000, "bucket and key must not be empty");
            }
            if (SrcPath == null || !File.Exists(SrcPath))
            {
                throw new CosClientException(10002, "source file not found: " + SrcPath);
            }
            string target = Path.Combine(localDir, Bucket, Key.TrimStart('/').Replace('\\', '/'));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            long total;
            long completed = 0;
            using (FileStream from = File.OpenRead(SrcPath))
            using (FileStream to = File.Create(target))
            {
                byte[] buffer = new byte[64 * 1024];
                total = from.Length;
                int n;
                while ((n = from.Read(buffer, 0, buffer.Length)) > 0)
                {
                    to.Write(buffer, 0, n);
                    completed += n;
                    if (completed < total)
                    {
                        progress?.Invoke(completed, total);
                    }
                }
            }
            // The end is reported once the copy is closed: whole, and no longer locked.
            progress?.Invoke(completed, total);
            using (var md5 = System.Security.Cryptography.MD5.Create())
            using (FileStream stored = File.OpenRead(target))
            {
                return BitConverter.ToString(md5.ComputeHash(stored)).Replace("-", "").ToLowerInvariant();
            }
        }
    }
}

namespace COSXML.Transfer
{
    public class TransferConfig
    {
    }

    public class COSXMLUploadTask
    {
        public OnProgressCallback progressCallback;
        public OnFailedCallback failCallback;
        public string Bucket { get; }
        public string Key { get; }
        public string SrcPath { get; private set; }

        public COSXMLUploadTask(string bucket, string key)
        {
            Bucket = bucket;
            Key = key;
        }

        public void SetSrcPath(string srcPath)
        {
            SrcPath = srcPath;
        }

        public class UploadTaskResult
        {
            public int httpCode;
            public string eTag;
            public string key;

            public string GetResultInfo()
            {
                return httpCode + " " + key + " ETag: " + eTag;
            }
        }
    }

    public class TransferManager
    {
        private readonly CosXmlServer cosXml;

        public TransferManager(CosXml cosXml, TransferConfig transferConfig)
        {
            this.cosXml = (CosXmlServer)cosXml;
        }

        public Task<COSXMLUploadTask.UploadTaskResult> UploadAsync(COSXMLUploadTask uploadTask)
        {
            return Task.Run(() =>
            {
                try
                {
                    // Signing needs the credentials; a provider that cannot give them fails the upload.
                    cosXml.CredentialProvider.GetQCloudCredentials();
                    string eTag = new PutObjectRequest(uploadTask.Bucket, uploadTask.Key, uploadTask.SrcPath)
                        .Put(CosXmlServer.LocalDir, uploadTask.progressCallback);
                    return new COSXMLUploadTask.UploadTaskResult { httpCode = 200, eTag = eTag, key = uploadTask.Key };
                }
                catch (Exception e)
                {
                    CosClientException clientEx = e as CosClientException ?? new CosClientException(10003, e.Message);
                    uploadTask.failCallback?.Invoke(clientEx, null);
                    throw clientEx;
                }
            });
        }
    }
}
