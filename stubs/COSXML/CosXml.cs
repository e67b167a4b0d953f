// Stand-in for the Tencent COS .NET SDK (COSXML), which no served package holds: the client,
// its config and credential classes as OneCloud calls them. CosXmlServer keeps "the cloud" in a
// local folder: <COSXML_LOCAL_DIR or the program's folder\cos>\<bucket>\<key>.
using COSXML.Auth;
using System;
using System.IO;

namespace COSXML
{
    public interface CosXml
    {
    }

    public class CosXmlConfig
    {
        public bool isHttps;
        public string region;
        public bool isDebugLog;

        public class Builder
        {
            private readonly CosXmlConfig config = new CosXmlConfig();

            public Builder IsHttps(bool isHttps) { config.isHttps = isHttps; return this; }

            public Builder SetRegion(string region) { config.region = region; return this; }

            public Builder SetDebugLog(bool isDebug) { config.isDebugLog = isDebug; return this; }

            public CosXmlConfig Build() { return config; }
        }
    }

    public class CosXmlServer : CosXml
    {
        public CosXmlConfig Config { get; }
        public QCloudCredentialProvider CredentialProvider { get; }

        public CosXmlServer(CosXmlConfig config, QCloudCredentialProvider qcloudCredentailProvider)
        {
            Config = config;
            CredentialProvider = qcloudCredentailProvider;
        }

        /// <summary>The folder that stands for the buckets.</summary>
        public static string LocalDir
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("COSXML_LOCAL_DIR");
                return string.IsNullOrEmpty(dir) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cos") : dir;
            }
        }
    }
}
