/*
 * Holds two service base addresses, read from the LoginWindow section of the ini configuration,
 * for the data-access classes that derive from it.
 */
namespace TelreLio.DAL
{
    public class BaseDAL
    {
        protected static string url = Common.CommonFunction.GetIniConfigValue("LoginWindow", "Url");
        protected static string newsurl = Common.CommonFunction.GetIniConfigValue("LoginWindow", "newsUrl");

    }
}
