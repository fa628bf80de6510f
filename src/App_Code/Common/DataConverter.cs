using System;

namespace EvreTix.Common
{
    /// <summary>
    /// 数据类型转换
    /// </summary>
    public static class DataConverter
    {
        /// <summary>
        /// The value as an int; 0 when it is missing or does not parse.
        /// </summary>
        public static int CLng(object input)
        {
            int result;
            int.TryParse(Convert.ToString(input), out result);
            return result;
        }

        /// <summary>
        /// The value as a date in the server's culture; DateTime.MinValue when it does not parse.
        /// </summary>
        public static DateTime CDate(object input)
        {
            DateTime result;
            DateTime.TryParse(Convert.ToString(input), out result);
            return result;
        }
    }
}
