namespace evdaro.Extensions
{
    internal static class IntExtensions
    {
        /// <summary>
        /// The number's bytes as ASCII characters, highest first, without leading zero bytes:
        /// 0x0a28 gives "\n(".
        /// </summary>
        public static string ToAsciiChar(this int value)
        {
            var text = "";
            for (var rest = (uint)value; rest != 0; rest >>= 8)
            {
                text = (char)(rest & 0xFF) + text;
            }
            return text;
        }
    }
}
