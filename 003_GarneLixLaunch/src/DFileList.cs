/*
 * Parses the downloaded file map into DFile entries, then streams each entry's bytes out of
 * update\resdata.r by offset and length so the caller can write them to disk.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace GarneLixLaunch
{
    public class DFileList
    {
        public DFileList(IRWFile read)
        {
            //用于版本检测，资源文件有多个，需要保证程序一直，但是这边可能以后用不上了
            string detect = read.ReadMs(6);
            // Only a map starting with the six bytes CDLIST is parsed; otherwise list stays null.
            if (detect.Equals("CDLIST"))
            {
                var = read.ReadInt();
                size = read.ReadInt();
                list = new List<DFile>();
                for (int i = 0; i < size; i++)
                {
                    list.Add(new DFile(read));
                }
            }
        }
        /// <summary>
        /// Lazy iterator: the archive is opened on the first MoveNext, and each entry gets its
        /// bytes just before it is yielded; the streams close only after the last entry has been
        /// enumerated.
        /// </summary>
        public IEnumerable<DFile> ReadFile()
        {
            FileStream fs = new FileStream(IVal.BasePath + @"update\resdata.r", FileMode.Open, FileAccess.Read, FileShare.Read);
            BinaryReader br = new BinaryReader(fs);
            for (int i = 0; i < list.Count; i++)
            {
                // point is an absolute byte offset from the start of resdata.r.
                fs.Seek(list[i].point, SeekOrigin.Begin);
                byte[] data = new byte[list[i].length];
                br.Read(data, 0, data.Length);
                list[i].bytes = data;
                yield return list[i];
            }
            fs.Flush();
            fs.Close();
            br.Close();
        }

        public int @var;
        public int size;
        public List<DFile> list;
    }
}
