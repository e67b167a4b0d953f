using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;

namespace garneLix._selviza
{
    public class OneDownTask
    {
        public class downTask1001
        {
            public long now;
            public int id;
            string ff;
            string tf;
            public int status;//0=未开始，1=成功，2=失败,10=正在下
            public downTask1001(int id, string fromFile, string toFile)
            {
                ff = fromFile;
                tf = toFile;
                this.id = id;
                status = 0;
            }

            public void Do()
            {
                try
                {
                    FileStream fileStream = new FileStream(tf, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                    HttpWebRequest httpWebRequest = WebRequest.Create("http://"+ff) as HttpWebRequest;
                    HttpWebResponse httpWebResponse = httpWebRequest.GetResponse() as HttpWebResponse;
                    Stream stream = httpWebResponse.GetResponseStream();
                    byte[] array = new byte[1024];
                    now = 0;
                    int num = stream.Read(array, 0, array.Length);
                    now += num;
                    while (num > 0)
                    {
                        fileStream.Write(array, 0, num);
                        num = stream.Read(array, 0, array.Length);
                        now += num;
                    }
                    fileStream.Close();
                    stream.Close();
                    GarneLix.Root.RV.TInfo.downPack[id] = tf;
                    GarneLix.Root.RV.TInfo.save();
                    status = 1;
                }
                catch (Exception)
                {
                    status = 2;
                }
            }
        }

        public static Dictionary<int, downTask1001> tasks;
        static Thread thread;

        public static downTask1001 FindDownTask(int id)
        {
            if (tasks is null) return null;
            lock (tasks)
            {
                if (tasks.ContainsKey(id))
                {
                    // A finished or failed task goes, so the same id can be asked for again.
                    if (tasks[id].status == 1 || tasks[id].status == 2)
                    {
                        tasks.Remove(id);
                        return null;
                    }
                    else return tasks[id];
                }
                else return null;
            }
        }
        

        public static void DoDownTask(int id, string toFile, string fromFile)
        {
            if (tasks == null) tasks = new Dictionary<int, downTask1001>();
            lock (tasks)
            {
                if (tasks.ContainsKey(id))
                {
                    return;
                }
                else
                {
                    downTask1001 dow = new downTask1001(id, fromFile, toFile);
                    tasks.Add(id, dow);
                    dow.status = 10;
                    if (thread == null)
                    {
                        thread = new Thread(downFiles);
                        thread.IsBackground = true;
                        thread.Start();
                    }
                }
            }
        }

        static void downFiles()
        {
            while (true)
            {
                Thread.Sleep(10);
                KeyValuePair<int, downTask1001>[] copy;
                lock (tasks) copy = tasks.ToArray();
                foreach (var s in copy)
                {
                    if(s.Value.status == 10)
                    {
                        s.Value.Do();
                    }
                }
            }
        }


    }
}
