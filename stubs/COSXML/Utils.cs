// Stand-in for the Tencent COS .NET SDK (COSXML): its HMAC and clock helpers, and the log.
using System;
using System.Security.Cryptography;
using System.Text;

namespace COSXML.Utils
{
    public enum TimeUnit
    {
        MILLISECONDS,
        SECONDS,
    }

    public static class TimeUtils
    {
        public static long GetCurrentTime(TimeUnit timeUnit)
        {
            DateTimeOffset now = DateTimeOffset.UtcNow;
            return timeUnit == TimeUnit.SECONDS ? now.ToUnixTimeSeconds() : now.ToUnixTimeMilliseconds();
        }
    }

    public static class DigestUtils
    {
        public static string GetHamcSha1ToHexString(string content, Encoding contentCharset, string key, Encoding keyCharset)
        {
            using (HMACSHA1 hmac = new HMACSHA1(keyCharset.GetBytes(key)))
            {
                return BitConverter.ToString(hmac.ComputeHash(contentCharset.GetBytes(content))).Replace("-", "").ToLowerInvariant();
            }
        }
    }
}

namespace COSXML.Log
{
    public static class QLog
    {
        public static void Debug(string tag, string message)
        {
            Console.WriteLine(tag + ": " + message);
        }
    }
}

namespace COSXML.Callback
{
    public delegate void OnProgressCallback(long completed, long total);

    public delegate void OnFailedCallback(COSXML.CosException.CosClientException clientEx, COSXML.CosException.CosServerException serverEx);
}

namespace COSXML.CosException
{
    public class CosClientException : Exception
    {
        public int errorCode;

        public CosClientException(int errorCode, string message) : base(message)
        {
            this.errorCode = errorCode;
        }
    }

    /// <summary>
    /// Unlike the SDK's, this stub keeps only status code and message, not error code or request
    /// id.
    /// </summary>
    public class CosServerException : Exception
    {
        public int statusCode;

        public CosServerException(int statusCode, string message) : base(message)
        {
            this.statusCode = statusCode;
        }
    }
}
