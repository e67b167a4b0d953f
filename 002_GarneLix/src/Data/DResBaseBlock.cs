/*
 * Holds one tile resource's id and name, converts them to and from the project's binary data
 * through ReadData and WriteData, and finds the tile's picture in the project's Block folder.
 */
using GarneLix.Root;
using System;
using System.IO;
using System.Windows.Media.Imaging;

namespace GarneLix.Data
{
    //图块资源
    [Serializable()]
    public class DResBaseBlock
    {
        public short id;
        public string name;
        /// <summary>
        /// 绘制方式：DBlock.AutoRectU 的下标，0 为单格图块（不写进文件）
        /// </summary>
        public int drawType;
        /// <summary>
        /// 读取顺序与 write() 相同：id，name。
        /// </summary>
        public DResBaseBlock(ReadData rd)
        {
            id = rd.ReadShort();
            name = rd.ReadString();
        }
        /// <summary>
        /// Only id and name go into the bytes, so drawType is not read back and keeps the int
        /// default of 0.
        /// </summary>
        public byte[] write()
        {
            WriteData wd = new WriteData();
            wd.aShort(id);
            wd.aString(name);
            return wd.getByts();
        }
        /// <summary>
        /// 图块图片：工程目录 Block/ 下以图块名命名的 png；没有这个文件时为 null（空白）
        /// </summary>
        public BitmapImage getBitmapImage()
        {
            string path = RV.WorkPath + "Block/" + name + ".png";
            return File.Exists(path) ? RF.CacheGet(path) : null;
        }
    }
}
