/*
 * Holds one decoded, frozen bitmap for a file together with the file's last write time, so a cache
 * can ask checkFile whether the file changed and call updateFile to reread it.
 */
using System;
using System.IO;
using System.Windows.Media.Imaging;

namespace garneLix.Root
{
    /// <summary>
    /// 缓存的图片：记住文件的修改时间，文件变化后可以重新读取
    /// width、height 是解码宽高（0 为原尺寸），rotation 是旋转（0-3，每级 90 度）
    /// </summary>
    public class RC
    {
        public BitmapImage bi;
        private DateTime time;

        public RC(string key, int width, int height, int rotation)
        {
            updateFile(key, width, height, rotation);
        }

        /// <summary>
        /// 文件在读取后被改过
        /// </summary>
        public bool checkFile(string key)
        {
            return File.GetLastWriteTime(key) != time;
        }

        public void updateFile(string key, int width, int height, int rotation)
        {
            time = File.GetLastWriteTime(key);
            bi = Load(key, width, height, rotation);
        }

        // 读入整个文件后解码（不锁文件，可跨线程使用）；不是文件时为 null
        internal static BitmapImage Load(string path, int width, int height, int rotation)
        {
            if (!File.Exists(path)) return null;
            BitmapImage image = new BitmapImage();
            image.BeginInit();
            image.CacheOption = BitmapCacheOption.OnLoad;
            // Reading all bytes into memory leaves the file unlocked. OnLoad decodes during
            // EndInit, and Freeze lets other threads use the image.
            image.StreamSource = new MemoryStream(File.ReadAllBytes(path));
            if (width > 0) image.DecodePixelWidth = width;
            if (height > 0) image.DecodePixelHeight = height;
            // Only the low two bits count, so 5 becomes 1, a 90 degree turn.
            image.Rotation = (Rotation)(rotation & 3);
            image.EndInit();
            image.Freeze();
            return image;
        }
    }
}
