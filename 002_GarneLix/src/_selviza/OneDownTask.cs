/*
 * Queues file downloads by integer id and runs them on one background thread, which the first
 * request starts. DoDownTask adds a task marked as running, and the thread polls the table every
 * 10 ms, downloading each such task in turn. FindDownTask reports a pending task or clears a
 * finished one. Each success records the saved path in RV.TInfo.downPack under the same id.
 */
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
            /// <summary>
            /// Running count of bytes received in the current download.
            /// </summary>
            public long now;
            public int id;
            string fromFile;
            string toFile;
            public int status;//0=未开始，1=成功，2=失败,10=正在下
            public downTask1001(int id, string fromFile, string toFile)
            {
                this.fromFile = fromFile;
                this.toFile = toFile;
                this.id = id;
                status = 0;
            }

            public void Do()
            {
                try
                {
                    FileStream fileStream = new FileStream(toFile, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                    HttpWebRequest httpWebRequest = WebRequest.Create("http://"+fromFile) as HttpWebRequest;
                    HttpWebResponse httpWebResponse = httpWebRequest.GetResponse() as HttpWebResponse;
                    Stream stream = httpWebResponse.GetResponseStream();
                    byte[] buffer = new byte[1024];
                    now = 0;
                    int bytesRead = stream.Read(buffer, 0, buffer.Length);
                    now += bytesRead;
                    // Copies until a read returns 0; a read may return fewer than 1024 bytes, and
                    // now adds whatever arrived.
                    while (bytesRead > 0)
                    {
                        fileStream.Write(buffer, 0, bytesRead);
                        bytesRead = stream.Read(buffer, 0, buffer.Length);
                        now += bytesRead;
                    }
                    fileStream.Close();
                    stream.Close();
                    GarneLix.Root.RV.TInfo.downPack[id] = toFile;
                    GarneLix.Root.RV.TInfo.save();
                    status = 1;
                }
                catch (Exception)
                {
                    // Any failure, whether at open, request or read, ends with status 2 and no
                    // record in downPack.
                    status = 2;
                }
            }
        }

        public static Dictionary<int, downTask1001> tasks;
        static Thread thread;

        public static downTask1001 FindDownTask(int id)
        {
            // No table yet means no download was ever requested.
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
                // A repeated id is ignored while its entry exists, including a finished one until
                // FindDownTask removes it.
                if (tasks.ContainsKey(id))
                {
                    return;
                }
                else
                {
                    downTask1001 task = new downTask1001(id, fromFile, toFile);
                    tasks.Add(id, task);
                    // Marked as running at once so the polling thread picks it up.
                    task.status = 10;
                    // Only one worker thread is ever created; as a background thread it does not
                    // keep the process alive.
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
                // Works on a snapshot so the lock is released during slow downloads and new
                // requests can be added meanwhile.
                lock (tasks) copy = tasks.ToArray();
                foreach (var entry in copy)
                {
                    if(entry.Value.status == 10)
                    {
                        entry.Value.Do();
                    }
                }
            }
        }


    }
}
