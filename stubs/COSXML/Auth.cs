// Stand-in for the Tencent COS .NET SDK (COSXML): credentials and the provider the client asks
// for them before it signs a request.
namespace COSXML.Auth
{
    public abstract class QCloudCredentialProvider
    {
        public abstract QCloudCredentials GetQCloudCredentials();

        public abstract void Refresh();
    }

    public class QCloudCredentials
    {
        public string SecretId { get; }
        public string SignKey { get; }

        public QCloudCredentials(string secretId, string signKey)
        {
            SecretId = secretId;
            SignKey = signKey;
        }
    }

    public class SessionQCloudCredentials : QCloudCredentials
    {
        public string Token { get; }
        public string KeyTime { get; }

        public SessionQCloudCredentials(string secretId, string signKey, string token, string keyTime) : base(secretId, signKey)
        {
            Token = token;
            KeyTime = keyTime;
        }
    }
}
