/*
 * User group codes: 1 for a member, 2 for an admin member.
 */
namespace com.priravo.game.common
{
    public class GlobalConst
    {
        //登录身份
        public class UserGroup
        {
            public const int MEMBER = 1;
            public const int ADMIN_MEMBER = 2;
        }
    }
}
