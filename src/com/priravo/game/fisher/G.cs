/*
 * Global fisher-game store, reached as G.Ins.localServer.sBuff. It holds lists of bullet fire,
 * bullet hit and game data messages, the latest scores message, and fish keyed by instance id.
 */
using System.Collections.Generic;
using com.priravo.game.fisher.message;

namespace com.priravo.game.fisher
{
    /// <summary>
    /// 捕鱼全局: G.Ins.localServer.sBuff holds what the game server sent, for the game to play out.
    /// </summary>
    public class G
    {
        public static readonly G Ins = new G();

        public LocalServer localServer = new LocalServer();
    }

    public class LocalServer
    {
        public ServerBuff sBuff = new ServerBuff();
    }

    public class ServerBuff
    {
        public List<MsgFisherBulletFire> bulletFiremsg = new List<MsgFisherBulletFire>();
        public List<MsgFisherBulletHit> bulletHitmsg = new List<MsgFisherBulletHit>();
        public List<MsgFisherGameData> datamsg = new List<MsgFisherGameData>();
        /// <summary>
        /// Null until a scores message is stored.
        /// </summary>
        public MsgFisherScores playerBets;
        //按instanceID保存的鱼
        public Dictionary<int, MsgFisherFishData> fishes = new Dictionary<int, MsgFisherFishData>();

        public void addFish(MsgFisherFishData msg)
        {
            // Index assignment means a fish whose instanceID is already present replaces the
            // earlier entry instead of throwing.
            fishes[msg.instanceID] = msg;
        }
    }
}
