/*
 * Process-wide static settings. DatabaseUtil reads ConnectionString on every call, so it must be
 * set before any such call.
 */
namespace CalleriaSoft.Common
{
    public static class GlobalVariables
    {
        public static string ConnectionString = "";
        public static int companyCode = 1;
        public static string TranYear = "";
    }
}
