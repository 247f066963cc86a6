/*
 * Token login message for the game server. It carries protocol code TOKEN_LOGIN, the token as a
 * UTF string, then the login mode as an int.
 */
using com.priravo.gate;
using com.priravo.net;

namespace com.priravo.game.message
{
    /// <summary>
    /// token登录游戏服
    /// </summary>
    public class MsgTokenLogin : AbstratMessage
    {
        public string token;
        public int loginMode;

        public MsgTokenLogin(string token, int loginMode)
        {
            protocalCode = GateProtecalCode.TOKEN_LOGIN;
            this.token = token;
            this.loginMode = loginMode;
        }

        public override void read(ByteBufferV0 buf)
        {
            // Reads in the same order that write uses: the string first, then the int.
            token = buf.readUTFString();
            loginMode = buf.ReadInt();
        }

        public override byte[] write(ByteBufferV0 buf)
        {
            buf.writeUTFString(token);
            buf.WriteInt(loginMode);
            // Returns the buffer's contents after both values have been written.
            return buf.ToArray();
        }
    }
}
