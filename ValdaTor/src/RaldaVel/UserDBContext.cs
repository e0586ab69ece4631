/*
 * Singleton BaseDBContext holding UserInfoTable rows that DecryptData reads and updates.
 */
using ShaneControl.DataBase;

namespace RaldaVel
{
    public class UserDBContext : BaseDBContext
    {
        private UserDBContext()
        {
        }

        public static UserDBContext Instance { get; } = new UserDBContext();
    }
}
