// Stand-in for the game's web server and game server (hosts, not rebuilt): accounts in memory,
// version, login and registration over HTTP, and the game's TCP protocol in the client's wire
// format, written with the project's own ByteBufferV0 and messages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using com.priravo.game.fisher.message;
using com.priravo.game.message;
using com.priravo.gate;
using com.priravo.gate.message;
using com.priravo.net;
using com.priravo.room.message;
using com.priravo.utils;

namespace GameServer
{
    public class Account
    {
        public int id;
        public string name, md5, nickname;
        public int money;
    }

    public class Server
    {
        private readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
        private readonly Dictionary<string, Account> tokens = new Dictionary<string, Account>();
        private readonly Dictionary<TcpClient, Account> players = new Dictionary<TcpClient, Account>();
        private readonly string wwwDir;
        private HttpListener web;
        private TcpListener game;
        private int nextId = 1000, nextInstance = 1;
        public int newestVersion = 1;
        public string downloadUrl = "http://127.0.0.1/download/fisher.apk";
        /// <summary>What the server printed, for the tests to read.</summary>
        public readonly List<string> printed = new List<string>();

        public Server(string accountsFile, string wwwDir)
        {
            this.wwwDir = wwwDir;
            foreach (string line in File.ReadAllLines(accountsFile).Where(l => l.Trim() != "" && !l.StartsWith("#")))
            {
                string[] f = line.Split(' ');
                addAccount(f[0], f[1], f[2], int.Parse(f[3]));
            }
        }

        private Account addAccount(string name, string md5, string nickname, int money)
        {
            var a = new Account { id = nextId++, name = name, md5 = md5, nickname = nickname, money = money };
            accounts[name] = a;
            return a;
        }

        private void print(string line)
        {
            lock (printed) printed.Add(line);
            Console.WriteLine(line);
        }

        public void Start(int webPort, int gamePort)
        {
            web = new HttpListener();
            web.Prefixes.Add("http://127.0.0.1:" + webPort + "/");
            web.Start();
            game = new TcpListener(IPAddress.Loopback, gamePort);
            game.Start();
            new Thread(webLoop) { IsBackground = true }.Start();
            new Thread(gameLoop) { IsBackground = true }.Start();
            print("web server on http://127.0.0.1:" + webPort + "/, game server on 127.0.0.1:" + gamePort);
        }

        public void Stop()
        {
            web.Close();
            game.Stop();
            lock (players) foreach (TcpClient c in players.Keys.ToArray()) c.Close();
        }

        // ---------------------------------------------------------------- web
        private void webLoop()
        {
            while (web.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = web.GetContext(); } catch (Exception) { return; }
                string answer;
                int status = 200;
                lock (accounts) answer = webAnswer(ctx.Request, ref status);
                byte[] bytes = Encoding.UTF8.GetBytes(answer ?? "not found");
                ctx.Response.StatusCode = answer == null ? 404 : status;
                ctx.Response.ContentType = "text/plain; charset=utf-8";
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }

        private string webAnswer(HttpListenerRequest req, ref int status)
        {
            var q = req.QueryString;
            string path = req.Url.AbsolutePath.Trim('/');
            print("web: " + req.Url.PathAndQuery);
            Account a;
            switch (path)
            {
                case "version":
                    return "0\n" + newestVersion + "\n" + downloadUrl;
                case "login":
                    if (!accounts.TryGetValue(q["name"] ?? "", out a)) return WebStat.WEB_LOGIN_FAIL + "\n用户不存在！";
                    if (a.md5 != q["pwd"]) return WebStat.WEB_MD5_ERROR + "\n密码错误！";
                    return "0\n" + token(a);
                case "reg":
                    if (q["name"] == null)
                    {
                        string name = "guest" + nextId;
                        string md5 = MD5Utils.PHP_MD5(Guid.NewGuid().ToString("N").Substring(0, 8));
                        a = addAccount(name, md5, name, 0);
                        return "0\n" + token(a) + "\n" + name + "\n" + md5;
                    }
                    if (accounts.ContainsKey(q["name"])) return WebStat.WEB_LOGIN_FAIL + "\n用户名已被使用！";
                    a = addAccount(q["name"], MD5Utils.PHP_MD5(q["pwd"] ?? ""), q["nick"] ?? q["name"], 0);
                    print("registered " + a.name + " (friend " + q["friend"] + ")");
                    return "0\n" + token(a);
                case "admin/alert":
                    int n = pushAlert(q["info"] ?? "", int.Parse(q["channel"] ?? "1"), q["title"] ?? "");
                    return "0\n" + n;
            }
            string file = Path.GetFullPath(Path.Combine(wwwDir, path));
            return file.StartsWith(Path.GetFullPath(wwwDir)) && File.Exists(file) ? File.ReadAllText(file) : null;
        }

        private string token(Account a)
        {
            string t = Guid.NewGuid().ToString("N");
            tokens[t] = a;
            return t;
        }

        /// <summary>Sends a server alert to every logged-in client; returns how many.</summary>
        public int pushAlert(string info, int channel, string title)
        {
            TcpClient[] all;
            lock (players) all = players.Keys.ToArray();
            foreach (TcpClient c in all)
                send(c, GateProtecalCode.SERVER_ALERT, b => { b.writeUTFString(info); b.WriteInt(channel); b.writeUTFString(title); });
            print("alert to " + all.Length + ": " + info);
            return all.Length;
        }

        // ---------------------------------------------------------------- game
        private void gameLoop()
        {
            while (true)
            {
                TcpClient c;
                try { c = game.AcceptTcpClient(); } catch (Exception) { return; }
                new Thread(() => serve(c)) { IsBackground = true }.Start();
            }
        }

        private static void send(TcpClient c, short code, Action<ByteBufferV0> body)
        {
            ByteBufferV0 b = ByteBufferV0.Allocate(64);
            b.WriteInt(0);
            b.WriteShort(code);
            body(b);
            byte[] frame = b.ToArray();
            System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(frame, frame.Length - 4);
            try { lock (c) c.GetStream().Write(frame, 0, frame.Length); } catch (Exception) { }
        }

        private void serve(TcpClient c)
        {
            try
            {
                var reader = new BinaryReader(c.GetStream());
                while (true)
                {
                    byte[] head = reader.ReadBytes(4);
                    if (head.Length < 4) break;
                    byte[] frame = reader.ReadBytes(System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(head));
                    ByteBufferV0 b = ByteBufferV0.Allocate(frame.Length);
                    b.WriteBytes(frame);
                    handle(c, b.ReadShort(), b);
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException) { }
            lock (players) players.Remove(c);
            c.Close();
        }

        private void handle(TcpClient c, short code, ByteBufferV0 b)
        {
            Account player;
            lock (players) players.TryGetValue(c, out player);
            int seat = player == null ? 0 : player.id % 4;
            switch (code)
            {
                case GateProtecalCode.TOKEN_LOGIN:
                    var login = new MsgTokenLogin(null, 0);
                    login.read(b);
                    Account a;
                    lock (accounts) tokens.TryGetValue(login.token, out a);
                    if (a == null)
                    {
                        print("token refused: " + login.token);
                        send(c, GateProtecalCode.TOKEN_ERROR, _ => { });
                        return;
                    }
                    TcpClient old;
                    lock (players)
                    {
                        old = players.FirstOrDefault(p => p.Value == a).Key;
                        if (old != null) players.Remove(old);
                        players[c] = a;
                    }
                    if (old != null)
                    {
                        print(a.name + " logged in elsewhere");
                        send(old, GateProtecalCode.ONLINE_SWITCH, _ => { });
                        old.Close();
                    }
                    print(a.name + " logged in (mode " + login.loginMode + ")");
                    send(c, GateProtecalCode.LOGIN, r => { r.WriteInt(a.id); r.writeUTFString(a.nickname); r.WriteInt(a.money); });
                    break;
                case GateProtecalCode.REMOTE_TIME:
                    send(c, GateProtecalCode.REMOTE_TIME, r => r.WriteDouble(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()));
                    break;
                case 42:
                case 44:
                    print((code == 42 ? "client error: " : "client log: ") + b.readUTFString());
                    break;
                case GateProtecalCode.BUY_GOODS:
                    var buy = new MsgBuyGoods(0, 0, null, 0);
                    buy.read(b);
                    print("buy: goods " + buy.goods + ", money " + buy.money + ", accounts " + buy.accounts + ", pay type " + buy.payType);
                    break;
                case GateProtecalCode.EXCHANGE:
                    var exchange = new MsgExchange(0, null);
                    exchange.read(b);
                    print("exchange: money " + exchange.money + ", accounts " + exchange.accounts);
                    break;
                case MsgRoomInto.CODE:
                    var into = new MsgRoomInto(0);
                    into.read(b);
                    print("room into " + into.roomID);
                    gameData(c);
                    send(c, FisherProtecalCode.FISH_DATA, r =>
                    {
                        r.WriteInt(nextInstance++); r.WriteInt(3); r.WriteDouble(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()); r.WriteInt(8000);
                        foreach (short v in new short[] { -600, 100, 600, -100, -200, 300, 200, -300 }) r.WriteShort(v);
                        r.WriteInt(20); r.WriteInt(0);
                    });
                    send(c, FisherProtecalCode.SCORE, r => { r.WriteInt(4); for (int i = 0; i < 4; i++) r.WriteInt(i == seat && player != null ? player.money : 0); });
                    break;
                case FisherProtecalCode.GAME_DATA:
                    print("game data asked");
                    gameData(c);
                    break;
                case FisherProtecalCode.BULLET_FIRE:
                    double t = b.ReadDouble();
                    short x = b.ReadShort(), y = b.ReadShort();
                    print("bullet fire at " + x + "," + y);
                    send(c, FisherProtecalCode.BULLET_FIRE, r => { r.WriteInt(nextInstance++); r.WriteInt(1); r.WriteDouble(t); r.WriteInt(seat); r.WriteShort(x); r.WriteShort(y); });
                    break;
                case FisherProtecalCode.BULLET_HIT:
                    int bullet = b.ReadInt();
                    b.ReadShort(); b.ReadShort();
                    int[] fish = new int[b.ReadInt()];
                    for (int i = 0; i < fish.Length; i++) fish[i] = b.ReadInt();
                    print("bullet " + bullet + " hit " + string.Join(",", fish));
                    send(c, FisherProtecalCode.BULLET_HIT, r =>
                    {
                        r.WriteInt(seat);
                        r.WriteInt(fish.Length); foreach (int f in fish) r.WriteInt(f);
                        r.WriteInt(fish.Length); foreach (int f in fish) r.WriteInt(20);
                        r.WriteInt(0);
                    });
                    break;
                case FisherProtecalCode.FULL_FREE:
                case FisherProtecalCode.SCORE:
                    print((code == FisherProtecalCode.SCORE ? "scores: " : "get free: ") + b.ReadInt());
                    break;
                case FisherProtecalCode.UPDATA_USERINFO:
                    int head = b.ReadInt();
                    byte sex = b.ReadByte();
                    print("user info: head " + head + ", sex " + sex + ", nickname " + b.readUTFString());
                    break;
                default:
                    print("unknown code " + code);
                    break;
            }
        }

        private void gameData(TcpClient c)
        {
            send(c, FisherProtecalCode.GAME_DATA, r => { r.WriteShort(1); r.WriteShort(0); });
        }
    }
}
