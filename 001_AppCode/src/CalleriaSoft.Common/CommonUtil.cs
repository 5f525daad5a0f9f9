/*
 * Lenient number parsing that follows the current culture. Text that does not parse, including
 * null or empty, gives 0 instead of throwing: "7" gives 7 and "12a" gives 0.
 */
namespace CalleriaSoft.Common
{
    public static class CommonUtil
    {
        public static double ConvertTodouble(string value)
        {
            double result;
            return double.TryParse(value, out result) ? result : 0;
        }
        public static int ConvertToInt(string value)
        {
            int result;
            return int.TryParse(value, out result) ? result : 0;
        }
    }
}
