using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.ClearScript;
using Microsoft.ClearScript.V8;

namespace garneLixGame.js
{
    /// <summary>
    /// Script-facing wrapper that runs script source on background threads reached through numeric
    /// handles.
    /// </summary>
    public class JThread
    {
        private V8ScriptEngine engine;
        Dictionary<Int64, Thread> hashMap = null;
        Int64 max;
        public JThread(V8ScriptEngine engine)
        {
            max = 0;
            this.engine = engine;
            hashMap = new Dictionary<Int64, Thread>();
        }
        public Int64 creatThread(string fuc)
        {
            // The script runs on the new thread against the same engine the caller uses; a script
            // error or an interrupt by stop ends only this thread and is logged.
            Thread th = new Thread(delegate () 
            {
                try
                {
                    engine.Execute(fuc);
                }
                catch (ThreadAbortException e)
                {
                    Console.WriteLine(e.Message);
                }
                catch (Exception e) when (e is IScriptEngineException)
                {
                    Console.WriteLine(e.Message);
                }
            });
            // Background, so a running script thread does not keep the process alive on exit.
            th.IsBackground = true;
            Int64 use = max;
            // Threads are stored unstarted and never removed; start must be called separately.
            hashMap.Add(use, th);
            max += 1;
            return use;
        }
        public void start(Int64 id)
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].Start();
            }
        }
        public void stop(Int64 id)
        {
            if (hashMap.ContainsKey(id))
            {
                // The engine runs one script at a time, so a thread's script can be running only when
                // it calls stop itself: interrupt it. Aborting a thread that has started would leave
                // the engine locked, so only one not yet started is aborted (it ends when started).
                if (hashMap[id] == Thread.CurrentThread) engine.Interrupt();
                else if ((hashMap[id].ThreadState & ThreadState.Unstarted) != 0) hashMap[id].Abort();
            }
        }
        public void sleep(int time)
        {
            Thread.Sleep(time);
        }
    }
}
