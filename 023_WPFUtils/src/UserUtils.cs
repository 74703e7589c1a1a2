/*
 * Maps a UserType to the display names "Admin" or "User"; any other value yields an empty string.
 */
using WSManager;
using WSManager.ViGateway;

namespace WPFUtils
{
    public static class UserUtils
    {
        public static string GetUserTypeName(UserType userType)
        {
            string strType = string.Empty;
            switch (userType)
            {
                case UserType.ADMIN:
                    strType = "Admin";
                    break;
                case UserType.USER:
                    strType = "User";
                    break;
            }

            return strType;
        }
    }
}
