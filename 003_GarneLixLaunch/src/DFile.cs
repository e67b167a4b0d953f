/*
 * Holds one entry of the update file map: where its bytes sit in the resource archive, how many
 * there are, and the relative path to write them to.
 */
using System;

namespace GarneLixLaunch
{
    public class DFile
    {
        public DFile()
        {
            from = 0;
            point = 0;
            length = 0;
            name = "";
        }
        /// <summary>
        /// Reads fields in stream order: three int32 values, then a length-prefixed UTF-8 name;
        /// bytes stays null until DFileList.ReadFile fills it.
        /// </summary>
        public DFile(IRWFile read)
        {
            from = read.ReadInt();
            point = read.ReadInt();
            length = read.ReadInt();
            name = read.ReadString();
        }
        public int from;
        public int point;
        public int length;
        public String name;
        public byte[] bytes;
    }

}
