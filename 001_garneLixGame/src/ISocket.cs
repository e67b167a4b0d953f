/*
 * Runs a small TCP message relay in which one instance acts as server or client depending on which
 * start method is called, plus helpers that list local addresses, scan the local subnet for hosts
 * listening on a port, and add a Windows Firewall inbound rule. Each message is four fields joined
 * by 'Φ' (type, key, args1, args2), UTF-8 encoded and prefixed with its byte length by
 * MakeMessage, then reassembled by ReadMessage. The server gives each accepted socket a key, keeps
 * it in the shared clients dictionary, and runs ReceiveData on its own thread; that thread raises
 * getMessage and relays type 0 to everyone and type 1 to one key. A client runs ClientRun on a
 * background thread and sends with SendToServer. The send methods do nothing until a start method
 * has set status to 1 with the matching isServer value.
 */
using NetFwTypeLib;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace garneLixGame
{
    public class ISocket
    {
        /// <summary>
        /// 메시지 수신 이벤트
        /// </summary>
        /// <param name="type">구분</param>
        /// <param name="fKey">보낸사람</param>
        /// <param name="args1">주고받을 데이트1</param>
        /// <param name="args2">주고받을 데이터2</param>
        public delegate void ifdelegate(int type, string fKey, string args1, string args2);
        /// <summary>
        /// Raised on background receive threads, so handlers do not run on the thread that started
        /// the socket. Any exception a handler throws ends that receive loop as if the connection
        /// had dropped.
        /// </summary>
        public event ifdelegate getMessage;

        /// <summary>
        /// getLocalIpAddress 로컬에 세팅된 ip어드레스 구하기
        /// </summary>
        /// <param name="netType">AddressFamily 이름 (빈 문자열이면 전체)</param>
        /// <returns>세팅된 ip어드레스 목록</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string[] GetLocalIpAddress(string netType = "InterNetwork")
        {
            string host = Dns.GetHostName();
            IPAddress[] addr = Dns.GetHostAddresses(host);

            List<string> answer = new List<string>();
            // netType is compared with AddressFamily.ToString(), so "InterNetwork" selects IPv4
            // and "InterNetworkV6" selects IPv6. An empty string keeps every address, and a null
            // value matches nothing, which gives an empty array.
            if (netType == string.Empty)
            {
                for (int i = 0; i < addr.Length; i++)
                {
                    answer.Add(addr[i].ToString());
                }
            }
            else
            {
                for (int i = 0; i < addr.Length; i++)
                {
                    if (addr[i].AddressFamily.ToString() == netType)
                    {
                        answer.Add(addr[i].ToString());
                    }
                }
            }
            return answer.ToArray();
        }

        /// <summary>
        /// These statics are shared by every pending ping callback. A reply is probed with the port
        /// and delegate stored by the most recent EnumComputers call.
        /// </summary>
        private static int EnumPort;
        public delegate void ipdelegate(string ip, int port);
        private static ipdelegate Ipdel;

        /// <summary>
        /// EnumComputers 지정한 네트워크영역을 전체 핑검색, ipdel 찾으면 호출
        /// </summary>
        /// <param name="port">응답한 컴퓨터에 접속을 확인할 포트</param>
        /// <param name="ipdel">ip와 함께 호출될 메소드</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void EnumComputers(int port, ipdelegate ipdel)
        {
            EnumPort = port;
            Ipdel = ipdel;

            string[] adds = GetLocalIpAddress();
            // Takes the last IPv4 address of the host, so the host needs at least one IPv4
            // address. Only its first three octets are kept, which means the scan treats the
            // network as a /24.
            string localIp = adds[adds.Length - 1];
            string[] octets = localIp.Split('.');
            try
            {
                for (int i = 1; i <= 255; i++)
                {
                    Ping myPing = new Ping();
                    myPing.PingCompleted +=
                      new PingCompletedEventHandler(_myPing_PingCompleted);
                    string address = octets[0] + "." + octets[1] + "." + octets[2] + "." + i.ToString();
                    myPing.SendAsync(address, 1000, null);
                }
            }
            catch { }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void _myPing_PingCompleted(object sender, PingCompletedEventArgs e)
        {
            // Only a successful ping reply leads to a blocking TCP connect to EnumPort. The
            // delegate is invoked only when that connect succeeds, and every failure is swallowed.
            if (e.Reply != null && e.Reply.Status == IPStatus.Success)
            {
                string ipaddress = e.Reply.Address.ToString();
                IPAddress ipd = IPAddress.Parse(ipaddress);
                IPEndPoint ipe_temp = new IPEndPoint(ipd, EnumPort);
                TcpClient tc = null;
                try
                {
                    tc = new TcpClient();
                    tc.Connect(ipe_temp);
                    Ipdel?.Invoke(ipaddress, EnumPort);
                    tc.Close();
                }
                catch { }
            }
        }

        /// <summary>
        /// AddRuleForInbound, 윈도우방화벽에서 지정한 실행 파일의 인바운드 TCP를 허용한다.
        /// </summary>
        /// <param name="name">방화벽에 나타날 네임(정보가 없을 경우만 정보 생성)</param>
        /// <param name="msg">설명</param>
        /// <param name="filename">허용할 실행 파일 이름</param>
        /// <returns>결과</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool AddRuleForInbound(string name, string msg, string filename)
        {
            // Creates the Windows Firewall policy through its COM ProgID, so this works only on
            // Windows.
            INetFwPolicy2 firewallPolicy = (INetFwPolicy2)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwPolicy2"));
            foreach (INetFwRule rule in firewallPolicy.Rules)
            {
                // A rule with the same name counts as success, and its settings are not compared
                // with the new ones.
                if (rule.Name == name)
                {
                    return true;
                }
            }

            INetFwRule newRule = (INetFwRule)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwRule"));
            newRule.Name = name;
            newRule.Description = msg;
            newRule.Direction = NET_FW_RULE_DIRECTION_.NET_FW_RULE_DIR_IN;
            newRule.Protocol = 6; // TCP
            // The path is a plain concatenation, so any directory separator has to be part of
            // BasePath or filename already.
            newRule.ApplicationName = IVal.BasePath + filename;
            newRule.Action = NET_FW_ACTION_.NET_FW_ACTION_ALLOW;
            newRule.Enabled = true;

            try
            {
                // A failure to add the rule is reported as false, with the exception message
                // written to the console.
                firewallPolicy.Rules.Add(newRule);
                return true;
            }
            catch (Exception err)
            {
                System.Console.WriteLine("Added Rule  Exception : " + err.Message);
                return false;
            }

        }

        /// <summary>
        /// On the server this is the listening socket, and on the client it is the connected
        /// socket. Each entry in clients maps a generated key to one accepted socket, and every
        /// thread that touches the dictionary locks on it.
        /// </summary>
        Socket socket = null;
        public Dictionary<string, Socket> clients = new Dictionary<string, Socket>();
        Thread threadMain;

        /// <summary>
        /// Sets the receive buffer size in KiB, so 8 gives 8192 bytes. The value is read when a
        /// receive loop starts.
        /// </summary>
        public int buffSize = 8;
        public bool isServer = false;
        /// <summary>
        /// Set to 1 by the start methods and back to 0 by CloseSocket. The send methods check it.
        /// </summary>
        public int status = 0;

        /// <summary>
        /// startServerSocket 서버로 시작, 메인스레드가 계속 실행(블럭 없음)
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void StartServerSocket(string ip, int port)
        {
            socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            IPAddress ipa = IPAddress.Parse(ip);
            IPEndPoint ipe = new IPEndPoint(ipa, port);
            socket.Blocking = true;
            // Bind or Listen throw on failure before any flag is set, and status then stays 0.
            socket.Bind(ipe);
            socket.Listen(32);
            threadMain = new Thread(ServerRun);
            threadMain.IsBackground = true;
            threadMain.Start();
            isServer = true;
            status = 1;
        }

        /// <summary>
        /// startClientSocket 클라이언트로 시작, 메인스레드가 계속 실행(블럭 없음)
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void StartClientSocket(string ip, int port)
        {
            socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            IPAddress ipa = IPAddress.Parse(ip);
            IPEndPoint ipe = new IPEndPoint(ipa, port);
            socket.Blocking = true;
            // Connect blocks until the connection is made or throws. status is set before the
            // reader thread starts.
            socket.Connect(ipe);
            isServer = false;
            status = 1;

            threadMain = new Thread(ClientRun);
            threadMain.IsBackground = true;
            threadMain.Start();
        }

        /// <summary>
        /// closeSocket 소켓을 종료시킨다.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CloseSocket()
        {
            // Returns at once unless the socket was started. On the server only the listener is
            // closed, which makes Accept throw and ServerRun exit, while accepted client sockets
            // stay open. On the client, Close makes ClientRun's Receive throw, and ClientRun then
            // calls CloseSocket again, which returns early because status is already 0.
            if (status != 1) return;
            if (!isServer) socket.Shutdown(SocketShutdown.Both);
            socket.Close();
            status = 0;
            if (getMessage != null)
            {
                // Removing the delegate from itself empties the invocation list, so every handler
                // is detached.
                getMessage -= getMessage;
            }
            socket = null;
        }

        /// <summary>
        /// disconnect 키로 지정된 클라이언트 접속을 해제한다.
        /// </summary>
        /// <param name="key"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Disconnect(string key)
        {
            lock (clients)
            {
                if (clients.ContainsKey(key))
                {
                    // Only closes the socket and leaves the dictionary entry in place. The
                    // ReceiveData thread for that key then fails on Receive, and its catch removes
                    // the key and broadcasts "byebye".
                    clients[key].Close();
                }
            }
        }

        /// <summary>
        /// clientRun 클라이언트 실행(메인루프가 됨), 서버에서 오저은 메세지(무한루프)
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ClientRun()
        {
            byte[] buffer = new byte[1024 * buffSize];
            List<byte> pending = new List<byte>();
            while (true)
            {
                Array.Clear(buffer, 0, buffer.Length);
                try
                {
                    string str = ReadMessage(socket, buffer, pending);
                    string[] inStr = str.Split('Φ');
                    // The message needs at least four 'Φ'-separated fields and a numeric first
                    // field. Otherwise Split or Parse throws, and the catch closes the connection
                    // just as it would on a real disconnect.
                    getMessage?.Invoke(int.Parse(inStr[0]), inStr[1], inStr[2], inStr[3]);
                }
                catch (Exception e)
                {
                    CloseSocket();
                    System.Console.WriteLine("소켓 종료됨 " + e.Message);
                    return;
                }
            }
        }

        /// <summary>
        /// sendToServer ClientSocket에서서버로 메시지 송신
        /// </summary>
        /// <param name="type">구분</param>
        /// <param name="tokey">받는사람</param>
        /// <param name="args">주고받을 데이트1</param>
        /// <param name="msg">주고받을 데이트2</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SendToServer(int type, string tokey, string args, string msg)
        {
            // Silently does nothing unless the instance was started as a client. No field may
            // contain 'Φ', because the receiver would then split the message into extra fields and
            // read the wrong values.
            if ((!isServer) && (status == 1))
            {
                string senderbyte = type.ToString() + "Φ" + tokey + "Φ" + args + "Φ" + msg;
                socket.Send(MakeMessage(senderbyte));
            }
        }

        /// <summary>
        /// serverRun 서버 실행(메인루프가됨)
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ServerRun()
        {
            System.Console.WriteLine("Server startted");
            while (true)
            {
                Socket sc = null;
                try
                {
                    // Accept throws once CloseSocket closes the listener, and this thread then
                    // ends.
                    sc = socket.Accept();
                }
                catch (Exception)
                {
                    return;
                }
                string key = MakerKey();
                lock (clients) clients.Add(key, sc);
                // The newcomer is already in clients, so it also receives this type 0 "hello" with
                // its own key. That arrives before the "connect" message sent from ReceiveData.
                // The one-second sleep delays both the newcomer's receive thread and the next
                // Accept.
                SendToAllClient(0, "system", "hello", key);
                Thread.Sleep(1000);
                Thread thread = new Thread(() => ReceiveData(sc, key));
                thread.IsBackground = true;
                thread.Start();
            }
        }

        /// <summary>
        /// sendToClient ServerSocket에서 클라이언트로 메시지 송신
        /// </summary>
        /// <param name="tokey">받을사람의 키</param>
        /// <param name="type">구분</param>
        /// <param name="fKey">보내는사람</param>
        /// <param name="args">주고받을 데이트1</param>
        /// <param name="msg">주고받을 데이트2</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SendToClient(string tokey, int type, string fKey, string args, string msg)
        {
            if ((isServer) && (status == 1))
            {
                string senderbyte = type.ToString() + "Φ" + fKey + "Φ" + args + "Φ" + msg;
                Socket sc = null;
                // The lookup happens under the lock and the send outside it. An unknown key sends
                // nothing, and a failed send drops the recipient from clients.
                lock (clients) clients.TryGetValue(tokey, out sc);
                if (sc != null)
                {
                    try
                    {
                        sc.Send(MakeMessage(senderbyte));
                        if (IVal.DEBUG) System.Console.WriteLine($"Direct    Data {tokey} send : " + senderbyte);
                    }
                    catch (Exception)
                    {
                        lock (clients) clients.Remove(tokey);
                    }
                }
            }
        }

        /// <summary>
        /// sendToAllClient 연결된 Client에 모두에게 메시지를 보냄
        /// </summary>
        /// <param name="type">구분</param>
        /// <param name="fkey">보내는 사람</param>
        /// <param name="args">주고받을 데이트1</param>
        /// <param name="msg">주고받을 데이트2</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SendToAllClient(int type, string fkey, string args, string msg)
        {
            if ((isServer) && (status == 1))
            {
                string senderbyte = type.ToString() + "Φ" + fkey + "Φ" + args + "Φ" + msg;
                List<KeyValuePair<string, Socket>> all;
                // Copies the entries so the sends run outside the lock and so removals during the
                // loop do not change the collection being iterated.
                lock (clients) all = new List<KeyValuePair<string, Socket>>(clients);
                foreach (KeyValuePair<string, Socket> s1 in all)
                {
                    try
                    {
                        s1.Value.Send(MakeMessage(senderbyte));
                    }
                    catch (Exception)
                    {
                        lock (clients) clients.Remove(s1.Key);
                    }
                }
                if (IVal.DEBUG) System.Console.WriteLine("All Data send : " + senderbyte);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReceiveData(Socket sc, string key)
        {
            string ep;
            try
            {
                // RemoteEndPoint throws if the socket was already closed.
                ep = sc.RemoteEndPoint.ToString();
            }
            catch (Exception)
            {
                // the client closed before its receiver started
                lock (clients) clients.Remove(key);
                return;
            }
            System.Console.WriteLine(ep + " 님 입장 (Key)" + key);

            // 새로 입장한 사람에게 자신의 키 정보를 보냄
            SendToClient(key, 0, "system", "connect", key);

            byte[] buffer = new byte[1024 * buffSize];
            List<byte> pending = new List<byte>();
            while (true)
            {
                try
                {
                    Array.Clear(buffer, 0, buffer.Length);
                    string str = ReadMessage(sc, buffer, pending);
                    string[] inStr = str.Split('Φ');
                    // The sender passed to getMessage is always this connection's key, whatever
                    // field 1 contains.
                    getMessage?.Invoke(int.Parse(inStr[0]), key, inStr[2], inStr[3]);
                    // The string comparison means a first field of "00" parses to type 0 for
                    // getMessage but is neither broadcast nor forwarded. Type 0 goes to every
                    // client, including the sender. Type 1 goes to the key named in field 1, with
                    // this key as sender. Any other type is only raised locally.
                    if (inStr[0] == "0")
                    {
                        SendToAllClient(0, key, inStr[2], inStr[3]);
                    }
                    else if (inStr[0] == "1")
                    {
                        SendToClient(inStr[1], 1, key, inStr[2], inStr[3]);
                    }
                }
                catch (Exception)
                {
                    // A disconnect, a malformed message, or a handler exception all end up here.
                    // The socket itself is not closed in this path.
                    lock (clients) clients.Remove(key);
                    SendToAllClient(0, "system", "byebye", key);
                    getMessage?.Invoke(0, "system", "byebye", key);
                    System.Console.WriteLine(ep + " 님 퇴장하셨습니다.(Key)" + key);
                    return;
                }
            }
        }

        // 메시지 앞에 UTF-8 바이트 길이(Int32)를 붙임
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static byte[] MakeMessage(string str)
        {
            byte[] data = Encoding.UTF8.GetBytes(str);
            byte[] message = new byte[4 + data.Length];
            // BitConverter writes the length in the machine's byte order, so both ends must share
            // it. For example, "1ΦxΦyΦz" is 10 UTF-8 bytes (each 'Φ' takes 2), which gives a
            // 14-byte message.
            BitConverter.GetBytes(data.Length).CopyTo(message, 0);
            data.CopyTo(message, 4);
            return message;
        }

        // 길이가 붙은 메시지 하나를 읽음, 뒤에 온 바이트는 pending에 남김 (연결이 끊기면 예외)
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static string ReadMessage(Socket sc, byte[] buffer, List<byte> pending)
        {
            // Loops until the 4-byte header and the full body it announces are buffered, because
            // one Receive may return part of a message or several messages. Example: with a header
            // of 10 and 19 bytes pending, 10 body bytes are returned and 5 bytes stay for the next
            // call, which is why pending lives for the whole connection.
            while (pending.Count < 4 || pending.Count < 4 + BitConverter.ToInt32(pending.GetRange(0, 4).ToArray(), 0))
            {
                int received = sc.Receive(buffer);
                // A zero-byte read means the peer closed the connection, and it is turned into an
                // exception so the callers' catch blocks handle it.
                if (received == 0) throw new SocketException((int)SocketError.ConnectionReset);
                pending.AddRange(new ArraySegment<byte>(buffer, 0, received));
            }
            int length = BitConverter.ToInt32(pending.GetRange(0, 4).ToArray(), 0);
            string str = Encoding.UTF8.GetString(pending.GetRange(4, length).ToArray());
            pending.RemoveRange(0, 4 + length);
            return str;
        }

        // 키를 생성함.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        string MakerKey()
        {
            // Builds "IF-", then the milliseconds from the next two lines, then four characters
            // drawn from these 36 symbols, for example "IF-<milliseconds>-X3K9". clients.Add
            // requires the key not to be in use already.
            string[] tmp = new string[] { "0","1","2","3","4","5","6","7","8","9","A","B","C","D","E","F","G","H","I","J",
                "K","L","M","N","O","P","Q","R","S","T","U","V","W","X","Y","Z"};
            Random r = new Random();
            // The epoch is converted to local time and compared with local Now, so the difference
            // approximates milliseconds since the Unix epoch.
            DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            long ct1 = (long)(System.DateTime.Now - startTime).TotalMilliseconds;
            return "IF-" + ct1.ToString() + "-" + tmp[r.Next(tmp.Length)] + tmp[r.Next(tmp.Length)] + tmp[r.Next(tmp.Length)] + tmp[r.Next(tmp.Length)];
        }
    }
}
