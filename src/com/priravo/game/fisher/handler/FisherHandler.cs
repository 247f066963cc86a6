/*
 * Decodes fish-game messages by protocol code and hands each to G.Ins.localServer.sBuff: bullet
 * fire, bullet hit and game data are added to collections, fish data goes through addFish, and a
 * score message replaces playerBets.
 */
using com.priravo.net;
using com.priravo.game.fisher.message;
using UnityEngine;

namespace com.priravo.game.fisher.handler
{
    public class FisherHandler : ChannelHandleContext
    {
        public FisherHandler(): base() { }

        /// <summary>
        /// Codes with no case, such as UPDATA_USERINFO, BULLET_RAISE and FULL_FREE, fall to default
        /// and leave inBuff unread.
        /// </summary>
        public override void decode(ChannelHandleContext ctx, ByteBufferV0 inBuff, short code)
        {
            switch (code)
            {
                case FisherProtecalCode.BULLET_FIRE:
                    // Each case builds an empty message and lets its read method consume the
                    // payload in wire order.
                    MsgFisherBulletFire msg1 = new MsgFisherBulletFire();
                    msg1.read(inBuff);
                    G.Ins.localServer.sBuff.bulletFiremsg.Add(msg1);
                    break;

                case FisherProtecalCode.BULLET_HIT:
                    MsgFisherBulletHit msg2 = new MsgFisherBulletHit();
                    msg2.read(inBuff);
                    G.Ins.localServer.sBuff.bulletHitmsg.Add(msg2);
                    break;

                case FisherProtecalCode.FISH_DATA:
                    MsgFisherFishData msg3 = new MsgFisherFishData();
                    msg3.read(inBuff);
                    G.Ins.localServer.sBuff.addFish(msg3);
                    break;
                case FisherProtecalCode.GAME_DATA:
                    MsgFisherGameData msg4 = new MsgFisherGameData();
                    msg4.read(inBuff);
                    G.Ins.localServer.sBuff.datamsg.Add(msg4);
                    break;
                case FisherProtecalCode.SCORE:
                    MsgFisherScores msg5 = new MsgFisherScores();
                    msg5.read(inBuff);
                    // Only the latest score message is kept; one not yet consumed is overwritten.
                    G.Ins.localServer.sBuff.playerBets = msg5;
                    break;
                default:
                    break;
            }
        }
    }
}
