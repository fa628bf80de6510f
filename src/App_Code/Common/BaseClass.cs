namespace EvreTix.Common
{
    public static class BaseClass
    {
        /// <summary>
        /// The first length characters of text, with tail added when it was longer.
        /// </summary>
        public static string CutText(string text, int length, string tail)
        {
            return text.Length > length ? text.Substring(0, length) + tail : text;
        }
    }
}
