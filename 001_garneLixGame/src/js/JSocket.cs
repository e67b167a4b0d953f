/*
 * Gives V8 script Int64 handles to socket objects. creatISocket stores each new ISocket under a
 * handle. The other methods look the handle up and forward the call. When the handle is unknown
 * they do nothing, or return false, -1 or an empty array. Network results reach script by building
 * a call expression from a stored function name and escaped string arguments, then running it on
 * the engine. Computer enumeration and message delivery each keep a single function name in a
 * field, so a later registration replaces the earlier name for every socket.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Net.Sockets;
using Microsoft.ClearScript.V8;

namespace garneLixGame.js
{
    public class JSocket
    {
        private V8ScriptEngine engine;
        Dictionary<Int64, ISocket> hashMap = null;
        /// <summary>
        /// Next handle to hand out. Handles start at 0 and grow by one, and nothing here removes
        /// them, so a handle stays valid for the life of this object.
        /// </summary>
        Int64 max;
        public JSocket(V8ScriptEngine engine)
        {
            max = 0;
            this.engine = engine;
            hashMap = new Dictionary<Int64, ISocket>();
        }

        /// <summary>
        /// The current value is returned before it is incremented, so the first socket gets 0 and
        /// the second gets 1.
        /// </summary>
        public Int64 creatISocket()//创建JISocket
        {
            ISocket jSocket = new ISocket();
            Int64 use = max;
            hashMap.Add(use, jSocket);
            max += 1;
            return use;
        }

        public string[] GetLocalIpAddress()
        {
            return ISocket.GetLocalIpAddress("");
        }

        private string EnumComputersFuncName;
        public void EnumComputers(int port, string func)
        {
            EnumComputersFuncName = func;
            ISocket.EnumComputers(port, new ISocket.ipdelegate(GetIps));
        }
        private void GetIps(string ip, int port)
        {
            // With stored name f and port 8000, the script run is f("escaped ip",8000). The name
            // goes in as written; only the ip is escaped.
            engine.Execute(EnumComputersFuncName + "(\"" + EscapeJs(ip) + "\"," + port.ToString() + ")");
        }
        public Boolean AddRuleForInbound(string name, string msg, string filename)
        {
            // The rule change runs on a background thread, so the true returned below comes at
            // once and says nothing about its outcome. The background thread also does not keep
            // the process alive.
            Thread th = new Thread(delegate () { AddRuleForInboundT(name, msg, filename); });
            th.IsBackground = true;
            th.Start();
            return true;
        }
        public void AddRuleForInboundT(string name, string msg, string filename)
        {
            ISocket.AddRuleForInbound(name, msg, filename);
        }
        public void StartServerSocket(Int64 id, string ip, int port)//开启服务端
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].StartServerSocket(ip, port);
            }
        }
        public void StartClientSocket(Int64 id, string ip, int port)//开启客户端
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].StartClientSocket(ip, port);
            }
        }
        public void CloseSocket(Int64 id)//关闭Socket
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].CloseSocket();
            }
        }
        public void Disconnect(Int64 id, string key)//断开某个客户端
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].Disconnect(key);
            }
        }
        public void SendToServer(Int64 id, int type, string tokey, string args, string msg)//向服务端发送消息
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].SendToServer(type, tokey, args, msg);
            }
        }
        public void SendToClient(Int64 id, string tokey, int type, string fKey, string args, string msg)//向某一客户端发送消息
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].SendToClient(tokey, type, fKey, args, msg);
            }
        }
        public void SendToAllClient(Int64 id, int type, string fkey, string args, string msg)//发送消息给所有客户端
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].SendToAllClient(type, fkey, args, msg);
            }
        }
        public string[] GetClientsKeys(Int64 id)
        {
            if (hashMap.ContainsKey(id))
            {
                ISocket socket = hashMap[id];
                // Keys are listed only for a server whose status is 1; a client, or any other
                // status, falls through to the empty array.
                if (socket.isServer && socket.status == 1)
                {
                    // The lock is held from reading Count to filling the last slot, so a writer
                    // locking the same object cannot change the collection between sizing the
                    // array and enumerating it.
                    lock (socket.clients)
                    {
                        string[] strs = new string[socket.clients.Count];
                        int i = 0;
                        foreach (KeyValuePair<string, System.Net.Sockets.Socket> item in socket.clients)
                        {
                            strs[i] = item.Key;
                            i++;
                        }
                        return strs;
                    }
                }
            }
            return new string[0];
        }
        public void SetBuffSize(Int64 id, int buffsize)
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].buffSize = buffsize;
            }
        }
        public Boolean GetIsServer(Int64 id)
        {
            if (hashMap.ContainsKey(id))
            {
                return hashMap[id].isServer;
            }
            return false;
        }
        public int GetStatus(Int64 id)
        {
            if (hashMap.ContainsKey(id))
            {
                return hashMap[id].status;
            }
            return -1;
        }
        private string CallJsFuc;
        public void CallMessage(Int64 id, string Jsfuc)
        {
            if (hashMap.ContainsKey(id))
            {
                // Every socket's handler reads this one field. Each call also adds the handler
                // again, so registering twice on one handle runs the function twice per message.
                CallJsFuc = Jsfuc;
                hashMap[id].getMessage += JSocket_getMessage;
            }
        }
        private void JSocket_getMessage(int type, string fKey, string args1, string args2)
        {
            // The type goes in as a bare number and the three strings quoted and escaped, giving
            // for example f(2,"k","a","b").
            engine.Execute(CallJsFuc + "(" + type.ToString() + ",\"" + EscapeJs(fKey) + "\",\"" + EscapeJs(args1) + "\",\"" + EscapeJs(args2) + "\")");
        }
        /// <summary>
        /// Makes a value fit inside a double-quoted JavaScript literal, with null becoming an empty
        /// string. Backslashes are doubled first, or the backslashes added for quotes and line
        /// breaks would be doubled too: a"b must become a\"b, not a\\"b. U+2028 and U+2029 are
        /// escaped because older JavaScript treats them as line breaks that end a string literal.
        /// </summary>
        private static string EscapeJs(string value)
        {
            if (value == null)
            {
                return "";
            }
            return value.Replace("\\", "\\\\")
                .Replace("\"", "\\\"")
                .Replace("\r", "\\r")
                .Replace("\n", "\\n")
                .Replace("\u2028", "\\u2028")
                .Replace("\u2029", "\\u2029");
        }
    }
}
