/*
 * A TCP client whose connect starts a background thread. That thread connects with a timeout, then
 * reads frames until the stream ends or the client is replaced or closed. The field client names
 * the current connection, and each thread compares it with its own TcpClient, so a replaced or
 * closed connection exits without reporting. Received frames and state changes are queued to
 * LoomRun, so handlers, events and NetEventCenter get them on the main thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using com.priravo.utils;

namespace com.priravo.net
{
    /// <summary>
    /// 消息处理: each frame the socket receives goes to every handler's decode.
    /// </summary>
    public class ChannelHandleContext
    {
        /// <summary>
        /// Called with the buffer already past the Int16 code, so an override reads only the body.
        /// </summary>
        public virtual void decode(ChannelHandleContext ctx, ByteBufferV0 inBuff, short code)
        {
        }
    }

    public delegate void KSocketEvent(KSocketClient ks);

    /// <summary>
    /// TCP客户端. Frame: int32 length of what follows, int16 protocol code, body.
    /// Connect and receive run on their own threads; every stat and every frame reaches the main
    /// thread through LoomRun.
    /// </summary>
    public class KSocketClient : ChannelHandleContext
    {
        public event KSocketEvent onConnect;
        public event KSocketEvent onDisconnect;
        public event KSocketEvent onClose;

        public int connectTimeOut = 5000;

        private readonly List<ChannelHandleContext> handlers = new List<ChannelHandleContext>();
        private volatile TcpClient client;
        private volatile bool connected;
        private volatile bool manualClose;

        public bool isConnected
        {
            get { return connected; }
        }

        public bool isManualClose()
        {
            return manualClose;
        }

        public void addHandler(ChannelHandleContext handler)
        {
            handlers.Add(handler);
        }

        public void connect(string ip, int port)
        {
            UnityEngine.Object.DontDestroyOnLoad(LoomRun.Instance);
            //替换已有的连接, 不报CLOSE
            TcpClient old = client;
            TcpClient c = new TcpClient();
            // The new client is published before the old one closes, so the old receive thread
            // finds itself replaced and reports neither disconnect nor CLOSE.
            client = c;
            connected = false;
            manualClose = false;
            if (old != null)
            {
                old.Close();
            }
            stat(GameStat.CONNECTING);
            new Thread(() => run(c, ip, port)) { IsBackground = true }.Start();
        }

        private void run(TcpClient c, string ip, int port)
        {
            try
            {
                // A refused or failed connect throws from Wait, and a timeout after connectTimeOut
                // milliseconds is turned into an exception, so both end in TIMEOUT.
                if (!c.ConnectAsync(ip, port).Wait(connectTimeOut))
                {
                    throw new TimeoutException();
                }
            }
            catch (Exception)
            {
                if (c == client)
                {
                    client = null;
                    c.Close();
                    stat(GameStat.TIMEOUT);
                }
                return;
            }
            if (c != client)
            {
                c.Close();
                return;
            }
            connected = true;
            stat(GameStat.CONN);
            try
            {
                BinaryReader reader = new BinaryReader(c.GetStream());
                while (c == client)
                {
                    byte[] head = reader.ReadBytes(4);
                    if (head.Length < 4) break;
                    int length = System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(head);
                    byte[] frame = reader.ReadBytes(length);
                    if (frame.Length < length) break;
                    // frame is declared inside the loop, so each queued call gets its own array.
                    LoomRun.QueueOnMainThread(() => dispatch(frame));
                }
            }
            catch (Exception)
            {
            }
            if (c == client)
            {
                client = null;
                connected = false;
                c.Close();
                // Queued ahead of the CLOSE stat, so onDisconnect runs before onNetStatChange and
                // onClose for the same drop. close() raises only CLOSE.
                LoomRun.QueueOnMainThread(() => { if (onDisconnect != null) onDisconnect(this); });
                stat(GameStat.CLOSE);
            }
        }

        private void dispatch(byte[] frame)
        {
            // Loops over a copy of the list, so a handler added during dispatch does not break the
            // loop. Each handler gets a fresh buffer, so every handler starts reading at the code.
            foreach (ChannelHandleContext handler in handlers.ToArray())
            {
                ByteBufferV0 buf = ByteBufferV0.Allocate(frame.Length);
                buf.WriteBytes(frame);
                handler.decode(this, buf, buf.ReadShort());
            }
        }

        private void stat(int s)
        {
            LoomRun.QueueOnMainThread(() =>
            {
                NetEventCenter.instance.dispatchNetStat(this, s);
                if (s == GameStat.CONN && onConnect != null) onConnect(this);
                if (s == GameStat.CLOSE && onClose != null) onClose(this);
            });
        }

        public void send(AbstratMessage msg)
        {
            TcpClient c = client;
            if (!connected || c == null)
            {
                return;
            }
            // A body of 8 bytes gives a length prefix of 10, covering the code and the body, and a
            // 14-byte frame.
            byte[] body = msg.write(ByteBufferV0.Allocate(256));
            ByteBufferV0 frame = ByteBufferV0.Allocate(body.Length + 6);
            frame.WriteInt(body.Length + 2);
            frame.WriteShort(msg.protocalCode);
            frame.WriteBytes(body);
            byte[] bytes = frame.ToArray();
            try
            {
                // Locking on the TcpClient keeps two sending threads from interleaving their
                // frames.
                lock (c)
                {
                    c.GetStream().Write(bytes, 0, bytes.Length);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 主动关闭: an open or opening connection is closed and reported as CLOSE.
        /// </summary>
        public void close()
        {
            // Set first so listeners handling this CLOSE can tell it came from close(); connect
            // clears it.
            manualClose = true;
            TcpClient c = client;
            if (c == null)
            {
                return;
            }
            // Clearing client before Close means that when the receive thread's read ends, it
            // finds itself replaced and skips its own CLOSE report.
            client = null;
            connected = false;
            c.Close();
            stat(GameStat.CLOSE);
        }
    }

    public class GameSocket : KSocketClient
    {
        public static readonly GameSocket instance = new GameSocket();
    }
}
