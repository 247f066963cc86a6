/*
 * Exercises the networking layer against the fixture's server: the test scene's socket buttons,
 * the fisher messages sent through GameSocket and decoded into ServerBuff, GLog's local queue and
 * remote sending, ByteBufferV0's byte layout and MD5Utils.PHP_MD5. connectTestScreen is the shared
 * entry. It puts a fresh ServerBuff in place, loads the "test" scene, records each net state
 * change, clicks connect and waits for "test onConnect" in the engine output. The assertions then
 * read back what the client decoded into ServerBuff and what the server printed.
 */
using System.Collections.Generic;
using System.Linq;
using com.priravo.game.fisher;
using com.priravo.game.fisher.handler;
using com.priravo.game.fisher.message;
using com.priravo.net;
using com.priravo.utils;
using Example;
using Xunit;

namespace Tests
{
    /// <summary>The socket test screen, the fisher messages, GLog and the wire format.</summary>
    public class NetTests : GameTest
    {
        public NetTests(ServerFixture fx) : base(fx) { }

        /// <summary>
        /// Net states in the order they arrive; each entry ends in "+" when NetStatShow was visible
        /// at that moment.
        /// </summary>
        private readonly List<string> stats = new List<string>();

        private void connectTestScreen()
        {
            // A new ServerBuff before connecting keeps this test's decoded messages apart from
            // earlier ones.
            G.Ins.localServer.sBuff = new ServerBuff();
            start("test");
            NetEventCenter.instance.onNetStatChange += (ctx, s) => stats.Add(s + (showing("NetStatShow") ? "+" : ""));
            Player.click("SocketTest", "testKSocketClient");
            until(() => logged("test onConnect"));
        }

        [Fact]
        public void SocketTestScreenConnectsEntersARoomAndCloses()
        {
            connectTestScreen();
            Assert.True(logged("6 23 87"));
            // Connecting is shown with NetStatShow visible, and it is hidden again once connected.
            Assert.Equal(new[] { GameStat.CONNECTING + "+", GameStat.CONN + "" }, stats);
            Player.click("SocketTest", "intoRoom");
            ServerBuff sBuff = G.Ins.localServer.sBuff;
            until(() => sBuff.playerBets != null);
            Assert.Equal(1, sBuff.datamsg.Single().currentLevelID);
            Assert.Equal(3, sBuff.fishes.Values.Single().fishID);
            Assert.Equal(4, sBuff.playerBets.allscores.Length);
            Player.click("SocketTest", "close");
            until(() => logged("test onClose!"));

            stats.Clear();
            // A freshly freed port has nothing listening on it, so the next connect ends in
            // TIMEOUT.
            Player.type("SocketTest/port", ServerFixture.freePort() + "");
            Player.click("SocketTest", "testKSocketClient");
            until(() => stats.Contains(GameStat.TIMEOUT + ""));
        }

        [Fact]
        public void FisherMessagesAreWrittenForTheServerAndItsAnswersDecoded()
        {
            connectTestScreen();
            ServerBuff sBuff = G.Ins.localServer.sBuff;
            GameSocket.instance.send(new MsgFisherBulletFire(1.5, 10, 20));
            GameSocket.instance.send(new MsgFisherBulletHit(7, new[] { 3, 4 }, 1, 2));
            GameSocket.instance.send(new MsgFisherGetFree(5));
            GameSocket.instance.send(new MsgFisherScores(9));
            GameSocket.instance.send(new MsgFisherUpdataUserInfo("鱼", 1, 2));
            GameSocket.instance.send(new MsgFisherGameData());
            // Waits for both the hit answer and the game data; the fire is then checked with
            // Single, so exactly one must have arrived by then.
            until(() => sBuff.bulletHitmsg.Count == 1 && sBuff.datamsg.Count == 1);
            MsgFisherBulletFire fire = sBuff.bulletFiremsg.Single();
            // The fire comes back with bulletID 1 and the time and position that were sent.
            Assert.Equal((1, 1.5, 10, 20), (fire.bulletID, fire.startTimePoint, fire.x, fire.y));
            Assert.Equal(new[] { 3, 4 }, sBuff.bulletHitmsg[0].fishInstanceIDs);
            Assert.Equal(new[] { 20, 20 }, sBuff.bulletHitmsg[0].scores);
            // These three messages have no decoded answer, so they are checked through the
            // server's printed lines.
            Assert.True(printed("get free: 5") > 0 && printed("scores: 9") > 0 && printed("user info: head 2, sex 1, nickname 鱼") > 0);

            ByteBufferV0 unknown = ByteBufferV0.Allocate(8);
            unknown.WriteInt(5);
            // Message id 12345 is unknown; the buffer holds the 4 bytes of one int, and still
            // holding 4 afterwards shows decode read nothing.
            new FisherHandler().decode(null, unknown, 12345);
            Assert.Equal(4, unknown.ReadableBytes());
        }

        [Fact]
        public void GLogQueuesItsLinesAndSendsThemToTheServerWhenAsked()
        {
            // Drains lines queued by earlier tests so the next reads see only these two.
            while (GLog.readLog() != null) { }
            GLog.enablePrint = true;
            GLog.log("一行");
            GLog.error("错误");
            Assert.EndsWith("一行", GLog.readLog());
            Assert.EndsWith("错误", GLog.readLog());
            Assert.Null(GLog.readLog());

            GLog.enablePrint = false;
            connectTestScreen();
            // Remote sending is on only around these two calls and then set back to 0, so later
            // logging stays local.
            GLog.SendErrorRemoteAllows = GLog.ERROR | GLog.LOG;
            GLog.log((object)"远程日志");
            GLog.error("远程错误");
            GLog.SendErrorRemoteAllows = 0;
            // The error line is matched only by its start and end, so text between them is
            // allowed.
            until(() => printed("client log: 远程日志") == 1 && fx.server.printed.Any(l => l.StartsWith("client error: ") && l.EndsWith("远程错误")));
        }

        [Fact]
        public void ByteBufferRoundTripsBigEndianAndGrows()
        {
            // A capacity of 1 makes the writes below grow the buffer.
            ByteBufferV0 b = ByteBufferV0.Allocate(1);
            b.WriteInt(0x01020304);
            b.WriteShort(-2);
            b.WriteDouble(2.5);
            b.WriteByte(255);
            b.writeUTFString("捕鱼");
            // Big-endian: 0x01020304 becomes 1, 2, 3, 4 and the short -2 becomes 0xff, 0xfe.
            Assert.Equal(new byte[] { 1, 2, 3, 4, 0xff, 0xfe }, b.ToArray().Take(6));
            // Int 4 + short 2 + double 8 + byte 1 = 15 bytes, then a 2-byte length of 6 (two CJK
            // characters, 3 UTF-8 bytes each), 23 bytes in all.
            Assert.Equal(new byte[] { 0, 6 }, b.ToArray().Skip(15).Take(2));
            Assert.Equal(23, b.ToArray().Length);
            Assert.Equal(23, b.ReadableBytes());
            // Tuple elements are evaluated left to right, so the reads follow the write order.
            Assert.Equal((0x01020304, (short)-2, 2.5, (byte)255, "捕鱼"), (b.ReadInt(), b.ReadShort(), b.ReadDouble(), b.ReadByte(), b.readUTFString()));
            for (int i = 0; i < 100; i++) b.WriteInt(i);
            // All 23 bytes were read, so only the 100 new ints remain: 100 × 4 = 400.
            Assert.Equal(400, b.ReadableBytes());
            b.Clear();
            Assert.Equal(0, b.ReadableBytes());
        }

        [Fact]
        public void PhpMd5IsLowerCaseHexOfTheUtf8Text()
        {
            Assert.Equal("e10adc3949ba59abbe56e057f20f883e", MD5Utils.PHP_MD5("123456"));
            Assert.Equal("73643bdabe5b0df8cbebd204da7a121a", MD5Utils.PHP_MD5("捕鱼"));
        }
    }
}
